/*
 * Turns a CResource (an id with optional arguments) into display text for a culture by looking the
 * id up through ResourceHelper. When the looked-up text has exactly as many "{digit" placeholders
 * as there are arguments, it is filled in with string.Format under that culture. Arguments that
 * are CResource values are formatted recursively, and string arguments starting with "resid:" are
 * replaced by their own looked-up text. GetString gives the same flow for a raw key and argument
 * array, and FormatSoap first builds the CResource from SOAP text. Most entry points catch
 * failures and return bracketed "[ResErr:...]" text instead of throwing.
 */
using System;
using System.Text;
using System.Resources;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Reflection;



namespace SelsaRo.U8.Framework.Resource
{
    [ComVisible(false)]
    public class ResourceFormatter
    {
        /// <summary>
        /// The private constructor leaves only the static members usable.
        /// </summary>
        private ResourceFormatter()
        {
        }

        public static string Format(CResource rs)
        {
            return ResourceFormatter.Format(rs, ResourceHelper.DefaultCultureName);
        }

        public static string Format(CResource rs, string lang)
        {
            String s = "";
            try
            {
                // The literal text follows the seven-character "string:" prefix and is returned
                // with no lookup and no argument handling, e.g. "string:Hello" gives "Hello".
                if (rs.IsSingleString)
                {
                    s = rs.Id.Substring("string:".Length);
                }
                // 有资源标识无参数 例如 U8.SCM.xxx.yyy
                else if (rs.Arguments == null)
                {
                    // ResourceHelper.GetString returns the key itself when no text exists, so a
                    // missing id is shown as the id.
                    s = ResourceHelper.GetString(rs.Id, lang);
                }
                else
                {
                    s = ResourceHelper.GetString(rs.Id, lang);
                    int iPara = rs.Arguments.Length;
                    // Counts placeholders in the looked-up text, e.g. "{0} of {1}" gives 2. If
                    // this differs from the argument count, or either is zero, s stays the raw
                    // text, so "{0}" with two arguments comes back as "{0}".
                    int iRes = GetArgsCount(s);

                    // 参数严重不匹配时保持原样
                    if ((iRes == iPara) && (iRes != 0) && (iPara != 0))
                    {
                        // 有资源标识带参数 例如 U8.SCM.xxx.yyy({0},{1})ats
                        Object[] ParamsArray = new object[rs.Arguments.Length];

                        for (int i = 0; i < rs.Arguments.Length; i++)
                        {
                            // An argument whose runtime type is CResource is resolved to text
                            // first, with the same culture. A null argument throws on GetType, and
                            // the whole call returns the WhenFormat error text.
                            if (rs.Arguments[i].GetType().IsAssignableFrom(typeof(CResource)))
                            {
                                CResource crs = (CResource)rs.Arguments[i];
                                ParamsArray[i] = ResourceFormatter.Format(crs, lang);
                            }
                            else
                            {
                                // ConvertString only rewrites "resid:" strings; any other value
                                // goes to string.Format unchanged, where the culture applies to
                                // numbers and dates.
                                ParamsArray[i] = ConvertString(rs.Arguments[i], lang);
                            }
                        }

                        // 用参数转换资源中的格式化字符串
                        CultureInfo cultureInfo = LocalService.GetCultureInfo(lang);
                        // Equal counts do not prove the indices fit: "{0} {2}" with two arguments
                        // counts 2 but throws FormatException, which the catch turns into the
                        // WhenFormat error text.
                        s = string.Format(cultureInfo, s, ParamsArray);
                    }
                }
            }
            catch
            {
                // A null rs reaches this point through the exception from reading
                // rs.IsSingleString, so the checks run in order: rs, then its Id.
                if (rs == null)
                {
                    s = "[ResErr:Format:Param rs is null]";
                }
                else if (rs.Id == null)
                {
                    s = "[ResErr:Format:Param rs.Id is null]";
                }
                else
                {
                    s = "[ResErr:Format:WhenFormat " + rs.Id + " Error]";
                }
            }

            // Guarantees a non-null return on every path.
            if (s == null) s = "[ResErr:Format:Null Exception]";
            return s;
        }

        /// <summary>
        /// Counts each '{' that is followed by a digit and later closed by '}'. A new "{digit"
        /// resets the open position, so "{0{1}" counts 1, and a '}' with nothing open is ignored.
        /// "{0:N2}" counts 1, and "{0} {0}" counts 2 because indices are not checked for
        /// distinctness. A null string throws, and every caller catches it.
        /// </summary>
        static int GetArgsCount(string rs)
        {
            int nRet = 0;
            int nIndex1 = -1;
            int len = rs.Length;
            for (int i = 0; i < len; i++)
            {
                // 提取左括弧
                if ((rs[i] == '{') && (i + 1 < len) && (char.IsDigit(rs[i + 1])))
                {
                    nIndex1 = i;
                }
                else
                    // 提取右括弧
                    if ((rs[i] == '}') && (nIndex1 >= 0) && (nIndex1 < i))
                    {
                        nRet++;
                        nIndex1 = -1;
                    }
            }
            return nRet;
        }

        public static string FormatSoap(string soap)
        {
            return ResourceFormatter.FormatSoap(soap, ResourceHelper.DefaultCultureName);
        }

