/*
 * Declares the single native entry point that LyCrash.init calls.
 */
using System.Runtime.InteropServices;

namespace welvabex
{
	/// <summary>
	/// Welvabex crash_c.
	/// </summary>
	internal class LyCrash_c
	{
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Crash_init")]
		internal static extern void Welvabex_Crash_init();
	}
}
