/*
 * Declares native entry points for a key-value preference store. Int, float and string values are
 * each read with a caller-supplied default and written with a flush flag. Separate calls flush the
 * store, test whether a key exists, and delete a key. String parameters are marshaled in the
 * default P/Invoke character set.
 */
using System;
using System.Runtime.InteropServices;

namespace welvabex
{
	/// <summary>
	/// Welvabex preferences_c.
	/// </summary>
	internal class GamePreferences_c
	{
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GamePreferences_getInt")]
		internal static extern Int32 Welvabex_GamePreferences_getInt(string key, int defaultValue);
		
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GamePreferences_setInt")]
		internal static extern void Welvabex_GamePreferences_setInt(string key, int value, bool flush);
		
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GamePreferences_getFloat")]
		internal static extern float Welvabex_GamePreferences_getFloat(string key, float defaultValue);
		
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GamePreferences_setFloat")]
		internal static extern void Welvabex_GamePreferences_setFloat(string key, float value, bool flush);
		
		/// <summary>
		/// The string getter also takes a LyUtils.CreateStringDelegate, whose shown implementation
		/// returns its marshaled argument unchanged. LyUtils.createStringDelegate is an instance
		/// that a static field keeps referenced.
		/// </summary>
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GamePreferences_getString")]
		internal static extern string Welvabex_GamePreferences_getString(string key, string defaultValue, LyUtils.CreateStringDelegate stringDelegate);
		
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GamePreferences_setString")]
		internal static extern void Welvabex_GamePreferences_setString(string key, string value, bool flush);
		
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GamePreferences_flush")]
		internal static extern void Welvabex_GamePreferences_flush();
		
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GamePreferences_hasKey")]
		internal static extern bool Welvabex_GamePreferences_hasKey(string key);
		
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_GamePreferences_deleteKey")]
		internal static extern void Welvabex_GamePreferences_deleteKey(string key, bool flush);	
	}
}
