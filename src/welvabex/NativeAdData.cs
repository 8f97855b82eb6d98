/*
 * Interface for one native ad's text and image fields and its exposure, click and release calls.
 */
namespace welvabex
{
	/// <summary>
	/// 原生广告数据。
	/// </summary>
	public interface NativeAdData
	{
		string getTitle();

		string getDesc();

		string getIconUrl();

		string getImgUrl();

		string getLogoUrl();

		void onExposured();

		void onClicked();

		void destroy();
	}
}
