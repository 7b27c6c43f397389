/*
 * Rewrites placeholder tokens in SQL fragments and formulas with regular expressions, and parses
 * connection strings and remoting URLs. Each Match method returns the distinct captures of one
 * token pattern in first-seen order; the paired Replace method uses the same pattern and hands a
 * private evaluator to Regex.Replace. A Replace method first stores its lookup dictionary in
 * _htReplaces, and the evaluator reads that field for every match, so each result depends on what
 * was stored just before. ReplaceOwner and ReplaceColumnName emit #P[...] tokens that
 * MatchProperty and ReplaceProperty can then pick up when the inner name has exactly one dot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UFIDA.U8.UAP.Services.BizDAE
{
    /// <summary>
    /// 正则表达式应用帮助类
    /// </summary>
    public class RegexUtil
    {
        #region Private Fields
        /// <summary>
        /// Lookup read by the evaluators: keys are captured names and values must be strings. Most
        /// Replace calls overwrite it, ReplaceTopNum creates a fresh one, and ReplaceOwner adds to
        /// it.
        /// </summary>
        private Dictionary<Object, Object> _htReplaces;
        /// <summary>
        /// Set by ReplaceFiledName and read only by FiledNameMatchEvaluator to decide whether to
        /// append an alias.
        /// </summary>
        private bool _appendAsPart = false;
        #endregion

        #region Constructors
        public RegexUtil()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Export #c{ColumnName AS AliasName} #c{ColumnName} 
        /// </summary>
        public List<string> MatchResultColumn(string selectPart)
        {
            List<string> list = new List<string>();
            // Null or blank input yields an empty list, never null.
            if ((selectPart == null) || (selectPart.Trim() == ""))
            {
                return list;
            }


            // Needs "#c(" or "#C(" and a closing ")"; Content takes non-comma text up to the last
            // ")" before the next comma, so "#c(A),#C(B AS X)" yields "A" and "B AS X".
            string sPatten = @"#[cC]\((?<Content>[^,]+(\s+[aA][sS]\s+[^,]+){0,1})\)";

            MatchCollection matches = Regex.Matches(selectPart, sPatten);
            foreach (Match match in matches)
            {
                if (match != Match.Empty)
                {
                    string strColumn = match.Result("${Content}");
                    // List.Contains compares ordinally, so exact repeats are dropped but "Code"
                    // and "code" both stay, in first-seen order.
                    if (list.Contains(strColumn))
                    {
                        continue;
                    }
                    else
                    {
                        list.Add(strColumn);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Export #c{ColumnName AS AliasName} #c{ColumnName} 
        /// </summary>
        public string ReplaceResultColumn(string selectPart)
        {
            // Null or blank input returns an empty string rather than the input.
            if (selectPart == null || selectPart.Trim()=="")
            {
                return "";
            }

            // Matches MatchResultColumn's pattern exactly, so both methods see the same tokens.
            string sPatten = @"#[cC]\((?<Content>[^,]+(\s+[aA][sS]\s+[^,]+){0,1})\)";

            // Each token becomes its bare content: "#c(Name AS N), #C(Code)" turns into "Name AS
            // N, Code".
            return Regex.Replace(selectPart,
                                 sPatten,
                                 new MatchEvaluator(ResultColumnMatchEvaluator));
        }

        /// <summary>
        /// Ignores _htReplaces and only unwraps the match.
        /// </summary>
        private string ResultColumnMatchEvaluator(Match match)
        {
            string storeInfo = match.Result("${Content}");

            return storeInfo;
        }

        /// <summary>
        /// 替换SQL查询中的取TOP 几条记录的子句
        /// 比如 SELECT DISTINCT TOP 100 COL_A,COL_B,COL_C,COL_D FROM TABLE
        /// </summary>
        public string ReplaceTopNum(string sql, int TopNum)
        {
            // Returns the input itself for null or blank, so null stays null.
            if (sql == null || sql.Trim()=="")
            {
                return sql;
            }

            // A fresh dictionary replaces any lookup a previous Replace call left, leaving only
            // the TopNum entry.
            this._htReplaces = new Dictionary<Object, Object>();
            this._htReplaces["TopNum"] = TopNum.ToString();


            // Anchored at the start of the string and case-insensitive through letter classes:
            // only a leading "SELECT [DISTINCT] TOP n" prefix matches. "TOP (n)" or a TOP after
            // leading text does not, and such SQL comes back unchanged.
            string strRegex = @"^\s*([sS][eE][lL][eE][cC][tT]){1,1}\s+([dD][iI][sS][tT][iI][nN][cC][tT]\s*){0,1}([tT][oO][pP]){1,1}\s+(?<Number>\d+)";

            //使用 MatchEvaluator 方法

            return Regex.Replace(sql,
                strRegex,
                new MatchEvaluator(TopNumMatchEvaluator));
        }

        private string TopNumMatchEvaluator(Match match)
        {
            string strNumber = match.Result("${Number}");

            //将 @Number改为 @TopNum
            if (this._htReplaces.ContainsKey("TopNum"))
            {
                // The matched prefix holds no digits other than the number, so Replace swaps only
                // it: "select distinct top 100 a from t" with TopNum 5 gives "select distinct top
                // 5 a from t".
                return (match).Value.Replace(strNumber,
                            this._htReplaces["TopNum"].ToString());
            }
            else
            {
                // Reached only when the TopNum key is absent, which ReplaceTopNum's setup rules
                // out; the prefix is kept.
                return (match).Value;
            }
        }

        /// <summary>
        /// 从BOM的select wherepart OrderBy子句取出字符标识的子查询的列表 #E[TableName]
        /// </summary>
        public List<string> MatchEntity(string FromPart)
        {
            List<string> list = new List<string>();
            if (FromPart == null || FromPart.Trim()=="")
            {
                return list;
            }

            // The same square-bracket form ReplaceEntity rewrites, e.g. "#Entity[Order]".
            string sPatten = @"#[eE][nN][tT][iI][tT][yY]\[(?<Name>[^\[\]\.,]+)\]";

            // Name excludes brackets, dots and commas, so "#ENTITY[Order]" yields "Order" while
            // "#Entity[A.B]" does not match.
            MatchCollection matches = Regex.Matches(FromPart, sPatten);
            foreach (Match match in matches)
            {
                if (match != Match.Empty)
                {
                    string strColumn = match.Result("${Name}");
                    // Exact repeats are skipped, keeping first-seen order.
                    if (list.Contains(strColumn))
                    {
                        continue;
                    }
                    else
                    {
                        list.Add(strColumn);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 将给定的SQL表达式替换实体查询标记 #E[EntityDotPropertyName]
        /// EntityDotPropertyName为实体属性名称,形式：EntityName:EntityProperty
        /// </summary>
        public string ReplaceEntity(string FromSql, Dictionary<Object,Object> expressions)
        {
            // Null or blank input returns an empty string.
            if ((FromSql == null) || (FromSql.Trim()==""))
            {
                return "";
            }

            // The caller's dictionary is stored as given and must be non-null whenever FromSql
            // holds a token, because the evaluator calls ContainsKey on it.
            this._htReplaces = expressions;

            // Matches MatchEntity's pattern exactly.
            string sPatten = @"#[eE][nN][tT][iI][tT][yY]\[(?<Name>[^\[\]\.,]+)\]";

            return Regex.Replace(FromSql,
                                 sPatten,
                                 new MatchEvaluator(EntityMatchEvaluator));
        }

        private string EntityMatchEvaluator(Match match)
        {
            string strRef = match.Result("${Name}");

            // The lookup uses the captured name, compared case-sensitively for string keys; the
            // value must be a string or the cast below throws.
            if (this._htReplaces.ContainsKey(strRef))
            {
                // With {"Order": "(select * from SO)"}, "#Entity[Order]" becomes "(select * from
                // SO) as Order".
                return string.Format("{0} as {1}", (string)this._htReplaces[strRef], strRef);
            }
            else
            {
                // Unknown names are kept but wrapped in brackets: "#Entity[X]" becomes
                // "[#Entity[X]]".
                return "[" + (match).Value + "]";
            }
        }
        /// <summary>
        /// 正在替换，特定子字符串
        /// </summary>
        public bool ContainString(string str, string SubStr)
        {
            // Null or empty text gives false; whitespace-only text is still searched.
            if (str == null || str.Length == 0)
            {
                return false;
            }

            // SubStr is a pattern, not literal text: "a.b" also matches "axb", and an invalid
            // pattern makes the Regex constructor throw.
            Regex r = new Regex(SubStr, RegexOptions.IgnoreCase);

            Match m = r.Match(str);

            if (m != null && m.Success)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 从BOM的formula中提取属性列表  #P[CompositeEntityName:CompositeEntityPropName]
        /// </summary>
        public List<string> MatchProperty(string formula)
        {
            List<string> list = new List<string>();
            // Null or blank input yields an empty list.
            if ((formula == null) || (formula.Trim()==""))
            {
                return list;
            }

            // Name must hold exactly one dot and no brackets: "#P[Order.Code] + #p[Order.Qty]"
            // yields "Order.Code" and "Order.Qty", while "#P[A.B.C]" yields nothing.
            string sPatten = @"#[pP]\[(?<Name>[^\[\]\.]+\.[^\[\]\.]+)\]";

            MatchCollection matches = Regex.Matches(formula, sPatten);
            foreach (Match match in matches)
            {
                if (match != Match.Empty)
                {
                    string strColumn = match.Result("${Name}");
                    // Exact repeats are skipped, keeping first-seen order.
                    if (list.Contains(strColumn))
                    {
                        continue;
                    }
                    else
                    {
                        list.Add(strColumn);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 将给定的表达式中的实体属性标记 #P[EntityDotPropertyName] 替换为属性值
        /// EntityDotPropertyName为实体属性名称,形式：EntityName:EntityProperty
        /// </summary>
        public string ReplaceProperty(string formula, Dictionary<Object,Object> expressions)
        {
            if ((formula == null) || (formula.Trim()==""))
            {
                return "";
            }

            // Unlike the other evaluators, PropertyMatchEvaluator handles a null dictionary.
            this._htReplaces = expressions;
            string sPatten = @"#[pP]\[(?<Name>[^\[\]\.]+\.[^\[\]\.]+)\]";

            return Regex.Replace(formula,
                                 sPatten,
                                 new MatchEvaluator(PropertyMatchEvaluator));
        }
        private string PropertyMatchEvaluator(Match match)
        {
            string strRef = match.Result("${Name}");
            if (_htReplaces == null)
            {
                // With no dictionary the token shrinks to its bare name: "#P[Order.Code]" becomes
                // "Order.Code".
                return strRef;
            }

            if (this._htReplaces.ContainsKey(strRef))
            {
                // A found name becomes its value; the cast throws if that value is not a string.
                return (string)this._htReplaces[strRef];
            }
            else
            {
                // Unknown names leave the whole token untouched.
                return (match).Value;
            }
        }

        /// <summary>
        /// 在升级包中使用 将给定的表达式中的实体属性标记 #P[EntityTable.Property] 替换为属性值
        /// EntityTable.Property ---> EntityTable Property
        /// </summary>
        public string ReplaceEntityProp(string formula, Dictionary<Object, Object> hash)
        {
            if ((formula == null) || (formula.Trim() == ""))
            {
                return "";
            }

            // Stored for EntityPropMatchEvaluator; hash must be non-null because its keys drive
            // the loop below.
            this._htReplaces = hash;


            string re = formula;

            //遍历所有可能的key
            foreach (object key in hash.Keys)
            {
                // Each key must read "Table Property" with a single space; a key without a space
                // makes keys[1] throw IndexOutOfRangeException.
                string[] keys = key.ToString().Split(' ');
                // Key parts go into the pattern unescaped, brackets around each part are optional,
                // and the unescaped "." between them matches any one character: key "Order Code"
                // matches both "Order.Code" and "[Order].[Code]".
                string sPatten = @"\[?(?<EntityTable>" + keys[0] + @")\]?.\[?(?<Property>" + keys[1] + @")\]?";
                // Each key rewrites the output of the previous pass, so later keys also see
                // replacement text.
                re = Regex.Replace(re,
                                 sPatten,
                                 new MatchEvaluator(EntityPropMatchEvaluator));
            }

            return re;
        }
        private string EntityPropMatchEvaluator(Match match)
        {
            string strTable = match.Result("${EntityTable}");
            string strProperty = match.Result("${Property}");

            // Rebuilds the dictionary key from the captures. For keys without pattern characters
            // the captures equal the key parts, so "[Order].[Code]" with {"Order Code": "T.cCode"}
            // becomes "T.cCode".
            string strKey = string.Format("{0} {1}", strTable, strProperty);

            //如果包含键值
            if (this._htReplaces.ContainsKey(strKey))
            {
                return (string)this._htReplaces[strKey];
            }
            else
            {
                // A capture with no entry leaves the matched text unchanged.
                return (match).Value;
            }
        }

        /// <summary>
        /// 从BOM的formula(自动编号中取所属dll中ClassName与ReferenceProperty列表 #P[ClassName.ReferenceProperty]
        /// </summary>
        public List<string> MatchOwner(string formula)
        {
            List<string> list = new List<string>();
            if ((formula == null) || (formula.Trim()==""))
            {
                return list;
            }

            // Only the part before the dot is captured, so "#P[Order.Code] #P[Order.Qty]" yields
            // "Order" just once.
            string sPatten = @"#[pP]\[(?<Name>[^\[\]\.]+)\.[^\[\]\.]+\]";
            MatchCollection matches = Regex.Matches(formula, sPatten);
            foreach (Match match in matches)
            {
                if (match != Match.Empty)
                {
                    string strColumn = match.Result("${Name}");
                    if (list.Contains(strColumn))
                    {
                        continue;
                    }
                    else
                    {
                        list.Add(strColumn);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 将所属dll中ClassName与Formula函数表达式 替换#p[classname.dllname]
        /// </summary>
        public string ReplaceOwner(string formula, Dictionary<string,string> ht)
        {
            if ((formula == null) || (formula.Trim()==""))
            {
                return "";
            }

            // Keeps an existing lookup and adds ht's pairs to it, so entries from an earlier
            // Replace call on this instance still apply to owners missing from ht.
            if (this._htReplaces == null)
            {
                this._htReplaces = new Dictionary<object, object>();
            }

            foreach (string key in ht.Keys )
            {
                // A key already present is overwritten by ht's value.
                _htReplaces[key] = ht[key];
            }

            // Owner and Child each exclude brackets and dots, so exactly one dot separates them.
            string sPatten = @"#[pP]\[(?<Owner>[^\[\]\.]+)\.(?<Child>[^\[\]\.]+)\]";
            return Regex.Replace(formula,
                                 sPatten,
                                 new MatchEvaluator(OwnerMatchEvaluator));
        }
        private string OwnerMatchEvaluator(Match match)
        {
            string strRef = match.Result("${Owner}");

            if (_htReplaces.ContainsKey(strRef))
            {
                string strClass = (string)_htReplaces[strRef];
                // Always writes an upper-case "#P": "#p[Order.Code]" with {"Order": "SaleOrder"}
                // becomes "#P[SaleOrder.Code]", still in MatchProperty's form.
                return string.Format("#P[{0}.{1}]", strClass,
                    match.Result("${Child}"));
            }
            else
            {
                // Unknown owners leave the token as written, including its letter case.
                return (match).Value;
            }


        }

        /// <summary>
        /// 从BOM的formula中取字段名列表 #CA[ColumnName1 As AliasName]
        /// </summary>
        public List<string> MatchColumnName(string formula)
        {
            List<string> list = new List<string>();
            if ((formula == null) || (formula.Trim()==""))
            {
                return list;
            }
            // COLUMN is a word, optionally followed by ".word", and the spaces, brackets or
            // parentheses around each part stay in the capture; ALIAS is an optional "as name".
            // "#CA[T.Code]" yields "T.Code" and "#CA[Code]" yields "Code".
            string sPatten = @"#[cC][aA]\[(?<COLUMN>[\s\(\[]*\w+[\]\s\)]*(\.[\(\s\[]*\w+[\)\s\]]*){0,1})(?<ALIAS>\s*[aA][sS][\s\[\(]*\w+[\s\]\)]*){0,1}\]";

            MatchCollection matches = Regex.Matches(formula, sPatten);
            foreach (Match match in matches)
            {
                if (match != Match.Empty)
                {
                    string strColumn = match.Result("${COLUMN}");
                    // Exact repeats are skipped, keeping first-seen order.
                    if (list.Contains(strColumn))
                    {
                        continue;
                    }
                    else
                    {
                        list.Add(strColumn);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 将给定的表达式中的、字段名标记 #CA[ColumnName As AliasName] 替换为字段名As别名
        /// </summary>
        public string ReplaceColumnName(string formula, Dictionary<Object,Object> ht)
        {
            if ((formula == null) || (formula.Trim()==""))
            {
                return "";
            }

            // Stored as given; it must be non-null whenever formula holds a token.
            _htReplaces = ht;
            // Matches MatchColumnName's pattern exactly.
            string sPatten = @"#[cC][aA]\[(?<COLUMN>[\s\(\[]*\w+[\]\s\)]*(\.[\(\s\[]*\w+[\)\s\]]*){0,1})(?<ALIAS>\s*[aA][sS][\s\[\(]*\w+[\s\]\)]*){0,1}\]";

            return Regex.Replace(formula,
                                 sPatten,
                                 new MatchEvaluator(ColumnNameMatchEvaluator));
        }
        private string ColumnNameMatchEvaluator(Match match)
        {
            string strColumn = match.Result("${COLUMN}");

            // COLUMN is looked up exactly as captured, including any brackets or spaces around its
            // parts.
            if (this._htReplaces.ContainsKey(strColumn))
            {
                // ALIAS includes the "as" keyword and is empty when absent, so "#CA[Code]" with
                // {"Code": "Order.cCode"} becomes "#P[Order.cCode] " with a trailing space.
                string strAlias = match.Result("${ALIAS}");

                string strField = (string)this._htReplaces[strColumn];

                //保留原来的字段别名
                return string.Format("#P[{0}] {1}", strField, strAlias);
            }
            else
            {
                // Unknown columns leave the token untouched.
                return (match).Value;
            }
        }

        /// <summary>
        /// 从BOM的formula中取字段名列表 #FN[PropertyName]
        /// </summary>
        public List<string> MatchFieldName(string formula)
        {
            List<string> list = new List<string>();
            if ((formula == null) || (formula.Trim()==""))
            {
                return list;
            }

            // FieldName excludes brackets and dots, so "#FN[Code]" yields "Code" and "#FN[T.Code]"
            // yields nothing.
            string sPatten = @"#[fF][nN]\[(?<FieldName>[^\[\]\.]+)\]";

            MatchCollection matches = Regex.Matches(formula, sPatten);
            foreach (Match match in matches)
            {
                if (match != Match.Empty)
                {
                    string strColumn = match.Result("${FieldName}");
                    // Exact repeats are skipped, keeping first-seen order.
                    if (list.Contains(strColumn))
                    {
                        continue;
                    }
                    else
                    {
                        list.Add(strColumn);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 将给定的表达式中的、属性，用物理字段名替代 #FN[PropertyName]  
        /// </summary>
        public string ReplaceFiledName(string formula, Dictionary<Object, Object> ht,bool appendAsPart)
        {
            if ((formula == null) || (formula.Trim() == ""))
            {
                return "";
            }

            // Both fields must be set before Regex.Replace runs, because FiledNameMatchEvaluator
            // reads them for each match.
            this._htReplaces = ht;
            _appendAsPart = appendAsPart;

            string sPatten = @"#[fF][nN]\[(?<FieldName>[^\[\]\.]+)\]";

            return Regex.Replace(formula,
                                 sPatten,
                                 new MatchEvaluator(FiledNameMatchEvaluator));
        }
        private string FiledNameMatchEvaluator(Match match)
        {
            string strField = match.Result("${FieldName}");

            if (this._htReplaces.ContainsKey(strField))
            {
                string strColumn = (string)this._htReplaces[strField];

                // With {"Code": "cInvCode"}, "#FN[Code]" becomes "cInvCode as [Code]" when
                // appendAsPart is true, and "cInvCode" otherwise.
                if (this._appendAsPart)
                {
                    return string.Format("{0} as [{1}]", strColumn, strField);
                }
                else
                {
                    return string.Format("{0}", strColumn);
                }
            }
            else
            {
                // Unknown names leave the token untouched.
                return (match).Value;
            }
        }

        /// <summary>
        /// 从连接字符串中拆掉Provider
        /// </summary>
        public string RemoveProviderInConnStr(string strConn)
        {
            // Provider captures "Provider=" up to the next ";", case-insensitively, without the
            // separator.
            string strPatten = @"(\s|;)*(?<Provider>[pP][rR][oO][vV][iI][dD][eE][rR]\s*[=]\s*[^;]+)";
            // strConn must be non-null, because Regex.Matches throws on null input.
            string backVal = strConn;

            MatchCollection matches = Regex.Matches(strConn, strPatten);
            foreach (Match match in matches)
            {
                if (match != Match.Empty)
                {
                    string strRef =  match.Result("${Provider}");

                    // Removes the provider text but not its ";": "Provider=SQLOLEDB;Data Source=x"
                    // becomes ";Data Source=x". string.Replace drops every occurrence of that
                    // text.
                    backVal = backVal.Replace(strRef, "");
                }
            }

            return backVal;
        }

        /// <summary>
        /// 将连接字符串中，Assist格式的字符串转成字符分Key-Value队形式
        /// </summary>
        public Dictionary<string,string> ParseDBConnStr(string strConn,bool removeSpace,bool toLower)
        {
            if (removeSpace)
            {
                // Strips all whitespace before parsing, inside values too; strConn must be
                // non-null.
                strConn = Regex.Replace(strConn, @"[\s]", "");
            }
            // Name runs to the next ";" or "=", and Value from "=" to the next ";" or "=": "Data
            // Source=srv;UID=sa" yields {"Data Source": "srv", "UID": "sa"}.
            string strPatten = @"(\s|;)*(?<Name>[^;\=]+)\s*(\=\s*(?<Value>[^;\=]+)){0,1}(\s|;)*";
            MatchCollection matches = Regex.Matches(strConn, strPatten);

            Dictionary<string, string> hashInfo = new Dictionary<string, string>();

            foreach (Match match in matches)
            {
                if (match != Match.Empty)
                {
                    string key =  match.Result("${Name}");
                    // A part without "=" gets an empty value, because Result returns "" for a
                    // group that did not take part.
                    string val =  match.Result("${Value}");
                    if (toLower)
                    {
                        // Only this path trims, so otherwise a name written as "uid = sa" keeps
                        // its trailing space.
                        key = key.Trim().ToLower();
                        val = val.Trim().ToLower();
                    }
                    // A later repeat of a name overwrites the earlier value; names that differ
                    // only in case stay separate unless toLower is set.
                    hashInfo[key] = val;
                }
            }

            return hashInfo;
        }
        /// <summary>
        /// 将OLEDB格式链接字符串转为.NET 格式连接字符串
        /// </summary>
        public string GetNetDBConnStr(string strConn)
        {
            // Null or blank input comes back unchanged.
            if (strConn == null || strConn.Trim() == "")
            {
                return strConn;
            }

            string netConnStr = "";

            // Parsed without stripping or lowercasing, so values keep their spaces and case.
            Dictionary<string, string> hashInfo = this.ParseDBConnStr(strConn, false, false);

            foreach (string key in hashInfo.Keys)
            {
                string val = hashInfo[key];
                // Only names lose whitespace and case, so "Data Source", "DATASOURCE" and "data
                // source" all reach the same case.
                string keyStandard = Regex.Replace(key, @"[\s]", "").Trim().ToLower();
                // Each recognized name is rewritten to its .NET name and appended as
                // "Name=value;": "Server=srv" becomes "Data Source=srv;".
                switch (keyStandard)
                {
                    case "attachdbfilename":
                        {
                            netConnStr += string.Format("{0}={1};", "AttachDBFilename", val);
                            break;
                        }
                    case "initialfilename":
                        {
                            netConnStr += string.Format("{0}={1};", "Initial File Name", val);
                            break;
                        }
                    case "extendedproperties":
                        {
                            netConnStr += string.Format("{0}={1};", "extended properties", val);
                            break;
                        }
                    // Both timeout spellings map to Connect Timeout.
                    case "connecttimeout":
                    case "connectiontimeout":
                        {
                            netConnStr += string.Format("{0}={1};", "Connect Timeout", val);
                            break;
                        }
                    case "datasource":
                    case "server":
                        {
                            netConnStr += string.Format("{0}={1};", "Data Source", val);
                            break;
                        }
                    case "address":
                    case "addr":
                    case "networkaddress":
                        {
                            netConnStr += string.Format("{0}={1};", "Network Address", val);
                            break;
                        }
                    case "initialcatalog":
                    case "database":
                        {
                            netConnStr += string.Format("{0}={1};", "Initial Catalog", val);
                            break;
                        }
                    case "userid":
                    case "uid":
                        {
                            netConnStr += string.Format("{0}={1};", "User ID", val);
                            break;
                        }
                    case "password":
                    case "pwd":
                        {
                            netConnStr += string.Format("{0}={1};", "Password", val);
                            break;
                        }
                    // Language and Current Language both map to Current Language.
                    case "language":
                        {
                            netConnStr += string.Format("{0}={1};", "Current Language", val);
                            break;
                        }
                    case "currentlanguage":
                        {
                            netConnStr += string.Format("{0}={1};", "Current Language", val);
                            break;
                        }
                    // continue moves on to the next key, so unrecognized names such as Provider
                    // are left out of the result.
                    default:
                        {
                            //不追加
                            continue;
                        }
                }
            }

            return netConnStr;
        } 
        /// <summary>
        /// 解析远程通讯url地址
        /// </summary>
        public RemotingObjectInfo ParseRemotingObjectUrl(string urlInfos)
        {
            // Stays null for null input or for a URL the pattern rejects.
            RemotingObjectInfo serverInfo = null;

            if (urlInfos == null)
            {
                return serverInfo;
            }

            string strPatten = @"(?<NetProtocal>[^:/]+)\s*:\s*/\s*/\s*(?<ServerName>[^:/]+)\s*(:\s*(?<Port>[\d]+)){0,1}\s*/\s*(?<ObjectUri>.+)";

            Match match = Regex.Match(urlInfos, strPatten);
            // A failed Regex.Match returns Match.Empty, so this test is what turns bad input into
            // null.
            if (match != null && match != Match.Empty)
            {
                string netProtocal = match.Result("${NetProtocal}");
                string strServerName = match.Result("${ServerName}");
                string strPort = match.Result("${Port}");
                string strObject = match.Result("${ObjectUri}");

                // Starts from the default constructor, so a URL without a port leaves Port at -1.
                serverInfo = new RemotingObjectInfo();

                if (netProtocal != null && netProtocal.Trim() != "")
                {
                    serverInfo.NetProtocal = netProtocal.Trim();
                }

                if (strServerName != null && strServerName.Trim() != "")
                {
                    serverInfo.ServerName = strServerName.Trim();
                }

                if (strPort != null && strPort.Trim() != "")
                {
                    // The group holds only digits, but a number above int.MaxValue makes int.Parse
                    // throw OverflowException.
                    serverInfo.Port = int.Parse(strPort.Trim());
                }

                if (strObject != null && strObject.Trim() != "")
                {
                    serverInfo.ObjectUri = strObject.Trim();
                }
            }

            return serverInfo;
        } 
        #endregion
    }
}
