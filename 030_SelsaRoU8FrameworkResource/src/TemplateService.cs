/*
 * Scans a text template character by character, routes each brace-delimited macro such as
 * {resid:X} to a handler registered for its flag, and passes all other text to NormalProcess.
 * Handlers live in a table keyed by flag string. DispatchTasks asks ParseFlag for the flag,
 * matches it against the keys ignoring case, and calls the first match. DocumentProcess discards
 * the values that handlers and NormalProcess return, so a subclass that wants output must write it
 * as a side effect, as GenerateLangTxtFile does. Push reads the template with the UEncoding
 * encoding and does nothing until at least one handler is registered.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Resources;
namespace SelsaRo.U8.Framework.Resource
{
    /// <summary>
    /// 宏处理函数定义 定制宏处理函数时必须派生该函数
    /// </summary>
    /// <param name="inputTxt">输入的参数</param>
    /// <returns></returns>
    public delegate String MacroHandler(String inputTxt);

   
    /// <summary>
    /// 模板解析服务
    /// </summary>
    [ComVisible(false)]
    public class TemplateService
    {

        /// <summary>
        /// 编码
        /// </summary>
        public String UEncoding = "utf-8";

        /// <summary>
        /// 处理函数表
        /// </summary>
        private Dictionary<Object, object> __handlerTable = new Dictionary<Object, object>();

        /// <summary>
        /// 添加宏处理者
        /// </summary>
        /// <param name="handler">宏处理者</param>
        /// <returns>如果添加成功则返回true,超过标记字符串长度范围则返回false</returns>
        public bool AddHandler(MacroHandlerInfo handler)
        {
            // Keys are the handler's Flag exactly as given; a second handler with the same flag is
            // rejected and does not replace the first.
            if (__handlerTable != null)
            {
                if (!__handlerTable.ContainsKey(handler.Flag))
                {
                    __handlerTable.Add(handler.Flag, handler);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 移除宏处理者
        /// </summary>
        /// <param name="flag">要保持的宏处理者同宏替换标记字符串一样，不区分大小写</param>
        public bool RemoveHandler(String flag)
        {
            if (__handlerTable != null)
            {
                // The dictionary's default comparer is used, so the flag must match the registered
                // key exactly, including case.
                if (__handlerTable.ContainsKey(flag))
                {
                    __handlerTable.Remove(flag);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 修改宏处理者
        /// </summary>
        /// <param name="handler">要修改的宏处理者</param>
        /// <returns></returns>
        public bool ModiHandler(MacroHandlerInfo handler)
        {
                // Short-circuits: if no handler has this flag, nothing is added and false is
                // returned.
                return RemoveHandler(handler.Flag)&& AddHandler(handler);
        }
        /// <summary>
        /// 获取编码
        /// </summary>
        /// <returns></returns>
        protected Encoding GetEncoding()
        {
            try
            {
                
                // An unknown encoding name yields null instead of throwing.
                return Encoding.GetEncoding(this.UEncoding);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// 两端推送信息给解析器
        /// </summary>
        /// <param name="docPath">模板文档路径</param>
        public void Push(String docPath)
        {
            if (__handlerTable != null && __handlerTable.Count > 0)
            {
                FileStream fs = new FileStream(docPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                StreamReader sr = new StreamReader(fs, GetEncoding());
                DocumentProcess(sr);
                fs.Close();
            }
        }

        /// <summary>
        /// 两端推送信息给解析器
        /// </summary>
        /// <param name="doc">数据流(此流在此函数中不被关闭)</param>
        public void Push(Stream doc)
        {
            if (__handlerTable != null && __handlerTable.Count > 0)
            {
                // The reader is not disposed, because disposing a StreamReader would close the
                // caller's stream.
                StreamReader sr = new StreamReader(doc, GetEncoding());
                DocumentProcess(sr);
            }
        }


        public static bool IsChinese(char c)
        {
            // Covers U+4E00 to U+9FA5 of the CJK Unified Ideographs block; other CJK characters
            // and punctuation return false.
            if (((int)c >= 0x4E00) && ((int)c <= 0x9FA5))
                return true;

            return false;
        }



        /// <summary>
        /// 将数据作为模板进行替换处理
        /// </summary>
        /// <param name="txtRdr">Xml或字符数据来源，请通过new StreamReader(xml字符数据)得到StreamReader对象传入</param>
        protected virtual void DocumentProcess(TextReader txtRdr)
        {
            List<char> cs = new List<char>();
            cs.Clear();

            // A value above 0 means a '{' has been seen and its macro text is being collected in
            // cs. pos is 1-based, so a brace at the very start still counts.
            Int64 macroStartPos = -1;
            Int64 pos = 0;
            int peek = txtRdr.Peek();
            while ((peek != -1) && (peek != Int32.MaxValue))
            {
                pos++;
                char nowSymbol = Convert.ToChar(txtRdr.Read());
                switch (nowSymbol)
                {
                    case '{':
                        // A second '{' before a '}' abandons the open macro: "{" and its collected
                        // text are emitted as plain text, and a new macro starts. Example: "{a{b}"
                        // emits "{a" and then dispatches "b".
                        if (macroStartPos > 0)
                        {//上个标记符没有结束
                            String destStr = "";
                            if (cs.Count > 0)
                                destStr = new String(cs.ToArray());
                            destStr = "{" + destStr;

                            NormalProcess(destStr.ToCharArray());
                            cs.Clear();
                        }
                        macroStartPos = pos;
                        break;
                    case '}':
                        // Example: "x{resid:A}y" sends x to NormalProcess, "resid:A" to
                        // DispatchTasks, and then y to NormalProcess.
                        if ((macroStartPos > 0) && (cs.Count > 0))
                        {
                            char[] sc = cs.ToArray();
                            Object o = new String(sc);
                            DispatchTasks(o.ToString());
                        }
                        else if ((macroStartPos > 0) && (cs.Count <= 0))
                        {
                            // An empty pair "{}" passes through as text, as does a '}' with no
                            // open brace.
                            NormalProcess(new char[] { '{', nowSymbol });
                        }
                        else
                        {
                            NormalProcess(new char[] { nowSymbol });
                        }
                        cs.Clear();
                        macroStartPos = -1;
                        break;
                    default:
						
                        bool isSpliteFlag = false;
                        
						
                        // Inside a macro the character is collected; outside a macro it goes
                        // straight to NormalProcess.
                        if ((!isSpliteFlag) && (macroStartPos > 0))
                        {//不是分隔标记
                            try
                            {
                                cs.Add(nowSymbol);//为标记内容
                            }
                            catch { }
                        }
                        else if (isSpliteFlag && (macroStartPos > 0))
                        {//分标符标记中
                            try
                            {
                                cs.Add(nowSymbol);//为标记内容
                            }
                            catch { }
                            String destStr = new String(cs.ToArray());
                            destStr = "{" + destStr;
                            NormalProcess(destStr.ToCharArray());
                            cs.Clear();
                            macroStartPos = -1;
                        }
                        else
                        {
                            NormalProcess(new char[] { nowSymbol });
                        }
                        break;

                }
                peek = txtRdr.Peek();
            }
        }


        /// <summary>
        /// 分派任务给相应的宏处理函数执行
        /// </summary>
        /// <param name="inputStr">输入参数</param>
        /// <returns>返回处理过后的字符串</returns>
        private String DispatchTasks(String inputStr)
        {
            // Returns the handler's result or, when nothing matches, the result of NormalProcess
            // for the text rewrapped in braces.
            if (__handlerTable != null && __handlerTable.Count > 0)
            {
                // 解析出占位名称
                String flag = ParseFlag(inputStr);
                // A null or empty flag from ParseFlag means that no handler can match.
                if (flag != null && flag.Length > 0)
                {
                    foreach (Object o in __handlerTable.Keys)
                    {
                        String f = (String)o;
                        // Both sides are lowercased, so "RESID:" in a template finds a handler
                        // registered as "resid:". Every key must be a string, or the cast above
                        // throws.
                        if (flag.ToLower() == f.ToLower())
                        {
                            MacroHandlerInfo mhi = GetMacroHandlerInfo(f);
                            if (mhi != null && mhi.Handler != null)
                            {
                                return    mhi.Handler(inputStr);
                            }

                        }
                    }
                }

            }
            // Unmatched macros are restored with their braces, so unknown flags survive into the
            // output.
            String destStr = "{" + inputStr + "}";
            return NormalProcess(destStr.ToCharArray());

        }

        /// <summary>
        /// 解析占位名称
        /// </summary>
        /// <param name="inputStr">输入的标记流</param>
        /// <returns>占位符</returns>
        protected virtual String ParseFlag(String inputStr)
        {            
            // The base treats the whole macro text as the flag, so a handler matches only a macro
            // whose full text equals its flag.
            return inputStr;
        }

        /// <summary>
        /// 普通文本处理
        /// </summary>
        /// <param name="cs">不是 {} 包含的普通文本序列</param>
        protected virtual String NormalProcess(char[] cs)
        {
            // The base implementation writes nothing; it only returns the characters as a string.
            return new String(cs);
        }

        /// <summary>
        /// 获取指定标记字符串的宏处理者对象
        /// </summary>
        /// <param name="flag">要获取的宏替换标记字符串与注册的处理者标记字符串一样，不区分大小写</param>
        /// <returns></returns>
        private MacroHandlerInfo GetMacroHandlerInfo(String flag)
        {
            // Looks up the stored key f, so this exact-case lookup succeeds after the
            // case-insensitive match.
            if (__handlerTable.ContainsKey(flag) && __handlerTable[flag] is MacroHandlerInfo)
            {
                return (MacroHandlerInfo)(__handlerTable[flag]);
            }
            return null;
        }
    }
}
