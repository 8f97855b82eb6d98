namespace welvabex
{
	/// <summary>
	/// 分享结果。数值即native侧回调的结果码。
	/// </summary>
	public enum ShareResult
	{
		SUCCESS = 0,
		FAILED = 1,
	}
}
