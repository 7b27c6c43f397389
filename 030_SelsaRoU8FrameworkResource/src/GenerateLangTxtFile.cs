/*
 * Produces a localized copy of a template file by streaming it through the TemplateService parser
 * and writing every piece of output to the target file. Three macro handlers are registered:
 * {resid:ID} is replaced by the resource text for ID, {resid.orig:ID} by the plain lookup without
 * SQL mode or escaping, and {localid:...} by the language identifier. Text outside macros is
 * copied unchanged. GetLangFileContent and GetLangFileStream build the file on the first request
 * and then read it. The language identifier and output writer are kept in fields and carry over
 * from one generation to the next.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Resources;
namespace SelsaRo.U8.Framework.Resource
{
    /// <summary>
    /// 根据默认模板原文件和语言标识生成本地化文本模板文件
    /// </summary>
    [ComVisible(false)]
  	public class GenerateLangTxtFile : TemplateService
	{
		/// <summary>
		/// 资源替换标志
		/// </summary>
		private const string FLAG = "resid:";
		
		/// <summary>
		/// 资源语言标志
		/// </summary>
		private const string LANGFLAG = "localid:";

        /// <summary>
        /// 原始资源
        /// </summary>
        private const string ORIGFLAG = "resid.orig:";
		
 		/// <summary>
 		/// 写语言标识资源内容的文件流
 		/// </summary>
 		private StreamWriter __desStream;

        /// <summary>
        /// When true and IsWeb is false, resid: values are XML-escaped. A resid: lookup in SQL mode
        /// sets this to false for the rest of the instance's life.
        /// </summary>
        private bool __isConvert = true;
        public bool IsConvert
        {
            get
            {
                return __isConvert;
            }
            set
            {
                __isConvert = value;
            }
        }

        /// <summary>
        /// Makes resid: lookups use ResourceHelper.GetStringForSQL instead of GetString.
        /// </summary>
        private bool __isSQL = false;
        /// <summary>
        /// 是不是检索SQL语句类型
        /// </summary>
        public bool IsSQL
        {
            get {
                return __isSQL;
            }
            set {
                __isSQL = value;
            }
        }

        /// <summary>
        /// When true, resid: values are not escaped here, because IsConvert applies only when this
        /// is false.
        /// </summary>
        private bool __isWeb = false;
        public bool IsWeb
        {
            get
            {
                return __isWeb;
            }
            set
            {
                __isWeb = value;
            }
        }

        /// <summary>
        /// 在生成语言文本 范例:Replace({resid:RESID})
        /// </summary>
        public bool bAppendWebClientScriptFunction = false;
        /// <summary>
        /// Name of the wrapper used when bAppendWebClientScriptFunction is set; with the default
        /// name, a value v becomes Replace("v").
        /// </summary>
        public String WebClientScriptFunctionName = "Replace";


        /// <summary>
        /// 是否替换贸易专业术语，永远逻辑上便捷为False。
        /// </summary>
        public bool bReplaceTradeVar = false;

		/// <summary>
		/// Normalized language identifier, set by GeneralLangFile and read by all three macro
		/// handlers.
		/// </summary>
		private String __localId = "";
        /// <summary>
        /// Initializes a new instance of GenerateLangTxtFile
        /// </summary>
        public GenerateLangTxtFile()
        {

        }


		
		/// <summary>
		/// 判断特定语言的文件是否存在
		/// </summary>
		/// <param name="langFilePath">语言文件路径</param>
		/// <returns></returns>
		public bool IsLangFileExist(String langFilePath)
		{
			return File.Exists(langFilePath);
		}



        public String GetLangFileContent(String defaultFilePath, string langFilePath, String localID)
		{
			// An empty or blank identifier falls back to LocalService.GetLocalID, which tries the
			// thread value, then the process value, then zh-CN.
			if (localID == null || localID.Trim().Length == 0)
				localID = LocalService.GetLocalID();

            // Only zh-cn, zh-tw and en-us have their casing normalized. For example, "EN-us"
            // becomes "en-US", while "ja-jp" passes through unchanged.
            if (localID.ToLower() == "zh-cn")
                localID = "zh-CN";
            else if (localID.ToLower() == "zh-tw")
                localID = "zh-TW";
            else if (localID.ToLower() == "en-us")
                localID = "en-US";

            // The language file is generated only when it does not exist; an existing file is read
            // as it stands.
            if (!IsLangFileExist(langFilePath))
			{
                GeneralLangFile(defaultFilePath, langFilePath, localID);
            }

            
            char[] buf = GetData(langFilePath);

            // An empty file yields null, not an empty string.
            if (buf == null || buf.Length == 0)
                return null;
            return new String(buf);
		}

        private char[] GetData(string filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

            long fileLen = fs.Length;
            // Read in the encoding GeneralLangFile wrote it in.
            StreamReader sr = new StreamReader(fs, GetEncoding() ?? System.Text.Encoding.UTF8);
            fs.Position = 0;

            
            // The buffer is sized in bytes, which bounds the char count; it is cut to the chars read.
            char[] m_CharArray = new char[fileLen];

            int index = 0;
            int offset = 0;
            long totalLen = fileLen;
            int tempLen = 1024;
            if (tempLen > fileLen)
            {
                tempLen = (int)fileLen;               
            }


            while (sr.Peek() >= 0)
            {
                // Example: a 2500-byte ASCII file is read as 1024, 1024 and then 452 characters,
                // after which totalLen reaches 0.
                offset = sr.Read(m_CharArray, index, tempLen);
                index += offset;
                // A short read means end of file.
                if (offset < tempLen)
                {
                    break;
                }
                totalLen -= offset;
                if (totalLen <= 0)
                    break;
                if (totalLen < tempLen)
                    tempLen = (int)totalLen;
            }
            sr.Close();
            fs.Close();
            Array.Resize(ref m_CharArray, index);
            return m_CharArray;
        }

		
        /// <summary>
        /// Unlike GetLangFileContent, this returns the open file, which the caller owns and must
        /// close. FileShare.Read lets other readers open the file at the same time.
        /// </summary>
        public Stream GetLangFileStream(String defaultFilePath, String langFilePath, String localID)
		{
			if (localID == null || localID.Trim().Length == 0)
				localID = LocalService.GetLocalID();

            if (localID.ToLower() == "zh-cn")
                localID = "zh-CN";
            else if (localID.ToLower() == "zh-tw")
                localID = "zh-TW";
            else if (localID.ToLower() == "en-us")
                localID = "en-US";
 
			if (! IsLangFileExist(langFilePath))
			{
                GeneralLangFile(defaultFilePath, langFilePath, localID);
			}

            return new FileStream(langFilePath, FileMode.Open, FileAccess.Read,FileShare.Read); 
		}

		
		/// <summary>
		/// 根据文件名和语言标识生成语言文件
		/// </summary>
		/// <param name="defaultFilePath">完整的原文件模板文件路径</param>
		/// <param name="langFilePath">让你呢完整的语言文件路径</param>
		/// <param name="localID">本地化标识</param>
		public void GeneralLangFile(String defaultFilePath, String langFilePath, String localID)
		{
			if (localID == null || localID.Trim().Length == 0)
				localID = LocalService.GetLocalID();
			
			if (localID.ToLower() == "zh-cn")
				__localId = "zh-CN";
			else if (localID.ToLower() == "zh-tw")
				__localId = "zh-TW";
			else if (localID.ToLower() == "en-us")
				__localId = "en-US";
			else
				__localId = localID;
			
			FileStream fs = null;
			try
			{
				// FileMode.Create truncates any existing file at this path.
				fs = new FileStream(langFilePath, FileMode.Create, FileAccess.Write);
				__desStream = new StreamWriter(fs, GetEncoding());
				// Handlers must be registered before Push, which does nothing while the handler
				// table is empty. Registering again on a later call has no effect, because
				// AddHandler ignores a flag that is already present.
				RegisterResMacroProcess();
                RegisterResOriginMacroProcess();
				RegisterLocalMacroProcess();
				// Parses the template, and both NormalProcess and the handlers write all their
				// output to __desStream.
				Push(defaultFilePath);
				__desStream.Close();
				fs.Close();
            }
            catch (Exception e)
            {
                // The half-written file is closed and removed, so it is not taken as the language file later.
                if (fs != null) { fs.Close(); File.Delete(langFilePath); }
                // The original exception appears only in the message; the new exception has no
                // inner exception.
                throw new Exception("Create layout file[" + langFilePath + "] failed!" + e.Message);
            }
		}


		/// <summary>
		/// 注册资源替换宏处理函数
		/// </summary>
		private void RegisterResMacroProcess()
		{
			// Flags are matched against the result of ParseFlag, which ends at the first colon, so
			// the registered flag must include the colon.
			MacroHandlerInfo mhi = new MacroHandlerInfo(GenerateLangTxtFile.FLAG);
			mhi.Handler += new MacroHandler(ResourceMacroProcess);
			this.AddHandler(mhi);
		}

        /// <summary>
        /// 注册原始资源替换宏处理函数
        /// </summary>
        private void RegisterResOriginMacroProcess()
        {
            MacroHandlerInfo mhi = new MacroHandlerInfo(GenerateLangTxtFile.ORIGFLAG);
            mhi.Handler += new MacroHandler(ResourceOriginMacroProcess);
            this.AddHandler(mhi);
        }


		/// <summary>
		/// 注册语言替换宏处理函数
		/// </summary>
		private void RegisterLocalMacroProcess()
		{
			MacroHandlerInfo mhi = new MacroHandlerInfo(GenerateLangTxtFile.LANGFLAG);
			mhi.Handler += new MacroHandler(LocalIdMacroProcess);
			this.AddHandler(mhi);
		}


		/// <summary>
		/// 资源替换宏处理函数
		/// </summary>
		/// <param name="inputTxt">输入的标记对中的文本</param>
		/// <returns></returns>
		public String ResourceMacroProcess(String inputTxt)
		{
			// inputTxt is the full text between the braces, prefix included, for example
			// "resid:Btn_OK".
			if (inputTxt.Length > 0)
			{
				String resStr = "";
				// 解析出占位符 需要进行资源替换的占位符必须是带标记字串FLAG与资源ID联合标识
				String resId = ParseResId(inputTxt, GenerateLangTxtFile.FLAG);
				if (resId != null && resId.Length > 0)
				{
                    String value = null;
					
                    if (this.__isSQL)
                    {
                        // The SQL lookup turns escaping off for the rest of this instance's life,
                        // so later non-SQL lookups are affected too.
                        value = ResourceHelper.GetStringForSQL(resId, __localId, bReplaceTradeVar);
                        this.__isConvert = false;
                    }
                    else
                    {
                        value = ResourceHelper.GetString(resId, __localId, bReplaceTradeVar);
                    }

                    if (value != null)
					{
						// An empty resource writes nothing, so the macro vanishes from the output.
						if (value == "")
						{
							resStr = "";
						}
						else
						{
                            if (this.__isConvert && !__isWeb)
                            {
                                value = ParseSymbol(value);//web方式下，资源包中提供xml可以自行支持转义
                            }


							if ( value != null)
							{
                                if ((bAppendWebClientScriptFunction) && (TradeInfoService.CheckTradeResource(value)))
                                {
                                    // Only values that TradeInfoService.CheckTradeResource accepts
                                    // are wrapped. Example: with the default name, X becomes
                                    // Replace("X").
                                    value = WebClientScriptFunctionName + "(\"" + value + "\")";
                                }

								__desStream.Write(value);
								__desStream.Flush();
								return value;
							}
							else
							{
								resStr = "{" + inputTxt + "}";
							}
						}
					}
					else
					{
                        // An unknown ID writes the macro back with its braces, so the output still
                        // shows {resid:ID}.
                        resStr = "{" + inputTxt + "}";
                    }
				}
				else
				{
                    resStr = "{" + inputTxt + "}";
                }

				__desStream.Write(resStr);
				__desStream.Flush();
				return resStr;
			}


			
			return null;
		}


        /// <summary>
        /// 数据查询分析符号屏蔽
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private String ParseSymbol(String str) {
            // & is replaced first; otherwise the & of each entity added below would be escaped a
            // second time. Example: a<b & c becomes a&lt;b &amp; c.
            str = str.Replace("&", "&amp;");
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            str = str.Replace("\"", "&quot;");
            return str;
        }


		/// <summary>
		/// 解析占位符
		/// </summary>
		/// <param name="input">输入占位符</param>
		/// <param name="preFix">解析的前缀</param>
		/// <returns></returns>
		private String ParseResId(String input, String preFix)
		{
			// Drops the prefix by its length without checking the text. Input shorter than the
			// prefix makes Substring throw, and null is returned.
			try
			{
				int num = preFix.Length;
				String resId = input.Substring(num);
				
				return resId;
			}
			catch {
				return null;
			}
		}

        /// <summary>
        /// 原始资源替换宏处理函数
        /// </summary>
        /// <param name="inputTxt">输入的标记对中的文本</param>
        /// <returns></returns>
        public String ResourceOriginMacroProcess(String inputTxt)
        {
            if (inputTxt.Length > 0)
            {
                // 解析出占位符 需要进行资源替换的占位符必须是带标记字串FLAG与资源ID联合标识
                String resId = ParseResId(inputTxt, GenerateLangTxtFile.ORIGFLAG);
                if (resId != null && resId.Length > 0)
                {
                    // Uses the plain lookup and skips both SQL mode and escaping, whatever IsSQL
                    // and IsConvert hold.
                    String value = ResourceHelper.GetString(resId, __localId, bReplaceTradeVar);
                    if (value != null)
                    {
                        if ((bAppendWebClientScriptFunction) && (TradeInfoService.CheckTradeResource(value)))
                        {
                            value = WebClientScriptFunctionName + "(\"" + value + "\")";
                        }

                        __desStream.Write(value);
                        __desStream.Flush();
                        return value;
                    }
                }
                String destNormalStr = "{" + inputTxt + "}";
                __desStream.Write(destNormalStr);
                __desStream.Flush();
                return destNormalStr;

            }
            return null;
        }

		/// <summary>
		/// 语言标识替换宏处理函数
		/// </summary>
		/// <param name="inputTxt"></param>
		/// <returns></returns>
		public String LocalIdMacroProcess(String inputTxt)
		{
			if (__localId != null && __localId.Length > 0)
			{
				__desStream.Write(__localId);
				__desStream.Flush();
				return __localId;
			}
			return "{" + inputTxt + "}";
		}
		
		/// <summary>
		/// 普通文本处理
		/// </summary>
		/// <param name="cs"></param>
		/// <returns></returns>
		protected override String NormalProcess(char[] cs)
		{
			// Every character outside a macro, every unmatched brace and every unmatched macro
			// reaches the file through here.
			if (cs.Length > 0)
			{
				__desStream.Write(cs);
				__desStream.Flush(); 
                return new String(cs);
			}
			return null;
		}

        /// <summary>
        /// 解析占位名称,比如localid带参数的
        /// </summary>
        /// <param name="inputStr"></param>
        /// <returns></returns>
        protected override String ParseFlag(String inputStr)
        {
            if ((inputStr != null) && (inputStr.Length > 0))
            {
                // Example: "resid:Btn_OK" gives "resid:" and "resid.orig:Btn_OK" gives
                // "resid.orig:". Text with no colon, or with a colon at index 0, gives null, and
                // the macro is written back with its braces.
                char flagSymbol = Convert.ToChar(":");
                int flagPos = inputStr.IndexOf(flagSymbol, 0);
                if (flagPos > 0)
                {
                    return inputStr.Substring(0, flagPos + 1);
                }
                else
                    return null;
            }
            return null;
        }
    }
}
