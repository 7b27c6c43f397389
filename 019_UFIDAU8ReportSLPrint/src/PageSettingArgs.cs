/*
 * Holds two settings strings, one from a console page and one from a console module, as event
 * arguments, and works out print-layout values from them each time a property is read. PageSetting
 * passes both strings to HelperFunction, which builds a style XML document, and returns that
 * document as a string. The other getters use parsePCString to pull one quoted value out of a
 * settings string by its key. They turn it into an orientation flag, margin text, a paper name or
 * a row count. Nothing is cached and every setter ignores its value, so the results depend only on
 * the constructor's strings.
 */
using System;
using System.Linq;
using UFIDA.U8.Report.SLElements;
using System.Xml.Linq;

namespace UFIDA.U8.Report.SLPrint
{
    public class PageSettingArgs : EventArgs
    {
        public PageSettingArgs(string localsettings, string modulesettings)
        {
            _localsettings = localsettings;
            _modulesettings = modulesettings;
        }

        private string _localsettings = null;//localsettings 来自Console 页面脚本定义的变量
        private string _modulesettings = null;//modulesettings 来自Console 模块定义的变量

        #region specified by console
        public string PageSetting
        {
            //PC 页面打印控件 的样式设置 转化为 Styles 中的布局部分
            get { 
                return constructStyleXML(_localsettings, _modulesettings); 
            }
            set { }
        }


        private String constructStyleXML(string localsettings, string modulesettings)
        {
            XDocument document = HelperFunction.constructStyleXML(localsettings, modulesettings);
            return HelperFunction.convertXMLToString(document);
        }

        /// <summary>
        /// Finds the first occurrence of sKey and returns the text between the next two double
        /// quotes after it. For example, 打印方向="横向" with key 打印方向 gives 横向. A key that does not
        /// appear gives "".
        /// </summary>
        private string parsePCString(string sSource, string sKey)
        {
            if (!sSource.Contains(sKey)) return "";
            int pos = sSource.IndexOf(sKey);
            string sRight_to_key = sSource.Substring(pos);
            int p1 = sRight_to_key.IndexOf('"');
            int p2 = sRight_to_key.IndexOf('"', p1 + 1);
            return sRight_to_key.Substring(p1 + 1, p2 - p1 - 1);
        }

        /// <summary>
        /// Returns true only for "横向" (landscape); "纵向" and an unknown or missing value give false.
        /// </summary>
        public bool bLandScape
        {
            get
            {
                // Orientation, margins and paper type come from the page (local) settings. The
                // fixed row count comes from the module settings.
                string orientation = parsePCString(_localsettings, "打印方向");
                if (orientation == "纵向") return false;
                else if (orientation == "横向") return true;
                return false;
            }
            set { }
        }

        public string PageMargins
        {
            get
            {
                string pageMargins = parsePCString(_localsettings, "页边距");
                return pageMargins;
            }
            set { }
        }

        public string PaperName
        {
            get
            {
                string pageMargins = parsePCString(_localsettings, "纸张类型");
                // Any code not listed here, including a missing key, falls back to A4.
                if (pageMargins == "9") return "A4";
                else if (pageMargins == "66") return "A2";
                else if (pageMargins == "8") return "A3";
                else if (pageMargins == "11") return "A5";
                else if (pageMargins == "12") return "B4";
                else if (pageMargins == "13") return "B5";
                return "A4";
            }
            set { }
        }

        public int FixedRowsPerPage
        {
            get
            {
                string pageMargins = parsePCString(_modulesettings, "固定行数");
                // A missing key yields "", which gives 0.
                if (pageMargins == "") return 0;
                // Convert.ToInt32 throws a FormatException when the quoted value is not a whole
                // number.
                return Convert.ToInt32(pageMargins);
            }
            set { }
        }
        #endregion
    }
}
