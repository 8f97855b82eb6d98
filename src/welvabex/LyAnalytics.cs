using System;
using System.Collections.Generic;

namespace welvabex
{
	/// <summary>
	/// 统计。
	/// </summary>
	public class LyAnalytics
	{
		/// <summary>
		/// 计数事件。
		/// </summary>
		/// <param name="eventName">事件名</param>
		static public void eventNum(string eventName)
		{
			LyAnalytics_c.Welvabex_Analytics_eventNum(eventName);
		}

		/// <summary>
		/// 带参数的计数事件。
		/// </summary>
		/// <param name="eventName">事件名</param>
		/// <param name="eventParams">事件参数</param>
		static public void eventNum(string eventName, Dictionary<string, string> eventParams)
		{
			IntPtr map = CMap_c.welvabex_cmap_init_str_str();
			foreach (KeyValuePair<string, string> pair in eventParams) {
				CMap_c.welvabex_cmap_setValue_str_str(map, pair.Key, pair.Value);
			}
			LyAnalytics_c.Welvabex_Analytics_eventNum2(eventName, map);
			CMap_c.welvabex_cmap_cleanup(map);
		}

		/// <summary>
		/// 开始关卡。
		/// </summary>
		/// <param name="levelName">关卡名</param>
		static public void startLevel(string levelName)
		{
			LyAnalytics_c.Welvabex_Analytics_startLevel(levelName);
		}

		/// <summary>
		/// 完成关卡。
		/// </summary>
		/// <param name="levelName">关卡名</param>
		/// <param name="reason">说明</param>
		static public void finishLevel(string levelName, string reason)
		{
			LyAnalytics_c.Welvabex_Analytics_finishLevel(levelName, reason);
		}
	}
}
