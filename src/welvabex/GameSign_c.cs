/*
 * Declares native entry points for sign-in tracking per mode id: the last sign date, a sign count
 * that can be reset, whether a sign is needed, and performing one. Dates cross as plain ints, and
 * getIntervalDay takes two of them and returns an int.
 */
using System.Runtime.InteropServices;

namespace welvabex
{
	/// <summary>
	/// Welvabex sign_c.
	/// </summary>
	internal class GameSign_c
	{
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameSign_getLastSignDate")]
		internal static extern int Welvabex_GameSign_getLastSignDate(string mode_id);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameSign_getSignNum")]
		internal static extern int Welvabex_GameSign_getSignNum(string mode_id);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameSign_resetSignNum")]
		internal static extern void Welvabex_GameSign_resetSignNum(string mode_id);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameSign_getCurrentDate")]
		internal static extern int Welvabex_GameSign_getCurrentDate();

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameSign_isNeedSign")]
		internal static extern bool Welvabex_GameSign_isNeedSign(string mode_id);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameSign_signSync")]
		internal static extern int Welvabex_GameSign_signSync(string mode_id);

		/// <summary>
		/// getCurrentDate and getLastSignDate return the same int type this call accepts, so their
		/// results can be passed straight in.
		/// </summary>
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameSign_getIntervalDay")]
		internal static extern int Welvabex_GameSign_getIntervalDay(int date1, int date2);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GameSign_getLastAndCurrentIntervalSignDay")]
		internal static extern int Welvabex_GameSign_getLastAndCurrentIntervalSignDay(string mode_id);
	}
}
