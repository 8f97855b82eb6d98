namespace welvabex
{
	/// <summary>
	/// 推广应用数据。
	/// </summary>
	public interface IPromoteAppData
	{
		/// <summary>
		/// 打开推广应用。
		/// </summary>
		/// <returns>打开成功返回true。</returns>
		bool open();

		/// <summary>
		/// 取得推广应用图标路径。
		/// </summary>
		/// <returns>图标路径</returns>
		string getIconPath();
	}
}
