/*
 * Reads one column's customisation from an XML element into read-only values, which the
 * BusinessInfo family then merges into its column settings. Every attribute is optional, and a
 * missing or unparsable one leaves its field at the default: numbers stay 0, flags stay false and
 * strings stay null. A flag is on only for one exact attribute text. The caption comes either from
 * a plain text attribute or from a per-language list chosen by localID.
 */
using System;
using System.Xml.Linq;

namespace UFIDA.U8.Edit.Data
{
    public class ColumnCustomInfo
    {
        #region 字段
        private string _key;
        /// <summary>
        /// 0 means no length was given; BusinessInfo.MergeCustomInfo ignores lengths that are not
        /// above 0.
        /// </summary>
        private int _length = 0;
        private int _digit = 0;
        private string _format;
        private string _defaultValue;
        private bool _allowZero;
        private bool _allowNull;
        private bool _allowSum;
        private string _text;
        private bool _multiLine;
        private bool _noEdit;
        /// <summary>
        /// Ends up as either 0 or 1, because the constructor parses the inputmode attribute only
        /// when its text is exactly "1".
        /// </summary>
        private int _inputMode = 0;
        private string _refObject;
        private string _refReturnField;
        private string _numDigitSetting;
        /// <summary>
        /// Stays 0 when refsource is absent or blank.
        /// </summary>
        private int _referSource;
        #endregion

        #region 属性
        /// <summary>
        /// 自定义列key
        /// </summary>
        public string Key
        {
            get { return _key; }
        }
        /// <summary>
        /// 是否自动检查是否含有自由项参照，如果含有自由项参照，则自动弹出修改框
        /// </summary>
        public bool AutoCheck { get; set; }
        /// <summary>
        /// 长度，文本、参照类用得到
        /// </summary>
        public int Length
        {
            get { return _length; }
        }
        /// <summary>
        /// 小数位数
        /// </summary>
        public int Digit
        {
            get { return _digit; }
        }
        /// <summary>
        /// 显示格式(日期类型)
        /// </summary>
        public string Format
        {
            get { return _format; }
        }
        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue
        {
            get { return _defaultValue; }
        }
        /// <summary>
        /// 清零
        /// </summary>
        public bool AllowZero
        {
            // False unless zero is "1"; a false value makes the merge clear AllowZero on the
            // column.
            get { return _allowZero; }
        }
        /// <summary>
        /// 允许为空
        /// </summary>
        public bool AllowNull
        {
            // True only when the input attribute is "0"; when false, BusinessInfo.MergeCustomInfo
            // makes the column required.
            get { return _allowNull; }
        }
        /// <summary>
        /// 合计（数值类型用）
        /// </summary>
        public bool AllowSum
        {
            get { return _allowSum; }
        }
        /// <summary>
        /// 自定义列标题
        /// </summary>
        public string Text
        {
            get { return _text; }
        }
        /// <summary>
        /// 是否允许多行显示（备注用）
        /// </summary>
        public bool MultiLine
        {
            get { return _multiLine; }
        }
        /// <summary>
        /// 禁止修改
        /// </summary>
        public bool NoEdit
        {
            get { return _noEdit; }
        }
        /// <summary>
        /// 录入方式(金额1基础2用)，目前默认值0。
        /// </summary>
        public int InputMode
        {
            get { return _inputMode; }
        }
        /// <summary>
        /// 参照对象（参照增加列必填）
        /// </summary>
        public string RefObject
        {
            get { return _refObject; }
        }
        /// <summary>
        /// 参照返回字段（参照增加列必填）
        /// </summary>
        public string RefReturnField
        {
            get { return _refReturnField; }
        }
        /// <summary>
        /// 进位方式
        /// </summary>
        public string NumDigitSetting
        {
            get { return _numDigitSetting; }
        }
        /// <summary>
        /// 是否UserDefine参照
        /// </summary>
        public bool IsUserDefine { get; set; }
        /// <summary>
        /// 本地参照="0"还是全局参照="2"
        /// </summary>
        public int ReferSource
        {
            get { return _referSource; }
        }
        #endregion

