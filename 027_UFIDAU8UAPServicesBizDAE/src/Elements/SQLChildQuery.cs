/*
 * Describes a SQL-based child-view query, adding temp-table options and an owner link to the base
 * query settings. SQLScript is the base Content under another name, so both read and write the
 * same text. SerializeContent appends a Runtime element after the base output. DeserializeContent
 * reads that element back and passes every other node to the base. The secondary-development
 * project number falls back to the owner's value when this query has none of its own.
 */
using System;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 子视图的查询。
    /// </summary>
    [DataContract]
    public class SQLChildQuery : SQLQuerySetting, IChildQuerySetting
    {

        public SQLChildQuery()
        {
        }

        public SQLChildQuery(string name, SQLScript script, string description)
            : base(name, script, description)
        {
        }

        public SQLChildQuery(string name, string procedureName, string description)
            : base(name, procedureName, description)
        {
        }

        [DataMember]
        public string SQLScript
        {
            get { return this.Content; }
            set { this.Content = value; }
        }
        private bool _useTempTable;
        [DataMember]
        public bool UseTempTable
        {
            get
            {
                return this._useTempTable;
            }
            set
            {
                this._useTempTable = value;
            }
        }

        private bool _tempTableShared;
        [DataMember]
        public bool TempTableShared
        {
            get
            {
                return this._tempTableShared;
            }
            set
            {
                this._tempTableShared = value;
            }
        }

        /// <summary>
        /// Holds the containing formatter; it is read only as the fallback source for
        /// SecDevProjectNo.
        /// </summary>
        IXmlFormatter _owner;
        IXmlFormatter IXmlFormatter.Owner
        {
            get
            {
                return this._owner;
            }
            set
            {
                this._owner = value;
            }
        }

        /// <summary>
        /// A null node is ignored. A missing attribute leaves its flag unchanged. Convert.ToBoolean
        /// accepts True or False in any case and throws on other text.
        /// </summary>
        protected override void DeserializeContent(XElement node)
        {
            if (node == null)
                return;
            if (node.Name == "Runtime")
            {
                if (node.Attribute("useTempTable") != null)
                    this.UseTempTable = Convert.ToBoolean(node.Attribute("useTempTable").Value);
                if (node.Attribute("tempTableShared") != null)
                    this.TempTableShared = Convert.ToBoolean(node.Attribute("tempTableShared").Value);
                // The element's text is the script SerializeContent wrote.
                this.SQLScript = node.Value;
            }
            else
                base.DeserializeContent(node);
        }
        protected override string SerializeContent()
        {
            // The booleans are written as True or False, which DeserializeContent parses back. The
            // script is XML-encoded so that characters such as < stay element text.
            return base.SerializeContent() + string.Format(" <Runtime useTempTable=\"{0}\" tempTableShared=\"{1}\">{2}</Runtime>",
                this.UseTempTable,this.TempTableShared,XmlEncodingUtil.Encode(this.SQLScript));
        }

        string _secDevProjectNo;
        [DataMember]
        string IXmlFormatter.SecDevProjectNo
        {
            get
            {
                // A null, empty or whitespace-only value counts as unset. If there is also no
                // owner, the result is "".
                if (this._secDevProjectNo == null || this._secDevProjectNo.Trim()=="")
                {
                    if (((IXmlFormatter)this).Owner != null)
                        return ((IXmlFormatter)this).Owner.SecDevProjectNo;
                    else
                        return "";
                }
                else
                    return this._secDevProjectNo;
            }
            set
            {
                this._secDevProjectNo = value;
            }
        }
    }
}
