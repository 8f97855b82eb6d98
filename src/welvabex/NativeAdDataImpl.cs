/*
 * Implements NativeAdData for one ad that lives on the native side and is identified only by an
 * integer id. Each getter fetches one named field of that ad on demand. The exposure, click and
 * destroy calls report back against the same id.
 */
using System.Text;

namespace welvabex {
    internal class NativeAdDataImpl : NativeAdData {

        /// <summary>
        /// Handle to the native ad; no ad data is cached in managed memory.
        /// </summary>
        private int mNativeAdDataId;

        internal NativeAdDataImpl(int nativeAdDataId) {
            mNativeAdDataId = nativeAdDataId;
        }

        private string getValue(string key) {
            // Each field is read into a fresh 256-character buffer whose capacity is passed to the
            // native call, so every getter call goes to the native side again.
            StringBuilder sb = new StringBuilder(256);
            LyAds_c.Welvabex_Ads_getNativeAdDataValue(mNativeAdDataId, key, sb, 256);
            return sb.ToString();
        }

        /// <summary>
        /// 取得原生广告标题。
        /// </summary>
        /// <returns>广告标题。</returns>
        public string getTitle() {
            return getValue("title");
        }

        /// <summary>
        /// 取得原生广告描述。
        /// </summary>
        /// <returns>广告描述。</returns>
        public string getDesc() {
            return getValue("desc");
        }

        /// <summary>
        /// 取得原生广告ICON图URL。
        /// </summary>
        /// <returns>广告图标URL。</returns>
        public string getIconUrl() {
            return getValue("iconUrl");
        }

        /// <summary>
        /// 取得原生广告图Url。
        /// </summary>
        /// <returns>广告图Url。</returns>
        public string getImgUrl() {
            return getValue("imgUrl");
        }

        /// <summary>
        /// 取得原生广告LOGO图Url。
        /// </summary>
        /// <returns>广告LOGO图Url。</returns>
        public string getLogoUrl() {
            return getValue("logoUrl");
        }

        /// <summary>
        /// 通知原生广告被渲染至屏幕可视区域内，会在条件满足情况下自动曝光一次，并且会编辑一次性自动过滤重复操作。
        /// 1.广告数据对象有效期内，请保证覆盖到需要渲染广告数据的场景。
        /// 2.请不要频繁调用 曝光，频繁曝光可能对媒体账号做降权处理。
        /// </summary>
        public void onExposured() {
            // The "unity" string is passed as the second argument to the native call, here and on
            // click.
            LyAds_c.Welvabex_Ads_nativeAdDataOnExposured(mNativeAdDataId, "unity");
        }

        /// <summary>
        /// 通知原生广告被点击。
        /// onClicked()被调用后，会拉起默认浏览器打开广告点击地址，自动进行广告的跳转处理。
        /// 请不要频繁调用 onClicked()，频繁调用可能对媒体账号做降权处理。
        /// </summary>
        public void onClicked() {
            LyAds_c.Welvabex_Ads_nativeAdDataOnClicked(mNativeAdDataId, "unity");
        }

        /// <summary>
        /// 释放原生广告。
        /// </summary>
        public void destroy() {
            LyAds_c.Welvabex_Ads_destroyNativeAdData(mNativeAdDataId);
        }

    }
}
