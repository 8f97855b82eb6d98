/*
 * Declares native share entry points and the delegate type the native side calls back with an int
 * result and a reason string. LyShare casts a SharePlatform to int for isSupportShare2 and casts
 * the callback's result to ShareResult.
 */
using System.Runtime.InteropServices;
using AOT;

namespace welvabex
{
	/// <summary>
	/// Welvabex share_c.
	/// </summary>
	internal class LyShare_c
	{
		internal delegate void CShareResponseCallback(int result, string reason);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Share_isEnableShare")]
		internal static extern bool Welvabex_Share_isEnableShare();

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Share_isSupportShare")]
		internal static extern bool Welvabex_Share_isSupportShare();

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Share_isSupportShare2")]
		internal static extern bool Welvabex_Share_isSupportShare2(int sharePlatform);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Share_quickShare")]
		internal static extern void Welvabex_Share_quickShare(CShareResponseCallback cShareResponseCallback);
	}
}
