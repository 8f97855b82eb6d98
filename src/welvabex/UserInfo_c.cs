using System.Runtime.InteropServices;

namespace welvabex
{
	/// <summary>
	/// Welvabex user info_c: the struct that Welvabex_GameRank_getSelfInfo returns.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct UserInfo_c
	{
		public string userId;
		public string userName;
		public int sex;
		public string headImgUrl;
		public string score_week;
		public string score_all;
	}
}
