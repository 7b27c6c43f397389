using System.Collections;

namespace SelsaRo.U8.Framework.Resource
{
	/// <summary>
	/// 替换资源的替换数据接口，用于基础架构公共组件的角色资源处理，
	/// 使得如果需要在角色资源处理中依然采用公共组件作为资源服务的情况下
	/// 能够和权限工作完成对接。
	/// </summary>
	public interface IReplaceStrategy
	{
		/// <summary>
		/// 资源包替换过滤器(ResourcePackage)
		/// </summary>
		/// <param name="resCache">资源线程缓存</param>
		/// <param name="resPkg">资源包</param>
		void ResPkgReplace(ref IList resCache, ResourcePackage resPkg);
	}
}
