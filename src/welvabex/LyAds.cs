using System.Collections.Generic;
using AOT;

namespace welvabex
{
	/// <summary>
	/// 打开广告的结果回调。
	/// </summary>
	/// <param name="isSuccess">广告是否打开成功。</param>
	public delegate void OpenAdResultCallback(bool isSuccess);

	/// <summary>
	/// 广告关闭回调。
	/// </summary>
	/// <param name="isReward">是否获得奖励。</param>
	public delegate void OnAdCloseCallback(bool isReward);

	/// <summary>
	/// 广告。
	/// </summary>
	public class LyAds
	{
		static Dictionary<int, OpenAdResultCallback> s_openAdResultCallbacks = new Dictionary<int, OpenAdResultCallback>();
		static Dictionary<int, OnAdCloseCallback> s_onAdCloseCallbacks = new Dictionary<int, OnAdCloseCallback>();
		static int s_nextCallbackId = 0;

		// Kept in static fields so that the native side's function pointers stay valid.
		static LyAds_c.COpenAdResultCallback s_cOpenAdResultCallback = COpenAdResultCallback;
		static LyAds_c.COnAdCloseCallback s_cOnAdCloseCallback = COnAdCloseCallback;

		[MonoPInvokeCallback(typeof(LyAds_c.COpenAdResultCallback))]
		static void COpenAdResultCallback(int callbackId, bool isSuccess)
		{
			OpenAdResultCallback callback;
			if (s_openAdResultCallbacks.TryGetValue(callbackId, out callback)) {
				s_openAdResultCallbacks.Remove(callbackId);
				callback(isSuccess);
			}
		}

		[MonoPInvokeCallback(typeof(LyAds_c.COnAdCloseCallback))]
		static void COnAdCloseCallback(int callbackId, bool isReward)
		{
			OnAdCloseCallback callback;
			if (s_onAdCloseCallbacks.TryGetValue(callbackId, out callback)) {
				s_onAdCloseCallbacks.Remove(callbackId);
				callback(isReward);
			}
		}

		/// <summary>
		/// 打开广告。
		/// </summary>
		/// <param name="position">广告位置</param>
		static public void openAd(string position)
		{
			openAd(position, null, null);
		}

		/// <summary>
		/// 打开广告。
		/// </summary>
		/// <param name="position">广告位置</param>
		/// <param name="openAdResultCallback">打开结果回调</param>
		static public void openAd(string position, OpenAdResultCallback openAdResultCallback)
		{
			openAd(position, openAdResultCallback, null);
		}

		/// <summary>
		/// 打开广告。
		/// </summary>
		/// <param name="position">广告位置</param>
		/// <param name="openAdResultCallback">打开结果回调</param>
		/// <param name="onAdCloseCallback">广告关闭回调</param>
		static public void openAd(string position, OpenAdResultCallback openAdResultCallback, OnAdCloseCallback onAdCloseCallback)
		{
			int callbackId = ++s_nextCallbackId;
			if (openAdResultCallback != null) {
				s_openAdResultCallbacks.Add(callbackId, openAdResultCallback);
			}
			if (onAdCloseCallback != null) {
				s_onAdCloseCallbacks.Add(callbackId, onAdCloseCallback);
			}
			LyAds_c.Welvabex_Ads_openAd(position, callbackId,
				openAdResultCallback != null ? s_cOpenAdResultCallback : null,
				onAdCloseCallback != null ? s_cOnAdCloseCallback : null);
		}

		/// <summary>
		/// 关闭广告。
		/// </summary>
		/// <param name="position">广告位置</param>
		static public void closeAd(string position)
		{
			LyAds_c.Welvabex_Ads_closeAd(position);
		}

		/// <summary>
		/// 广告是否已准备好。
		/// </summary>
		/// <param name="position">广告位置</param>
		/// <returns>准备好返回true。</returns>
		static public bool isAdReady(string position)
		{
			return LyAds_c.Welvabex_Ads_isAdReady(position);
		}

		/// <summary>
		/// 取得广告位置的int参数。
		/// </summary>
		/// <param name="position">广告位置</param>
		/// <param name="key">参数名</param>
		/// <param name="defaultValue">没有此参数时返回的默认值</param>
		/// <returns>参数值</returns>
		static public int getAdPositionParamInt(string position, string key, int defaultValue)
		{
			return LyAds_c.Welvabex_Ads_getAdPositionParamInt(position, key, defaultValue);
		}
	}
}
