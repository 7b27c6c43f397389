/*
 * Provides debug output for a Silverlight client hosted in a browser page. DBG reads a debug
 * switch once from the page. When the switch is on, DBG sends formatted messages through this
 * namespace's Trace class and, on non-background threads, to a page function named ConsoleLog; it
 * can also append them to a file in isolated storage. PerformanceTimer keeps a shared stack of
 * start times and reports elapsed seconds through DBG. Trace stamps each line with the time and
 * thread ID and hands it to Debugger.Log.
 */
using System;
using System.Diagnostics;

namespace UFIDA.U8.Portal.Common.Utils 
{

    public class DBG {

        /// <summary>
        /// Runs once, when DBG is first used. It takes the switch from the page's isDebug script
        /// function and copies it into two other logging flags. Convert.ToBoolean turns a null
        /// result into false. A string other than true or false throws FormatException, which
        /// surfaces as TypeInitializationException.
        /// </summary>
        static DBG() {
            object check = System.Windows.Browser.HtmlPage.Window.Invoke("isDebug");
            isDebug = Convert.ToBoolean(check);
            selsaro.ElveTor.securityAndCreditIdentity.LogService.WriteLog = isDebug;
            UFIDA.U8.Framework.CompactMessageEncoder.CompactMessageLogFlag.IsWriteLogFlag = isDebug.ToString();
        }

        private static bool isDebug;
        /// <summary>
        /// Does nothing while the switch is off. Trace here is this namespace's class, not
        /// System.Diagnostics.Trace, because the enclosing namespace is searched before using
        /// directives. With no args the format string is used as is, so braces in plain text do not
        /// throw. DbgTrace("x {0}", 5) sends "x 5".
        /// </summary>
        public static void DbgTrace(string format, params object[] args) {
            if (isDebug == false) {
                return;
            }

            Trace.WriteLine(format, args);
            
            if (System.Threading.Thread.CurrentThread.IsBackground == false) {
                //只有在UI线程上执行才有效
                UFIDA.U8.Portal.Framework.Utils.HtmlProxy.Invoke("ConsoleLog", args.Length == 0 ? format : string.Format(format, args));
            }
        }

        /// <summary>
        /// Appends one line, made of the long time string, a colon and the message, to /BSPLog.txt
        /// in the application's isolated user store, and creates the file if it does not exist.
        /// Disposing the StreamWriter also closes fs.
        /// </summary>
        public static void DbgTraceToFile(string format, params object[] args) {
            if (isDebug == false) {
                return;
            }

            Trace.WriteLine(format, args);
            string traceContent = System.DateTime.Now.ToLongTimeString() +":" + (args.Length == 0 ? format : string.Format(format, args));

            using (System.IO.IsolatedStorage.IsolatedStorageFile isf = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                string path = "";
                path = path + "/BSPLog.txt";
                System.IO.IsolatedStorage.IsolatedStorageFileStream fs = null;
                if (isf.FileExists(path))
                {
                    fs = isf.OpenFile(path, System.IO.FileMode.Append);
                }
                else
                {
                    fs = isf.CreateFile(path);
                }
                using (System.IO.StreamWriter basestream = new System.IO.StreamWriter(fs))
                {
                    basestream.WriteLine(traceContent);
                }
                fs.Close();
            }

        }
    }

    public class PerformanceTimer {
        /// <summary>
        /// One stack is shared by all callers, and TimeEnd pops the most recent start. Nested
        /// timings must therefore end in the reverse order they started.
        /// </summary>
        static System.Collections.Generic.Stack<object> stack = new System.Collections.Generic.Stack<object>();

        public static void TimeStart(){
            stack.Push(DateTime.Now);
        }

        public static void TimeStart(string info) {
            DBG.DbgTrace("{0} 开始计时:{1}",info, DateTime.Now);
            stack.Push(DateTime.Now);
        }

        /// <summary>
        /// Passes an empty format, so these args never appear in the output. A call whose first
        /// argument is a string binds to the format overload instead.
        /// </summary>
        public static void TimeEnd(params object[] args) {
            TimeEnd(string.Empty,args);
        }

        /// <summary>
        /// A TimeEnd with no matching start returns silently. Elapsed time is reported as
        /// TotalMilliseconds / 1000, so 1500 ms shows as 1.5 seconds. The catch swallows a format
        /// error, but the start has already been popped.
        /// </summary>
        public static void TimeEnd(string format,params object[] args) {
            if (stack.Count <= 0) {
                return;
            }

            DateTime end=DateTime.Now;
            DateTime start = (DateTime)stack.Pop();
            TimeSpan elapseTime = end - start;
            try {
                string outformat = string.Format(format, args);
                DBG.DbgTrace("{0} 计时完成,用时 {1}秒", outformat, elapseTime.TotalMilliseconds / 1000);
            } catch {
            }

            return;
        }
    }

    public class Trace
    {

        private static bool EnableNETDebug()
        {
            return true;
        }

        /// <summary>
        /// Starts as true and is a public field, so callers can turn all output off.
        /// </summary>
        public static bool IsDebug = EnableNETDebug();

        /// <summary>
        /// Formats only when args are present. The line shows the thread ID (placeholder 4) first,
        /// then the time and its milliseconds, then the content and a newline. It goes to
        /// Debugger.Log at level 0 with no category.
        /// </summary>
        public static void WriteLine(string format, params object[] args)
        {
            if (IsDebug)
            {
                var now = System.DateTime.Now;
                string content;
                if (args.GetLength(0) == 0)
                {
                    content = format;
                }
                else
                {
                    content = String.Format(format, args);
                }
                string output = string.Format("〓 BS Portal 线程ID[{4}] 〓:[{0}:{1}]-{2}{3}", 
                    now.ToString(), now.Millisecond, 
                    content, System.Environment.NewLine, System.Threading.Thread.CurrentThread.ManagedThreadId);

                Debugger.Log(0, null, output);
            }
        }
    }
}
