/*
 * Declares native entry points for ranking, keyed by a mode id string. They refresh rank data
 * locally or over the network, submit scores and user info, read the rank list and the player's
 * own rank, and keep per-mode counts of goods by integer id. Scores are passed as strings, not
 * numbers. Rank lists and the player's info come back as native pointers through ref IntPtr, and
 * the matching cleanup call takes that same pointer by reference.
 */
using System;
using System.Runtime.InteropServices;

namespace welvabex
{
	/// <summary>
	/// Welvabex rank_c.
	/// </summary>
	internal class GameRank_c
	{
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_updateRankInfoLocal")]
		internal static extern int Welvabex_GameRank_updateRankInfoLocal(string mode_id, string rank_mode);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_updateRankInfoNetSync")]
		internal static extern int Welvabex_GameRank_updateRankInfoNetSync(string mode_id, string rank_mode);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_submitRankScoreSync")]
		internal static extern int Welvabex_GameRank_submitRankScoreSync(string mode_id, string score);

		/// <summary>
		/// Both the pointer and the count are passed by reference, so the native side sets a
		/// pointer to an item array and its length. The same pointer variable is then passed by ref
		/// to cleanupRankInfo. Items can be stepped through with LyUtils.IntPtrOffset.
		/// </summary>
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_getRankInfo")]
		internal static extern void Welvabex_GameRank_getRankInfo(string mode_id, string rank_mode, ref IntPtr rankItemArr, ref int rankItemArrSize);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_cleanupRankInfo")]
		internal static extern void Welvabex_GameRank_cleanupRankInfo(ref IntPtr rankItemArr);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_getSelfRankId")]
		internal static extern int Welvabex_GameRank_getSelfRankId(string mode_id, string rank_mode);

		/// <summary>
		/// A StringBuilder is marshaled as a writable character buffer that the native side fills,
		/// and paramBufferSize is passed beside it as a separate int.
		/// </summary>
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_getSelfRankScore")]
		internal static extern void Welvabex_GameRank_getSelfRankScore(string mode_id, string rank_mode, System.Text.StringBuilder paramBuffer, int paramBufferSize);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_setDefaultUserInfo")]
		internal static extern void Welvabex_GameRank_setDefaultUserInfo(string mode_id, IntPtr userParams);

		/// <summary>
		/// userInfo_c is filled by reference here, and cleanupUserInfo takes that same pointer back
		/// by reference.
		/// </summary>
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_getSelfInfo")]
		internal static extern void Welvabex_GameRank_getSelfInfo(string mode_id, ref IntPtr userInfo_c);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_cleanupUserInfo")]
		internal static extern void Welvabex_GameRank_cleanupUserInfo(ref IntPtr userInfo_c);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_submitUserInfoSync")]
		internal static extern int Welvabex_GameRank_submitUserInfoSync(string mode_id, IntPtr userParams);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_setDefaultGoodsNum")]
		internal static extern void Welvabex_GameRank_setDefaultGoodsNum(string mode_id, int goodsId, int goodsNum);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_getSelfGoods")]
		internal static extern int Welvabex_GameRank_getSelfGoods(string mode_id, int goodsId, int defNum);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_setSelfGoods")]
		internal static extern void Welvabex_GameRank_setSelfGoods(string mode_id, int goodsId, int goodsNum);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_addSelfGoods")]
		internal static extern void Welvabex_GameRank_addSelfGoods(string mode_id, int goodsId, int goodsNum, int defNum);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameRank_useSelfGoods")]
		internal static extern bool Welvabex_GameRank_useSelfGoods(string mode_id, int goodsId, int goodsNum, int defNum);
	}
}
