/*
 * Wraps the native Welvabex game functions for callers. Most methods forward straight to
 * LyGames_c, string results are built through LyUtils.createStringDelegate, and promote-app ids
 * are wrapped in PromoteAppDataImpl. The exit and comment dialogs answer later: each stores the
 * caller's delegate in a dictionary under a fresh id and passes that id, with a static C-side
 * callback, to native code. When native code calls back with the id, the matching delegate is
 * taken out and invoked. The dictionaries, counter and callback fields are static and shared by
 * all callers.
 */
using System.Collections.Generic;
using AOT;

namespace welvabex
{
	/// <summary>
	/// 游戏通用功能。
	/// </summary>
	public class LyGames
	{
		/// <summary>
		/// 退出游戏对话框回调。
		/// </summary>
		/// <param name="isConfirmExit">玩家是否确认退出。</param>
		public delegate void OpenExitGameCallback(bool isConfirmExit);

		/// <summary>
		/// 打开评论回调。
		/// </summary>
		public delegate void OpenCommentCallback();

		static Dictionary<int, OpenExitGameCallback> s_openExitGameCallbacks = new Dictionary<int, OpenExitGameCallback>();
		static Dictionary<int, OpenCommentCallback> s_openCommentCallbacks = new Dictionary<int, OpenCommentCallback>();
		/// <summary>
		/// Shared by both dialogs, so ids are unique across them; it is pre-incremented, so the
		/// first id handed out is 1.
		/// </summary>
		static int s_nextCallbackId = 0;

		// Kept in static fields so that the native side's function pointers stay valid.
		static LyGames_c.COpenExitGameCallback s_cOpenExitGameCallback = COpenExitGameCallback;
		static LyGames_c.COpenCommentCallback s_cOpenCommentCallback = COpenCommentCallback;

		/// <summary>
		/// Under AOT compilation native code can only call static methods marked with this
		/// attribute, which is why dispatch goes through a static method plus the id instead of the
		/// caller's delegate.
		/// </summary>
		[MonoPInvokeCallback(typeof(LyGames_c.COpenExitGameCallback))]
		static void COpenExitGameCallback(int callbackId, bool isConfirmExit)
		{
			OpenExitGameCallback callback;
			if (s_openExitGameCallbacks.TryGetValue(callbackId, out callback)) {
				// Removed before invoking, so each stored delegate runs at most once; an unknown
				// id, or a repeat of an id already handled, does nothing.
				s_openExitGameCallbacks.Remove(callbackId);
				callback(isConfirmExit);
			}
		}

		[MonoPInvokeCallback(typeof(LyGames_c.COpenCommentCallback))]
		static void COpenCommentCallback(int callbackId)
		{
			OpenCommentCallback callback;
			if (s_openCommentCallbacks.TryGetValue(callbackId, out callback)) {
				s_openCommentCallbacks.Remove(callbackId);
				callback();
			}
		}

		/// <summary>
		/// 校验应用签名。
		/// </summary>
		/// <returns>签名有效返回true。</returns>
		static public bool checkSignature()
		{
			return LyGames_c.Welvabex_Games_checkSignature();
		}

		/// <summary>
		/// 显示Toast提示。
		/// </summary>
		/// <param name="text">提示文字</param>
		static public void showToast(string text)
		{
			LyGames_c.Welvabex_Games_showToast(text);
		}

		/// <summary>
		/// 取得项目ID。
		/// </summary>
		/// <returns>项目ID</returns>
		static public string getPrjectId()
		{
			return LyGames_c.Welvabex_Games_getPrjectId(LyUtils.createStringDelegate);
		}

		/// <summary>
		/// 打开退出游戏对话框。
		/// </summary>
		/// <param name="callback">回调，参数为玩家是否确认退出。</param>
		static public void openExitGame(OpenExitGameCallback callback)
		{
			int callbackId = ++s_nextCallbackId;
			// With a null callback nothing is stored and native code gets a null function pointer,
			// but an id is still used up.
			if (callback != null) {
				s_openExitGameCallbacks.Add(callbackId, callback);
			}
			LyGames_c.Welvabex_Games_openExitGame(callbackId, callback != null ? s_cOpenExitGameCallback : null);
		}

		/// <summary>
		/// 是否可以评论。
		/// </summary>
		/// <returns>可以评论返回true。</returns>
		static public bool isComment()
		{
			return LyGames_c.Welvabex_Games_isComment();
		}

		/// <summary>
		/// 打开应用市场评论页。
		/// </summary>
		/// <param name="callback">打开评论页后的回调。</param>
		static public void openComment(OpenCommentCallback callback)
		{
			int callbackId = ++s_nextCallbackId;
			if (callback != null) {
				s_openCommentCallbacks.Add(callbackId, callback);
			}
			LyGames_c.Welvabex_Games_openComment(callbackId, callback != null ? s_cOpenCommentCallback : null);
		}

		/// <summary>
		/// 打开分享。
		/// </summary>
		/// <returns>打开成功返回true。</returns>
		static public bool openWhShare()
		{
			return LyGames_c.Welvabex_Games_openWhShare();
		}

		/// <summary>
		/// 取得分享图标路径。
		/// </summary>
		/// <returns>图标路径，没有时为空字符串。</returns>
		static public string getWhShareIconPath()
		{
			return LyGames_c.Welvabex_Games_getWhShareIconPath(LyUtils.createStringDelegate);
		}

		/// <summary>
		/// 取得推广应用数据。
		/// </summary>
		/// <param name="key">推广位</param>
		/// <returns>推广应用数据，没有时返回null。</returns>
		static public IPromoteAppData fetchPromoteAppData(string key)
		{
			int promoteAppDataId = LyGames_c.Welvabex_Games_fetchPromoteAppData(key);
			// Ids of 0 or below mean there is no data: 0 gives null, while 5 gives a
			// PromoteAppDataImpl holding 5.
			if (promoteAppDataId <= 0) {
				return null;
			}
			return new PromoteAppDataImpl(promoteAppDataId);
		}

		/// <summary>
		/// 检测文字是否包含敏感词。
		/// </summary>
		/// <param name="text">文字</param>
		/// <returns>包含返回true。</returns>
		static public bool isBadWord(string text)
		{
			return LyGames_c.Welvabex_Games_isBadWord(text);
		}
	}
}
