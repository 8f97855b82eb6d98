using System.Runtime.InteropServices;

namespace welvabex
{
	/// <summary>
	/// Welvabex rank item_c: one element of the array that Welvabex_GameRank_getRankInfo returns.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct RankItem_c
	{
		public int rankId;
		public string userId;
		public string userName;
		public int sex;
		public string headImgUrl;
		public string score;
	}
}
