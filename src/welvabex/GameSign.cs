/*
 * Static wrappers for the native daily check-in service, keyed by a check-in id (mode_id), with
 * dates passed as yyyyMMdd integers. Every call except sign runs synchronously on the caller's
 * thread. sign runs the blocking native request on a new thread and delivers its return code
 * through LyThread.post.
 */
using System.Threading;

namespace welvabex
{
	/// <summary>
	/// 游戏的签到功能。
	/// </summary>
	public class GameSign
	{

		/// <summary>
		/// 签到请求回调监听器。
		/// </summary>
		/// <param name="retcode">返回码。0-成功，其余失败。</param>
		public delegate void SignCallback(int retcode);

		// ------ 公开型函数 ------

		/// <summary>
		/// 获取上次签到日期。请勿滥用。
		/// </summary>
		/// <param name="mode_id">游戏签到的编号</param>
		/// <returns>上次签到日期。格式为yyyyMMdd，例如20170310。</returns>
		public static int getLastSignDate(string mode_id) {
			return GameSign_c.Welvabex_GameSign_getLastSignDate(mode_id);
		}

		/// <summary>
		/// 获取累计签到天数。请勿滥用。
		/// </summary>
		/// <param name="mode_id">游戏签到的编号</param>
		/// <returns>累计签到天数。如果签到功能未启动，返回0.</returns>
		public static int getSignNum(string mode_id) {
			return GameSign_c.Welvabex_GameSign_getSignNum(mode_id);
		}

		/// <summary>
		/// 重置签到天数，慎用这个接口！用于调试。重启游戏后生效。
		/// </summary>
		/// <param name="mode_id">游戏签到的编号</param>
		public static void resetSignNum(string mode_id) {
			GameSign_c.Welvabex_GameSign_resetSignNum(mode_id);
		}

		/// <summary>
		/// 获取当前日期。
		/// </summary>
		/// <returns>当前日期。格式为yyyyMMdd，例如20170310。</returns>
		public static int getCurrentDate() {
			// Takes no mode_id, so the date is the same for every check-in id.
			return GameSign_c.Welvabex_GameSign_getCurrentDate();
		}

		/// <summary>
		/// 是否需要签到。如果需要显示签到框，请拉起签到Activity。
		/// 由于本函数访问本地数据文件，请慎重调用，越少越好。如果签到次数未达到最大，可以先存储一个bool值，而后直接调用isNeedSign()判断。
		/// </summary>
		/// <param name="mode_id">游戏签到的编号</param>
		/// <returns>获取需要返回是，返回true；否则返回false。</returns>
		public static bool isNeedSign(string mode_id) {
			return GameSign_c.Welvabex_GameSign_isNeedSign(mode_id);
		}

		/// <summary>
		/// 伪签到，模拟签到，使用异步请求，并回调cb。
		/// 用于客户端显示效果，不保证网络中真的存在返回奖品。
		/// </summary>
		/// <param name="mode_id">游戏签到的编号</param>
		/// <param name="callback">回调监听器。回调的线程是游戏主线程。</param>
		public static void sign(string mode_id, SignCallback callback) {
			// Each call starts a new thread, and the result reaches callback only when
			// LyThread.post runs the posted action.
			new Thread(() => {
				int retcode = GameSign_c.Welvabex_GameSign_signSync(mode_id);

				LyThread.post(() => {
					callback(retcode);
				});
			}).Start();
		}

		/// <summary>
		/// 取得两个日期相隔的天数。如果有时间，则为整数。为负数表示date2小于date1。
		/// </summary>
		/// <param name="date1">格式为yyyyMMdd或标准时间。例如20170310。</param>
		/// <param name="date2">格式为yyyyMMdd或标准时间。例如20170310。</param>
		/// </returns>两个日期相隔的天数。
		public static int getIntervalDay(int date1, int date2) {
			// Dates are plain integers such as 20170310, not day numbers, so the interval must
			// come from the native call: subtracting 20170331 from 20170401 gives 70, not 1.
			return GameSign_c.Welvabex_GameSign_getIntervalDay(date1, date2);
		}

		/// <summary>
		/// 获取上次签到日期和当前日期的间隔天数。负数表示之前。
		/// </summary>
		/// <param name="mode_id">游戏签到的编号</param>
		/// <returns>返回获取上次签到日期和当前日期的间隔天数。</returns>
		public static int getLastAndCurrentIntervalSignDay(string mode_id) {
			return GameSign_c.Welvabex_GameSign_getLastAndCurrentIntervalSignDay(mode_id);
		}

    }

}