        /// <summary>
        /// Exceptions from parsing the SOAP text, and any exception from Format, come back as
        /// bracketed text that includes the exception message.
        /// </summary>
        public static string FormatSoap(string soap, string lang)
        {
            try
            {
                CResource rs = CResource.CreateFromSoap(soap);
                return ResourceFormatter.Format(rs, lang);
            }
            catch (Exception e)
            {
                return "[ResErr:ResourceFormatter.FormatSoap" + e.Message + "]";
            }
        }

        /// <summary>
        /// Unlike Format, arguments go only through ConvertString, with no nested CResource
        /// handling. When args is null, nothing is looked up and the result is the bracketed "key
        /// =" error text, because s is still empty.
        /// </summary>
        public static string GetString(string key, Object[] args, string lang)
        {
            string s = "";

            // 对出错时提供所有参数信息的支持
            try
            {
                if (args != null)
                {
                    // 处理需要格式化的情况
                    int arg_len = args.Length;

                    Object[] objs = new object[arg_len];
                    int i;
                    for (i = 0; i < arg_len; i++)
                    {
                        // Arguments are converted before the lookup. A null argument throws here,
                        // and the catch then reports the key and every argument.
                        objs[i] = ConvertString(args[i], lang);
                    }

                    string shortFormatString = ResourceHelper.GetString(key, lang);
                    int ids_len = GetArgsCount(shortFormatString);

                    // The same mismatch rule as Format: the unformatted text is returned.
                    if ((ids_len != arg_len) || (ids_len == 0) || (arg_len == 0))
                    {
                        return shortFormatString;
                    }

                    // A placeholder index beyond the arguments throws FormatException, which ends
                    // in the catch below.
                    return string.Format(LocalService.GetCultureInfo(lang), shortFormatString, objs);
                }
            }
            catch (Exception ee)
            {
                s = "[ResErr:(" + ee.Message + ")" + GetErrorFormatString(key, args, lang) + "]";
            }

            // Reached with an empty s when args was null, as well as after an error string has
            // been set.
            if ((s == null) || (s == ""))
            {
                if (key == null)
                {
                    s = "[ResErr:ResourceFormatter.GetString And Param key is null]";
                }
                else
                {
                    s = "[ResErr:ResourceFormatter.GetString key = " + key + "]";
                }
            }

            return s;
        }

        /// <summary>
        /// Builds "key(arg)=({0})({1})..." with one slot per argument and formats it with the raw
        /// arguments, e.g. key "A.B" with {5,"x"} gives "A.B(arg)=(5)(x)". Braces inside the key
        /// can make that format throw, and then the fixed fallback text is returned.
        /// </summary>
        private static string GetErrorFormatString(string key, Object[] args, string lang)
        {
            if (key == null) key = "";
            if (args == null) return "[ResErr:GetErrorFormatString key=" + key + "]";
            if (lang == null) lang = "";

            string s1 = key + "(arg)=";
            int args_len = args.Length;
            for (int i = 0; i < args_len; i++) s1 = s1 + "({" + i + "})";
            string ErrInfo = "";
            try
            {
                ErrInfo = string.Format(LocalService.GetCultureInfo(lang), s1, args);
                return ErrInfo;
            }
            catch
            {
                ErrInfo = "[ResErr:string.Format.Error with Key=" + key + ",lang=" + lang + "]";
                return ErrInfo;
            }
        }

        public static string GetString(string key, Object[] args)
        {
            return ResourceFormatter.GetString(key, args, ResourceHelper.DefaultCultureName);
        }

        /// <summary>
        /// Only values whose exact type is string and that start with "resid:" are changed: the
        /// six-character prefix is cut and the rest is looked up, so "resid:U8.X" becomes the text
        /// for "U8.X". A null arg throws on GetType, and the callers catch this.
        /// </summary>
        private static object ConvertString(object arg, string lang)
        {
            object o = arg;

            // 将是资源标识的字符串转换成相应语言的字符串
            if (arg.GetType() == typeof(string))
            {
                string strArg = (string)arg;
                if (strArg.IndexOf("resid:") == 0)
                {
                    string resId = strArg.Substring("resid:".Length);
                    o = ResourceHelper.GetString(resId, lang);
                }
            }

            return o;
        }

        /// <summary>
        /// 格式化obj以显示，DateTime类型按当前区域语言格式化
        /// </summary>
        public static string FormatObjectCultureString(object obj)
        {
            return ResourceFormatter.FormatObjectCultureString(obj, ResourceHelper.DefaultCultureName);
        }
        /// <summary>
        /// 格式化obj以显示，DateTime类型按cultureName指定的区域语言格式化
        /// </summary>
        public static string FormatObjectCultureString(object obj, string cultureName)
        {
            // The CultureInfo is built outside any try, so an invalid or null name throws to the
            // caller instead of producing ResErr text.
            return ResourceFormatter.FormatObjectCultureString(obj, new CultureInfo(cultureName));
        }
        /// <summary>
        /// 格式化obj以显示，DateTime类型按cultureInfo格式化
        /// </summary>
        public static string FormatObjectCultureString(object obj, CultureInfo cultureInfo)
        {
            try
            {
                // A null obj throws here and is returned as ResErr text. DateTime uses the
                // culture's general pattern; every other type, including other formattable ones,
                // uses its parameterless ToString.
                Type type = obj.GetType();
                if (type == typeof(DateTime))
                {
                    return ((DateTime)obj).ToString(cultureInfo);
                }
                return obj.ToString();
            }
            catch (Exception ee)
            {
                return "[ResErr:FormatObjectCultureString" + ee.Message + "]";
            }
        }
    }
}
