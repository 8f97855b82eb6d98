/*
 * Declares the native Welvabex game entry points used by LyGames and PromoteAppDataImpl. The
 * callback delegates carry back the integer id that LyGames passed in. The functions returning
 * strings also take LyUtils.CreateStringDelegate.
 */
using System.Runtime.InteropServices;

namespace welvabex
{
	/// <summary>
	/// Welvabex games_c.
	/// </summary>
	internal class LyGames_c
	{
		/// <summary>
		/// LyGames' static handler takes the id from this callback and looks up the delegate it
		/// stored under that id.
		/// </summary>
		internal delegate void COpenExitGameCallback(int callbackId, bool isConfirmExit);

		internal delegate void COpenCommentCallback(int callbackId);

		/// <summary>
		/// Without a MarshalAs attribute, a bool return is marshalled as a 4-byte value in which
		/// nonzero means true.
		/// </summary>
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Games_checkSignature")]
		internal static extern bool Welvabex_Games_checkSignature();

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Games_showToast")]
		internal static extern void Welvabex_Games_showToast(string text);

		/// <summary>
		/// For a string return, the marshaller copies the native character pointer into a managed
		/// string and then frees that pointer with CoTaskMemFree.
		/// </summary>
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Games_getPrjectId")]
		internal static extern string Welvabex_Games_getPrjectId(LyUtils.CreateStringDelegate stringDelegate);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Games_openExitGame")]
		internal static extern void Welvabex_Games_openExitGame(int callbackId, COpenExitGameCallback openExitGameCallback);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Games_isComment")]
		internal static extern bool Welvabex_Games_isComment();

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Games_openComment")]
		internal static extern void Welvabex_Games_openComment(int callbackId, COpenCommentCallback openCommentCallback);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Games_openWhShare")]
		internal static extern bool Welvabex_Games_openWhShare();

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Games_getWhShareIconPath")]
		internal static extern string Welvabex_Games_getWhShareIconPath(LyUtils.CreateStringDelegate stringDelegate);

		/// <summary>
		/// Returns an int id; LyGames.fetchPromoteAppData treats 0 or below as no data.
		/// </summary>
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Games_fetchPromoteAppData")]
		internal static extern int Welvabex_Games_fetchPromoteAppData(string key);

		/// <summary>
		/// Both functions take the id from Welvabex_Games_fetchPromoteAppData, as stored by
		/// PromoteAppDataImpl.
		/// </summary>
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Games_openPromoteAppData")]
		internal static extern bool Welvabex_Games_openPromoteAppData(int promoteAppDataId);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Games_getPromoteAppDataIconPath")]
		internal static extern string Welvabex_Games_getPromoteAppDataIconPath(int promoteAppDataId, LyUtils.CreateStringDelegate stringDelegate);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Games_isBadWord")]
		internal static extern bool Welvabex_Games_isBadWord(string text);
	}
}
