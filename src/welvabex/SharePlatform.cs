namespace welvabex
{
	/// <summary>
	/// 分享平台。数值即native侧的平台编号（LyShare.isSupportShare传给native）；调用方没有用到具体平台。
	/// </summary>
	public enum SharePlatform
	{
	}
}
