/*
 * Replaces @-prefixed account variables in a template string with string resources looked up for
 * that account, or for the global resource set when the ID's third dot-separated segment is
 * "global". Each Format overload resets _outStr, stores the account and locale IDs in fields, then
 * hands a StringReader to the inherited DocumentProcess. The macro handler registered in the
 * constructor and the NormalProcess override both append into _outStr, which Format returns if
 * anything was written. Unresolved variables are written back wrapped in braces.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;


namespace SelsaRo.U8.Framework.Resource
{
	/// <summary>
	/// Template Resource variable formatter
	/// 描述：根据模板资源中以@开头的账套变量进行模板变量替换，
	/// 用账套资源（或全局资源）中指定的字符串资源替换占位变量；找不到资源时保留为{变量}。
	/// 资源ID中第二段为"global"时取全局资源。
	/// </summary>
	[ComVisible(false)]
	public class TradeVariableFormatter : TemplateService
	{
		private const string FLAG = "@";
		private const string GLOBALFLAG = "global";
		
		/// <summary>
		/// Output buffer shared with the callbacks; every Format overload replaces it before
		/// processing, so text from an earlier call is not carried over.
		/// </summary>
		private StringBuilder _outStr;

		/// <summary>
		/// Account and locale read by TradeVariableMacroProcess; Format sets them before
		/// DocumentProcess runs, so the handler sees the current call's values.
		/// </summary>
		private string _sTradeId = "";
		private string _sLocalId = "";
	
		///
		/// 构造函数
		///
		public TradeVariableFormatter()
		{
			// Registration happens once per instance, so every Format call on it routes @ macros
			// to TradeVariableMacroProcess.
			RegisterTradeVariableMacroProcess();
		}
		/// <summary>
		/// 格式化模版资源中的模版变量的值
		/// </summary>
		/// <param name="sResource"> 要格式化的模版资源串 </param>
		/// <returns> 格式化后的结果串 </returns>
		public string Format(string sResource)
		{
			_outStr = new StringBuilder();
			
			if (!TradeInfoService.CheckTradeResource(sResource))
				 return sResource;

			// The account comes from TradeInfoService; the two-argument overload then repeats the
			// resource check.
			string sTradeId = TradeInfoService.TradeID;
			if (sTradeId == null || sTradeId.Trim().Length == 0)
				return sResource;
			return Format(sResource, sTradeId);
		}

		/// <summary>
		/// 格式化模版资源中的模版变量的值
		/// </summary>
		/// <param name="sResource"> 要格式化的模版资源串 </param>
		/// <returns> 格式化后的结果串 </returns>
		public string Format(string sResource, string sTradeId)
		{
			_outStr = new StringBuilder();
			
			if (!TradeInfoService.CheckTradeResource(sResource))
				return sResource;

			// A resource that passes CheckTradeResource but is blank yields null, while a blank
			// account after the TradeInfoService fallback returns the input untouched.
			if (sResource == null || sResource.Trim().Length == 0)
				return null;
			if (sTradeId == null || sTradeId.Trim().Length == 0)
				sTradeId = TradeInfoService.TradeID;
			if (sTradeId == null || sTradeId.Trim().Length == 0)
				return sResource;
			this._sTradeId = sTradeId;

			_sLocalId = LocalService.GetLocalID();

			// Only these three locales are rewritten to canonical casing, matched
			// case-insensitively: "ZH-cn" becomes "zh-CN"; any other ID is passed on as returned.
			if (_sLocalId.ToLower() == "zh-cn")
				_sLocalId = "zh-CN";
			else if (_sLocalId.ToLower() == "zh-tw")
				_sLocalId = "zh-TW";
			else if (_sLocalId.ToLower() == "en-us")
				_sLocalId = "en-US";

			TextReader reader = new StringReader(sResource);
			DocumentProcess(reader);
			
			// An empty buffer means the callbacks wrote nothing, so the original text is returned
			// rather than an empty string.
			if (_outStr.Length > 0)
				return _outStr.ToString();
			else
				return sResource;
		}

		/// <summary>
		/// 格式化模版资源中的模版变量的值
		/// </summary>
		/// <param name="sResource">要格式化的模版资源串</param>
		/// <param name="sTradeId">账套ID</param>
		/// <param name="sLocalId">本地化资源ID</param>
		/// <returns>格式化后的结果串</returns>
		public string Format(string sResource, string sTradeId, string sLocalId)
		{
			// Unlike the other overloads, this one skips CheckTradeResource, and a blank locale
			// falls back to LocalService.GetLocalID.
			_outStr = new StringBuilder();

			if (sResource == null || sResource.Trim().Length == 0) return null;
			if (sTradeId == null || sTradeId.Trim().Length == 0)
				sTradeId = TradeInfoService.TradeID;
			if (sTradeId == null || sTradeId.Trim().Length == 0)
				return sResource;
			this._sTradeId = sTradeId;

			if (sLocalId == null || sLocalId.Trim().Length == 0)
				sLocalId = LocalService.GetLocalID();
			this._sLocalId = sLocalId;

			if (_sLocalId.ToLower() == "zh-cn")
				_sLocalId = "zh-CN";
			else if (_sLocalId.ToLower() == "zh-tw")
				_sLocalId = "zh-TW";
			else if (_sLocalId.ToLower() == "en-us")
				_sLocalId = "en-US";

			TextReader reader = new StringReader(sResource);
			DocumentProcess(reader);
			
			if (_outStr.Length > 0)
                return _outStr.ToString();
			else
				return sResource;
		}
		/// <summary>
		/// 向模版资源服务注册参数变量替换的处理函数
		/// </summary>
		private void RegisterTradeVariableMacroProcess()
		{
	
			// The handler is keyed on FLAG, the same "@" that ParseFlag reports.
			MacroHandlerInfo objHandler = new MacroHandlerInfo(FLAG);
			objHandler.Handler += new MacroHandler(TradeVariableMacroProcess);
			base.AddHandler(objHandler);

		}
		/// <summary>
		/// 处理模版资源中的@变量的函数
		/// </summary>
		/// <param name="inputTxt">@变量中的信息</param>
		public string TradeVariableMacroProcess(string inputTxt)
		{
			
			// Results go into _outStr, not the return value; every path returns null. Example:
			// "@a.b.c" becomes "a.b.c" and is looked up in the account's resources; if that
			// returns null or empty, "{@a.b.c}" is written instead. A bare "@" gives an empty ID
			// and writes "{@}".
			if (inputTxt.Length > 0)
			{
				string outputStr = "";
				string sResId = ParseResId(inputTxt, "@");
				if (sResId != null && sResId.Length > 0)
				{
					string ss = _sTradeId;
					// A global ID switches the resource service from the account to the "global"
					// set; the locale stays the same.
					if (IsGlobalRes(sResId))
						ss = GLOBALFLAG;
					string restr = ResourceServiceForTrade.GetResourceService(ss).GetString(sResId, _sLocalId);
					if (restr == null || restr.Length == 0)
						outputStr = "{" + inputTxt + "}";
					else
					{
						_outStr.Append(restr);
						return null;
					}
				}
				else
					outputStr = "{" + inputTxt + "}";

				_outStr.Append(outputStr);
			}
			return null;

		}
		/// <summary>
		/// 从模版资源中占位变量中获取资源ID
		/// </summary>
		/// <param name="input"> 占位变量的内容 </param>
		/// <param name="preFix"> 取资源ID前缀 </param>
		/// <returns> 资源ID </returns>
		private string ParseResId(string input, string preFix)
		{
			try
			{
				// Drops as many leading characters as the prefix has without checking they match
				// it; input shorter than the prefix makes Substring throw, giving null.
				int i = preFix.Length; //得到前缀长度， 求占位变量中资源ID的的起始位置
				return input.Substring(i);
			}
			catch
			{
				return null;
			}
		}
		
		/// <summary>
		/// 检查是否是全局资源，如果标识符为"global",则是全局资源
		/// </summary>
		/// <param name="sResId">资源ID</param>
		/// <returns>true--全局资源，false--非全局资源</returns>
		private bool IsGlobalRes(string sResId)
		{
			// Needs a segment between the second and third dots. Example: "a.b.global.c" has dots
			// at 1, 3 and 10, so Substring(4, 6) is "global" and the result is true; "a.b.global"
			// has no third dot and returns false.
			int iLen = sResId.Length;
			int iIndex = sResId.IndexOf('.');
			if (iIndex > 0
				&& iLen > iIndex + 1)
			{
				iIndex = sResId.IndexOf('.', iIndex + 1);
				if (iIndex > 0
					&& iLen > iIndex + 1)
				{
					int iEndIndex = sResId.IndexOf('.', iIndex + 1);
					if (iEndIndex > 0)
					{
						string sFlag = sResId.Substring(iIndex + 1, iEndIndex - iIndex - 1);
						if (sFlag.ToLower() == GLOBALFLAG)
							return true;
					}
				}
			}
			return false;
		}

		#region TemplateService 成员

		/// <summary>
		/// Literal text between macros is copied to the buffer unchanged.
		/// </summary>
		protected override string NormalProcess(char[] cs)
		{
			if (cs.Length > 0)
				_outStr.Append(cs);
			return null;
		}

		protected override string ParseFlag(string inputStr)
		{
			return "@";
		}

		#endregion
	}
}
