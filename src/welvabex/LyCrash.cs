namespace welvabex
{
	/// <summary>
	/// 崩溃收集。
	/// </summary>
	public class LyCrash
	{
		/// <summary>
		/// 初始化崩溃收集。
		/// </summary>
		static public void init()
		{
			LyCrash_c.Welvabex_Crash_init();
		}
	}
}
