/*
 * Configures a query whose data comes either from an SQL script split into Select, Where, OrderBy,
 * GroupBy, Having and From parts, or from a stored procedure whose name is held in the inherited
 * Content. The base QuerySetting calls the two overrides here for the Content element.
 * DeserializeContent reads the source type and tool type attributes, then fills either the script
 * parts or Content, and SerializeContent writes them back in the same shape. Every public
 * constructor funnels into the protected one, which records the querist name and defaults the tool
 * type to Manual.
 */
using System;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>动态SQL查询设置类</summary>
    [DataContract]
    [KnownType(typeof(SQLScript))]
    [KnownType(typeof(DataSourceTypeEnum))]
    [KnownType(typeof(SqlStrToolType))]
    public class SQLQuerySetting : QuerySetting
    {
        /// <summary>
        /// Public, static and assignable; each new instance copies its current value into
        /// _queristName.
        /// </summary>
        public static string QUERIST = "SQLQuerist";
        #region 成员变量
        /// <summary>查询数据源类型</summary>
        private DataSourceTypeEnum _dataSourceType;
        /// <summary>动态Sql查询脚本</summary>
        private SQLScript _script;
        /// <summary>动态Sql查询工具的类别</summary>
        private SqlStrToolType _sqlToolType;

        /// <summary>动态Sql查询脚本</summary>
        [DataMember]
        public SQLScript Script
        {
            get { return _script; }
            set { _script = value; }
        }

        /// <summary>存储过程名称</summary>
        [DataMember]
        public string ProcedureName
        {
            // ProcedureName and Content share the same storage, so setting either one changes
            // both.
            get { return Content; }
            set { Content = value; }
        }

        /// <summary>查询数据源类型</summary>
        [DataMember]
        public virtual DataSourceTypeEnum DataSourceType
        {
            get { return this._dataSourceType; }
            set { this._dataSourceType = value; }
        }
        
        /// <summary>动态Sql查询工具的类别</summary>
        [DataMember]
        public SqlStrToolType SqlToolType
        {
            get { return this._sqlToolType; }
            set { this._sqlToolType = value; }
        }
        #endregion

        #region 构造函数
        /// <summary>构造一个存储过程或SQL脚本数据源的查询</summary>
        public SQLQuerySetting() : this("", DataSourceTypeEnum.Script, "", new SQLScript(), "") { }

        /// <summary>构造一个SQL脚本数据源的查询</summary>
        public SQLQuerySetting(string name, SQLScript script, string description) : this(name, DataSourceTypeEnum.Script, "", script, description) { }

        /// <summary>构造一个存储过程数据源的查询</summary>
        public SQLQuerySetting(string name, string procedureName, string description) : this(name, DataSourceTypeEnum.Procedure, procedureName, new SQLScript(), description) { }

        /// <summary>构造实例(查询名称和描述相同)</summary>
        /// <param name="name">查询名称</param>
        /// <param name="dataSourceType">数据源类型</param>
        /// <param name="content">数据源值</param>
        /// <param name="script">查询脚本</param>
        /// <param name="description">查询描述</param>
        protected SQLQuerySetting(string name, DataSourceTypeEnum dataSourceType, string content, SQLScript script, string description)
            : base(name, "", description)
        {
            // The type passed in decides the later serialization branch: Script writes the script
            // parts, and any other value writes Content.
            DataSourceType = dataSourceType;
            _queristName = QUERIST;
            Script = script;
            Content = content;
            SqlToolType = SqlStrToolType.Manual;
        }
        #endregion



        protected override void DeserializeContent(XElement node)
        {
            // Elements with any other name are ignored here.
            if (node.Name == "Content")   //查询内容
            {
                //获取数据源类型
                if (node.Attribute("type") != null)
                    DataSourceType = (DataSourceTypeEnum)Enum.Parse(typeof(DataSourceTypeEnum), node.Attribute("type").Value, true);
                // Both attributes are parsed by enum name with case ignored, so a lower-case name
                // still matches, and an unknown name makes Enum.Parse throw ArgumentException. A
                // missing attribute keeps the current value.
                if (node.Attribute("ToolType") != null)
                    SqlToolType = (SqlStrToolType)Enum.Parse(typeof(SqlStrToolType), node.Attribute("ToolType").Value, true);
                // The branch uses the type just read, or the constructor default when the
                // attribute is absent. That is why the type attribute is read before the body.
                if (DataSourceType == DataSourceTypeEnum.Script)//处理SQL脚本查询
                    DeserializeSQLScript(node);
                else//处理存储过程
                    Content = node.Value;
            }
        }

        /// <summary>
        /// Replaces any existing script, so parts absent from the XML take a fresh SQLScript's
        /// values rather than keeping the old ones.
        /// </summary>
        private void DeserializeSQLScript(XElement node)
        {
            #region 获取查询脚本
            //查询脚本
            Script = new SQLScript();

            //循环获取脚本中的相关节点
            foreach (XElement eScriptPart in node.Elements())
            {
                //判断查询是否为空
                if (eScriptPart != null)
                {
                    // Child elements are matched by exact name. Unknown names are skipped, and a
                    // repeated name keeps its last value.
                    if (eScriptPart.Name == "Select")
                        Script.SelectPart = eScriptPart.Value;
                    else if (eScriptPart.Name == "Where")
                        Script.WherePart = eScriptPart.Value;
                    else if (eScriptPart.Name == "OrderBy")
                        Script.OrderByPart = eScriptPart.Value;
                    else if (eScriptPart.Name == "GroupBy")
                        Script.GroupByPart = eScriptPart.Value;
                    else if (eScriptPart.Name == "Having")
                        Script.HavingPart = eScriptPart.Value;
                    else if (eScriptPart.Name == "From")
                        Script.FromPart = eScriptPart.Value;
                }
            }
            #endregion
        }

        /// <summary>序列化字QuerySetting类的Content节点</summary>
        /// <returns></returns>
        protected override string SerializeContent()
        {
            // For a script source, parts are written in the fixed order Select, Where, OrderBy,
            // GroupBy, Having, From, each XML-encoded, and a null part is left out. For a
            // procedure source the body is Content itself. The two enum attributes are written by
            // name, the form DeserializeContent parses back.
            string script = "";
            //判断数据源类型
            if (DataSourceType == DataSourceTypeEnum.Script)//序列化SQL脚本
            {
                //构造select语句
                if (Script.SelectPart != null && Script.SelectPart.Trim() != null)
                    script += string.Format("<Select>{0}</Select>\r\n", XmlEncodingUtil.Encode(Script.SelectPart));
                //构造Where语句
                if (Script.WherePart != null && Script.WherePart.Trim() != null)
                    script += string.Format("<Where>{0}</Where>\r\n", XmlEncodingUtil.Encode(Script.WherePart));
                //构造OrderBy语句
                if (Script.OrderByPart != null && Script.OrderByPart.Trim() != null)
                    script += string.Format("<OrderBy>{0}</OrderBy>\r\n", XmlEncodingUtil.Encode(Script.OrderByPart));
                //构造GroupBy语句
                if (Script.GroupByPart != null && Script.GroupByPart.Trim() != null)
                    script += string.Format("<GroupBy>{0}</GroupBy>\r\n", XmlEncodingUtil.Encode(Script.GroupByPart));
                //构造Having语句
                if (Script.HavingPart != null && Script.HavingPart.Trim() != null)
                    script += string.Format("<Having>{0}</Having>\r\n", XmlEncodingUtil.Encode(Script.HavingPart));
                //构造From语句
                if (Script.FromPart != null && Script.FromPart.Trim() != null)
                    script += string.Format("<From>{0}</From>\r\n", XmlEncodingUtil.Encode(Script.FromPart));
            }
            else//序列化存储过程
                script = Content;

            //处理最终的Xml字符串
            return string.Format("<Content type=\"{0}\" ToolType=\"{1}\">{2}</Content>\r\n", this.DataSourceType, this.SqlToolType, script);
        }//SerializeContent end
    }
}//namespace end
