/*
 * Declares the P/Invoke entry points of the native Welvabex library for ads. They cover opening
 * and closing an ad at a named position, asking whether it is ready, reading an integer setting of
 * a position, and reading, reporting and releasing native ad data identified by an integer id.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace welvabex
{
	/// <summary>
	/// Welvabex ads_c.
	/// </summary>
	internal class LyAds_c
	{
		internal delegate void COpenAdResultCallback(int callbackId, bool isSuccess);

		internal delegate void COnAdCloseCallback(int callbackId, bool isReward);

		/// <summary>
		/// Both delegates are handed to native code as function pointers. The managed delegate
		/// objects must stay reachable for as long as native code may call them, for example in
		/// static fields as LyGames does, or the garbage collector can collect them.
		/// </summary>
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Ads_openAd")]
		internal static extern void Welvabex_Ads_openAd(string position, int callbackId, COpenAdResultCallback openAdResultCallback, COnAdCloseCallback onAdCloseCallback);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Ads_closeAd")]
		internal static extern void Welvabex_Ads_closeAd(string position);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Ads_isAdReady")]
		internal static extern bool Welvabex_Ads_isAdReady(string position);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Ads_getAdPositionParamInt")]
		internal static extern int Welvabex_Ads_getAdPositionParamInt(string position, string key, int defaultValue);

		/// <summary>
		/// The StringBuilder is marshalled as a writable character buffer sized by its capacity.
		/// paramBufferSize tells the native side how far it may write, so set it to match that
		/// capacity.
		/// </summary>
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Ads_getNativeAdDataValue")]
		internal static extern void Welvabex_Ads_getNativeAdDataValue(int nativeAdDataId, string key, StringBuilder paramBuffer, int paramBufferSize);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Ads_nativeAdDataOnExposured")]
		internal static extern void Welvabex_Ads_nativeAdDataOnExposured(int nativeAdDataId, string from);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Ads_nativeAdDataOnClicked")]
		internal static extern void Welvabex_Ads_nativeAdDataOnClicked(int nativeAdDataId, string from);

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_Ads_destroyNativeAdData")]
		internal static extern void Welvabex_Ads_destroyNativeAdData(int nativeAdDataId);
	}
}
