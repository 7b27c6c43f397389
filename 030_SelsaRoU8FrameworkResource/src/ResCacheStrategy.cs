namespace SelsaRo.U8.Framework.Resource
{
	/// <summary>
	/// 线程缓存策略
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum ResCacheStrategy
	{
		/// <summary>
		/// 按照访问量排序的线程缓存
		/// </summary>
		ACCESSCOUNT = 0,
		/// <summary>
		/// 按照最后访问时间排序的线程缓存
		/// </summary>
		LATESTTIME = 1,
	}
}
