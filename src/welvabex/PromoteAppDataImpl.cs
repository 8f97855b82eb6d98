/*
 * Implements IPromoteAppData over a native id from LyGames.fetchPromoteAppData, which only builds
 * it for ids above 0; both methods pass that id to native code.
 */
namespace welvabex
{
	/// <summary>
	/// 推广应用数据，以native侧的ID标识。
	/// </summary>
	internal class PromoteAppDataImpl : IPromoteAppData
	{
		private int mPromoteAppDataId;

		internal PromoteAppDataImpl(int promoteAppDataId)
		{
			mPromoteAppDataId = promoteAppDataId;
		}

		public bool open()
		{
			return LyGames_c.Welvabex_Games_openPromoteAppData(mPromoteAppDataId);
		}

		public string getIconPath()
		{
			return LyGames_c.Welvabex_Games_getPromoteAppDataIconPath(mPromoteAppDataId, LyUtils.createStringDelegate);
		}
	}
}
