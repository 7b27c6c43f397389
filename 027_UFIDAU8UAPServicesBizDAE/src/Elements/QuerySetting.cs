/*
 * Describes one query and converts it to and from a Query XML element: its name, querist name,
 * localized descriptions, Distinct flag, result table, parameters, filter conditions and free-form
 * content. The result table, parameter and filter collections are created with this query as
 * owner. The owning QueryFunction is set only through the protected internal field, which also
 * serves as the IXmlFormatter owner. XPaths for parameters, filters and the table are built from
 * the query's XPath and Name and are used to match secondary-development items. Subclasses change
 * content handling by overriding DeserializeContent and SerializeContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Runtime.Serialization;
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    [KnownType(typeof(ERQueryResultTable))]
    [KnownType(typeof(List<SecDevItem>))]
    [KnownType(typeof(QueryResultTable))]
    [KnownType(typeof(FilterConditionCollection))]
    [KnownType(typeof(ParameterCollection))]
    [KnownType(typeof(QueryFunction))]
    public class QuerySetting : IQuerySetting, IXmlFormatter
    {
        #region 成员

        private string _name;
        /// <summary>
        /// Empty in the base constructor; set by a subclass or by the querist attribute during
        /// Deserialize, and exposed through the read-only QueristName.
        /// </summary>
        protected internal string _queristName;
        private string _description;
        private string _descriptionCN;
        private string _descriptionTW;
        private string _descriptionUS;
        /// <summary>
        /// In the base implementation, collects the XML text of child elements that Deserialize
        /// does not recognize.
        /// </summary>
        protected string _content;
        private ParameterCollection _parameters;
        protected internal QueryResultTable _resultTable;
        /// <summary>
        /// Null until set by code with internal access; IXmlFormatter.Owner returns it.
        /// </summary>
        protected internal QueryFunction _function;
        private bool _distinct;

        string _xpath;
        List<SecDevItem> _secDevItems;
        string _secDevProjectNo;
        bool _includeSecDevInfo;

        #endregion

        #region 属性

        [DataMember]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        [DataMember]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        [DataMember]
        public string DescriptionCN
        {
            get
            {
                // Falls back to Description when no Chinese text is set: with _descriptionCN null
                // and _description "Sales" the getter returns "Sales".
                if (_descriptionCN == null || _descriptionCN == "")
                {
                    if (_description != "")
                    {
                        return _description;
                    }                        
                }
                return _descriptionCN;
            }
            set { _descriptionCN = value; }
        }
        [DataMember]
        public string DescriptionTW
        {
            get { return _descriptionTW; }
            set { _descriptionTW = value; }
        }
        [DataMember]
        public string DescriptionUS
        {
            get { return _descriptionUS; }
            set { _descriptionUS = value; }
        }
        [DataMember]
        public QueryResultTable QueryResultTable
        {
            get{return _resultTable;}
        }
        [DataMember]
        public virtual FilterConditionCollection FilterConditions
        {
            get { return _filterConditions; }
        }

        [DataMember]
        public virtual string QueristName
        {
            get
            {
                return _queristName;
            }
        }

        [DataMember]
        public virtual string Content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
            }
        }
        [DataMember]
        public bool Distinct
        {
            get
            {
                return _distinct;
            }
            set
            {
                _distinct = value;
            }
        }

        [DataMember]
        public QueryFunction Function
        {
            get { return _function; }
        }
        [DataMember]
        public ParameterCollection Parameters
        {
            get { return _parameters; }
        }



        #endregion

        #region IXmlFormatter
        IXmlFormatter IXmlFormatter.Owner
        {
            get { return this._function; }
            // The owner is always the containing function and cannot be assigned through the
            // interface; setting it throws NotSupportedException.
            set { throw new System.NotSupportedException("Error QuerySetting Owner.Set Invoke!"); }
        }
        [DataMember]
        string IXmlFormatter.XPath
        {
            get { return _xpath; }
            set { _xpath = value; }
        }
        [DataMember]
        List<SecDevItem> IXmlFormatter.SecDevItems
        {
            get
            {
                return _secDevItems;
            }
            set
            {
                _secDevItems = value;
            }
        }
        [DataMember]
        string IXmlFormatter.SecDevProjectNo
        {
            get
            {
                // A null or whitespace project number falls back to the function's project number,
                // then to an empty string. For example, "" inside a function reporting "P01"
                // yields "P01".
                if (_secDevProjectNo == null || _secDevProjectNo.Trim() == "")
                {
                    if (((IXmlFormatter)this).Owner != null)
                    {
                        return ((IXmlFormatter)this).Owner.SecDevProjectNo;
                    }
                    return "";
                }
                else
                {
                    return _secDevProjectNo;
                }
            }
            set
            {
                _secDevProjectNo = value;
            }
        }
        [DataMember]
        bool IXmlFormatter.IncludeSecDevInfo
        {
            get
            {
                return _includeSecDevInfo;
            }
            set
            {
                _includeSecDevInfo = value;
            }
        }

        #endregion

        #region 构造

        public QuerySetting()
            : this("","","")
        {
           
        }

        /// <summary>
        /// Creates the result table, parameters and filter conditions last, each with this query as
        /// owner. Content starts as the passed value, and DeserializeContent later appends to it.
        /// </summary>
        public QuerySetting(string name, string content, string description)
        {
            _includeSecDevInfo = true;
            _secDevItems = new List<SecDevItem>();
            _secDevProjectNo = "";
            _xpath = "";
            this.Name = name;
            this.Description = description;
            this.Content = content;
            this._function = null;
            this._queristName = "";
            this.Distinct = false;
            this._resultTable = new QueryResultTable(this);
            this._parameters = new ParameterCollection(this);
            this._filterConditions = new FilterConditionCollection(this);
        }

        #endregion

        #region 序列化和反序列化

        /// <summary>
        /// Malformed XML throws from XDocument.Parse before this object changes.
        /// </summary>
        public virtual void Deserialize(string xml) 
        {
            XDocument doc = XDocument.Parse(xml);
          
            this.Deserialize(doc.Root);
        }
        public virtual void Deserialize(XElement node)
        {
            // The item list is used as already set on this object; Deserialize reads it for
            // parameter and filter items but never fills it.
            IXmlFormatter owner = this;


            if (node.Attribute("name") != null)
            {
                this.Name = node.Attribute("name").Value;
            }
            // The paths embed Name, so they are built after the name attribute is read.
            string tableXPath = GetTableXPath();
            string paramXPath = this.GetParamXPath();
            string filterXPath = this.GetFilterXPath();
            if (node.Attribute("querist") != null)
            {
                this._queristName = node.Attribute("querist").Value;
            }
            if (node.Attribute("description") != null)
            {
                this.Description = node.Attribute("description").Value;
            }
            if (node.Attribute("descriptionCN") != null)
            {
                this.DescriptionCN = node.Attribute("descriptionCN").Value;
            }
            if (node.Attribute("descriptionTW") != null)
            {
                this.DescriptionTW = node.Attribute("descriptionTW").Value;
            }
            if (node.Attribute("descriptionUS") != null)
            {
                this.DescriptionUS = node.Attribute("descriptionUS").Value;
            }
            // Children are dispatched by element name; anything not listed, including a Distinct
            // element without a value attribute, goes to DeserializeContent.
            foreach (XElement child in node.Elements())
            {
                if (child != null)
                {
                    if (child.Name == "ResultTable")
                    {
                        this.QueryResultTable.Deserialize(child);
                    }
                    else if (child.Name == "FilterConditions")
                    {
                        this.DeserializeFilterConditions(child, filterXPath);
                    }
                    else if (child.Name =="Parameters")
                    {
                        this.DeserializeParameters(child, paramXPath);
                    }
                    else if (child.Name == "Distinct" && child.Attribute("value") != null)
                    {
                        // An unparsable value is ignored and Distinct keeps its previous value;
                        // "True", "false" and other casings parse.
                        try
                        {
                            this.Distinct = bool.Parse(child.Attribute("value").Value);
                        }
                        catch
                        {
                        }

                    }
                    else
                    {
                        this.DeserializeContent(child);
                    }
                }
            }


            // Parameters and filter conditions coming from other projects are read from stored
            // secondary-development items and added with that project's number, after the inline ones.
            SecDevItem[] items = SecDevUtil.FindByXPath(owner.SecDevItems, paramXPath);
            foreach (SecDevItem item in items)
            {
                Parameter parameter = new Parameter();
                IXmlFormatter child = parameter;
                SecDevUtil.Deserialize(child, owner, paramXPath, item.ContentXml);
                this.Parameters.Add(parameter, item.ProjectNo);
            }
            items = SecDevUtil.FindByXPath(owner.SecDevItems, filterXPath);
            foreach (SecDevItem item in items)
            {
                FilterCondition filterCondition = new FilterCondition();
                IXmlFormatter child = filterCondition;
                SecDevUtil.Deserialize(child, owner, filterXPath, item.ContentXml);
                this.FilterConditions.Add(filterCondition, item.ProjectNo);
            }
           
        }

        /// <summary>
        /// Writes the Query element with its children in a fixed order: Distinct, Parameters, the
        /// result table, FilterConditions, then the SerializeContent output.
        /// </summary>
        public virtual string Serialize()
        {
            string result = "";
            IXmlFormatter owner = this;

            string tableXPath = GetTableXPath();
            string paramXPath = this.GetParamXPath();
            string filterXPath = this.GetFilterXPath();

            if (this.QueryResultTable != null)
            {
                result += this.QueryResultTable.Serialize();
            }

            string param = "";
            // The Parameters wrapper is written only when the collection has items. It is still
            // written, empty, when the skip rule drops every item.
            if (this.Parameters.Count > 0)
            {
                foreach (Parameter parameter in Parameters)
                {
                    IXmlFormatter child = parameter;
                    bool skip = false;
                    string xml = SecDevUtil.Serialize(child, owner, paramXPath, ref skip);
                    // Kept when not skipped, or when skipped but IncludeSecDevInfo is true; only
                    // skip=true with IncludeSecDevInfo=false leaves a parameter out.
                    if ((skip && owner.IncludeSecDevInfo) || !skip)
                    {
                        param += xml;
                    }
                }

                param = string.Format("<Parameters>{0}</Parameters>", param);
            }

            string filter = "";
            if (this.FilterConditions.Count > 0)
            {
                foreach (FilterCondition filterCondition in this.FilterConditions)
                {
                    IXmlFormatter child = filterCondition;
                    bool skip = false;
                    string xml = SecDevUtil.Serialize(child, owner, filterXPath, ref skip);
                    if ((skip && owner.IncludeSecDevInfo) || !skip)
                    {
                        filter += xml;
                    }
                }

                filter = string.Format("<FilterConditions>{0}</FilterConditions>", filter);
            }
            

            // Distinct is written through bool.ToString as "True" or "False", which bool.Parse in
            // Deserialize reads back.
            return string.Format("<Query name=\"{0}\" querist=\"{1}\" description=\"{2}\" descriptionCN=\"{3}\" descriptionTW=\"{4}\" descriptionUS=\"{5}\">\r\n{6}{7}{8}{9}{10}</Query>",
                this.Name,
                this.QueristName,
                XmlEncodingUtil.Encode(this.Description),
                XmlEncodingUtil.Encode(this.DescriptionCN),
                XmlEncodingUtil.Encode(this.DescriptionTW),
                XmlEncodingUtil.Encode(this.DescriptionUS),
                 string.Format("<Distinct value=\"{0}\"/>",this.Distinct),
                param,
                result,
                filter,
                this.SerializeContent());
        }

        /// <summary>
        /// Only Parameter children are read, in document order, each with this query as owner and
        /// the parameter path; other elements are ignored and parameters already present are kept.
        /// </summary>
        protected virtual void DeserializeParameters(XElement node, string xpath)
        {
            Parameter parameter;

            foreach (XElement child in node.Elements())
            {
                if (child != null && child.Name == "Parameter")
                {
                    parameter = new Parameter();
                    SecDevUtil.Deserialize(parameter, this, xpath, child);
                    this.Parameters.Add(parameter);
                }
            }
        }

        /// <summary>
        /// Same as DeserializeParameters, for FilterCondition children with the filter path.
        /// </summary>
        protected virtual void DeserializeFilterConditions(XElement node, string xpath)
        {
            FilterCondition filterCondition;

            foreach (XElement child in node.Elements())
            {
                if (child != null && child.Name == "FilterCondition")
                {
                    filterCondition = new FilterCondition();
                    SecDevUtil.Deserialize(filterCondition, this, xpath, child);
                    this.FilterConditions.Add(filterCondition);
                }
            }
        }

        /// <summary>
        /// Appends the element's full XML text, so several unknown children, or repeated
        /// deserialization, are concatenated onto Content.
        /// </summary>
        protected virtual void DeserializeContent(XElement node)
        {
            Content += node.ToString();
        }

        protected virtual string SerializeContent()
        {
            // The returned text goes verbatim as the last part of the Query element.
            return Content;
        }

        protected string GetFilterXPath()
        {
            // With XPath "//Function/Query" and Name "Q1" the result is
            // "//Function/Query[@Name='Q1']/FilterConditions/FilterCondition"; with the default
            // empty XPath it starts at "[@Name='Q1']".
            return string.Format(
                       "{0}[@Name='{1}']/FilterConditions/FilterCondition", 
                        ((IXmlFormatter)this).XPath,
                        this.Name);
        }
        /// <summary>
        /// Created in the constructor and exposed through the virtual FilterConditions property.
        /// </summary>
        protected FilterConditionCollection _filterConditions;
        protected string GetParamXPath()
        {
            return string.Format(
                       "{0}[@Name='{1}']/Parameters/Parameter",
                        ((IXmlFormatter)this).XPath,
                        this.Name);
        }

        internal string GetTableXPath()
        {
            // Same pattern as the filter path, ending in /ResultTable.
            return string.Format(
                       "{0}[@Name='{1}']/ResultTable",
                       ((IXmlFormatter)this).XPath,
                       this.Name);
        }
        #endregion
    }
}
