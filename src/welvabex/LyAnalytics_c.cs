/*
 * Declares the native Welvabex analytics entry points that LyAnalytics forwards to: plain and
 * parameterized count events, and level start and finish.
 */
using System;
using System.Runtime.InteropServices;

namespace welvabex
{
	/// <summary>
	/// Welvabex analytics_c.
	/// </summary>
	internal class LyAnalytics_c
	{
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Analytics_eventNum")]
		internal static extern void Welvabex_Analytics_eventNum(string eventName);

		/// <summary>
		/// eventParams is a native map handle built with CMap_c in LyAnalytics.eventNum, which
		/// frees it right after this call returns.
		/// </summary>
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Analytics_eventNum2")]
		internal static extern void Welvabex_Analytics_eventNum2(string eventName, IntPtr eventParams);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Analytics_startLevel")]
		internal static extern void Welvabex_Analytics_startLevel(string levelName);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Analytics_finishLevel")]
		internal static extern void Welvabex_Analytics_finishLevel(string levelName, string reason);
	}
}
