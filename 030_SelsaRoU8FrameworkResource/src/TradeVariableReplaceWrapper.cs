using System.Runtime.InteropServices;

namespace SelsaRo.U8.Framework.Resource
{
	/// <summary>
	/// Com调用替换替换转换T.Net的替换器
	/// </summary>
	[GuidAttribute("4502F641-8C09-410b-A9B2-E2FE3A22840A")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class TradeVariableReplaceWrapper
	{
		/// <summary>
		/// One formatter serves both methods, so its buffer and ID fields are shared across calls
		/// on this wrapper.
		/// </summary>
		private TradeVariableFormatter _formatter = new TradeVariableFormatter();

		/// <summary>
		/// 构造函数
		/// </summary>
		public TradeVariableReplaceWrapper()
		{
		}

		/// <summary>
		/// Com调用，替换模板中的账套变量
		/// </summary>
		/// <param name="sResource">模板字符串，模版资源的内容</param>
		/// <returns>返回替换后的字符串</returns>
		public string Replace(string sResource)
		{
			return _formatter.Format(sResource);
		}

        /// <summary>
        /// A blank sTradeId falls back to the current account inside Format.
        /// </summary>
        public string ReplaceByTradeID(string sResource, string sTradeId)
        {
            return _formatter.Format(sResource, sTradeId);
        }

	}
}
