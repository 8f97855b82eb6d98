namespace welvabex
{
	/// <summary>
	/// 分享回调监听器。
	/// </summary>
	/// <param name="shareResponse">分享结果。</param>
	public delegate void ShareResponseCallback(ShareResponse shareResponse);

	/// <summary>
	/// 分享结果。
	/// </summary>
	public class ShareResponse
	{
		/// <summary>
		/// 分享结果码。
		/// </summary>
		public ShareResult shareResult;

		/// <summary>
		/// 失败原因。
		/// </summary>
		public string reason;
	}
}