        #region 构造
        /// <param name="key">自定义列key</param>
        /// <param name="infoNode">元素内容节点</param>
        public ColumnCustomInfo(string key, XElement infoNode, string localID)
        {
            this._key = key;
            // A null infoNode throws here. Attribute names are matched case-sensitively, as XML
            // names are.
            if (infoNode.Attribute("length") != null)
            {
                // TryParse writes 0 on failure, so a length of "abc" gives 0, the same as no
                // length at all.
                int.TryParse(infoNode.Attribute("length").Value, out _length);
            }

            if (infoNode.Attribute("format") != null)
            {
                _format = infoNode.Attribute("format").Value;
            }

            if (infoNode.Attribute("defaultvalue") != null)
            {
                _defaultValue = infoNode.Attribute("defaultvalue").Value;
            }

            if (infoNode.Attribute("digit") != null)
            {
                int.TryParse(infoNode.Attribute("digit").Value, out _digit);
            }
            if (infoNode.Attribute("numdigitsetting") != null)
            {
                _numDigitSetting = infoNode.Attribute("numdigitsetting").Value;
            }

            // Only the exact text "1" turns a flag on; "true", " 1" or any other text leaves it
            // false.
            if (infoNode.Attribute("zero") != null && infoNode.Attribute("zero").Value == "1")
            {
                _allowZero = true;
            }

            // The sense is inverted here: input="0" means the value need not be entered, so null
            // is allowed.
            if (infoNode.Attribute("input") != null && infoNode.Attribute("input").Value == "0")
            {
                _allowNull = true;
            }

            if (infoNode.Attribute("sum") != null && infoNode.Attribute("sum").Value == "1")
            {
                _allowSum = true;
            }

            if (infoNode.Attribute("multiline") != null && infoNode.Attribute("multiline").Value == "1")
            {
                _multiLine = true;
            }

            if (infoNode.Attribute("noedit") != null && infoNode.Attribute("noedit").Value == "1")
            {
                _noEdit = true;
            }

            if (infoNode.Attribute("inputmode") != null && infoNode.Attribute("inputmode").Value == "1")
            {
                int.TryParse(infoNode.Attribute("inputmode").Value, out _inputMode);
            }
            // Blank values are skipped. The text after the last '[' is kept and one trailing ']'
            // is dropped, so "a[b]" gives "b", "a[b][c]" gives "c" and "x" stays "x".
            if (infoNode.Attribute("refobject") != null && infoNode.Attribute("refobject").Value.Trim() != "")
            {
                string refobject = infoNode.Attribute("refobject").Value;
                if (refobject.IndexOf("[") > -1)
                {
                    refobject = refobject.Substring(refobject.LastIndexOf("[") + 1);
                }
                if (refobject.EndsWith("]"))
                {
                    refobject = refobject.Remove(refobject.Length - 1, 1);
                }
                _refObject = refobject;
            }
            // Uses the same bracket stripping as refobject.
            if (infoNode.Attribute("refreturnfield") != null && infoNode.Attribute("refreturnfield").Value.Trim() != "")
            {
                string refreturnfield = infoNode.Attribute("refreturnfield").Value;
                if (refreturnfield.IndexOf("[") > -1)
                {
                    refreturnfield = refreturnfield.Substring(refreturnfield.LastIndexOf("[") + 1);
                }
                if (refreturnfield.EndsWith("]"))
                {
                    refreturnfield = refreturnfield.Remove(refreturnfield.Length - 1, 1);
                }
                _refReturnField = refreturnfield;
            }
            // Unlike the other flags, AutoCheck is a settable property, but the constructor still
            // gives it false unless autocheck is "1".
            if (infoNode.Attribute("autocheck") != null && infoNode.Attribute("autocheck").Value == "1")
            {
                AutoCheck = true;
            }
            else
            {
                AutoCheck = false;
            }
            if (infoNode.Attribute("refsource") != null && infoNode.Attribute("refsource").Value.Trim() != "")
            {
                // Unlike the other numbers this uses int.Parse, so a non-numeric refsource throws
                // FormatException and the object is not built.
                _referSource = int.Parse(infoNode.Attribute("refsource").Value);
            }

            // A text attribute wins outright, even when it is empty; the texts list is read only
            // when that attribute is absent.
            XAttribute attribute = infoNode.Attribute("text");
            if (attribute != null)
            {
                _text = attribute.Value;
            }
            else
            {
                XElement textsNode = infoNode.Element("texts");
                if (textsNode != null)
                {
                    foreach (XElement childNode in textsNode.Elements())
                    {
                        // Language ids are compared trimmed and ignoring case, so " AB " matches
                        // "ab". If several entries match, the last one wins, and with none _text
                        // stays null. A child without languageid or value, or a null localID,
                        // throws NullReferenceException.
                        if (childNode.Attribute("languageid").Value.ToLower().Trim() == localID.ToLower().Trim())
                        {
                            _text = childNode.Attribute("value").Value;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
