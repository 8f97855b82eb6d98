/*
 * Declares three native entry points for a string-to-string map held on the native side: init
 * returns an IntPtr handle, and setValue and cleanup each take that handle as their first
 * argument.
 */
using System;
using System.Runtime.InteropServices;

namespace welvabex
{
	/// <summary>
	/// Welvabex util_c.
	/// </summary>
	internal class CMap_c
	{
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="welvabex_cmap_init_str_str")]
		internal static extern IntPtr welvabex_cmap_init_str_str();

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="welvabex_cmap_setValue_str_str")]
		internal static extern void welvabex_cmap_setValue_str_str(IntPtr cmap, string key, string value);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="welvabex_cmap_cleanup")]
		internal static extern void welvabex_cmap_cleanup(IntPtr cmap);
	}
}
