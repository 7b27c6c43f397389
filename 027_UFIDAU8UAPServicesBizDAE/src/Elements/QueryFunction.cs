/*
 * Holds a query function: its name and descriptions plus three child lists of parameters,
 * data-process settings and query settings, read and written as XML. Deserialize fills the lists
 * first from the node's own child elements and then from secondary-development items found by
 * XPath, each added under its project number. Serialize writes each child through SecDevUtil and
 * drops marked items unless the function includes that info. Clone round-trips through this XML.
 */
using System;
using System.Xml.Linq;
using System.Runtime.Serialization;
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
	[DataContract]
	[KnownType(typeof(QuerySettingCollection))]
	public class QueryFunction : Function
	{
		//查询结果列管理
		private QuerySettingCollection _querySettings ;

		[DataMember]
		public QuerySettingCollection QuerySettings { 
			get
			{
				return  this._querySettings;
			} 
		}

        public QueryFunction()
        {
            // The collection is built with this function as its owner, and both constructors mark
            // the function type as Query.
            _querySettings = new QuerySettingCollection(this);
            _type = FunctionTypeEnum.Query;
        }

        public QueryFunction(string name, string description)
            : base(name, description)
        {
            _querySettings = new QuerySettingCollection(this);
            _type = FunctionTypeEnum.Query;
        }

		#region IXmlFormatter 成员

		public override void Deserialize(string xml)
		{
			XDocument doc = System.Xml.Linq.XDocument.Parse(xml);
			
			this.Deserialize(doc.Root);
		}

		/// <summary>
		/// Attributes that are missing leave the current values as they are.
		/// </summary>
		public override void Deserialize(XElement node)
		{
			if (node.Attribute("name") != null)
                Name = node.Attribute("name").Value;
            if (node.Attribute("description") != null)
                Description = node.Attribute("description").Value;
            if (node.Attribute("descriptionCN") != null)
                DescriptionCN = node.Attribute("descriptionCN").Value;
            if (node.Attribute("descriptionTW") != null)
                DescriptionTW = node.Attribute("descriptionTW").Value;
            if (node.Attribute("descriptionUS") != null)
                DescriptionUS = node.Attribute("descriptionUS").Value;

            // The XPaths are built after Name is read, so they carry the name from this node; for
            // XPath "F" and Name "Q1" the parameter path is "F[@Name='Q1']/Parameters/Parameter".
            string paramXPath = GetParamXPath();
            string processXPath = GetDataProcessXPath();
            string queryXPath = GetQueryXPath();
			// Only the three wrapper elements are read, and within them only Parameter, Process
			// and Query children; any other element is skipped. Items are appended, so calling
			// this on a function that already has children adds to them.
			foreach(XElement target in node.Elements())
			{
                if (target.Name == "Parameters")
                {
                    foreach (XElement child in target.Elements())
                    {
                        if (child != null && child.Name == "Parameter")
                            this.Parameters.Add(this.DeserializeParameter(child, paramXPath));
                    }
                }
                else if (target.Name == "DataProcesses")
                {
                    foreach (XElement child in target.Elements())
                    {
                        if (child != null && child.Name == "Process")
                            this.ProcessSettings.Add(this.DeserializeProcess(child, processXPath));
                    }
                }
                else if (target.Name == "DataQueries")
                {
                    foreach (XElement child in target.Elements())
                    {
                        if (child != null && child.Name == "Query")
                            this.QuerySettings.Add(this.DeserializeQuery(child, queryXPath));
                    }
                }
			}
			
			#region 为二开新增元素
            // Items stored apart from the main XML are matched by the same XPaths and added with
            // their own project numbers, after the items read from the node.
            SecDevItem[] items = SecDevUtil.FindByXPath((this as IXmlFormatter).SecDevItems, paramXPath);
			foreach (SecDevItem item in items)
			{
				XDocument thisDoc = System.Xml.Linq.XDocument.Parse(item.ContentXml);
                this.Parameters.Add(this.DeserializeParameter(thisDoc.Root, paramXPath), item.ProjectNo);
			}

            items = SecDevUtil.FindByXPath((this as IXmlFormatter).SecDevItems, processXPath);
			foreach(SecDevItem item in items)
			{
				XDocument thisDoc = System.Xml.Linq.XDocument.Parse(item.ContentXml);
                this.ProcessSettings.Add(this.DeserializeProcess(thisDoc.Root, processXPath), item.ProjectNo);
			}

            items = SecDevUtil.FindByXPath((this as IXmlFormatter).SecDevItems, queryXPath);
			foreach(SecDevItem item in items)
			{
				XDocument thisDoc = System.Xml.Linq.XDocument.Parse(item.ContentXml);
                this.QuerySettings.Add(this.DeserializeQuery(thisDoc.Root, queryXPath), item.ProjectNo);
			}
			#endregion
		}

		public override string Serialize()
		{
			IXmlFormatter parent = this;

			string paramsXml = "";
            string paramXPath = GetParamXPath();
            string processXPath = GetDataProcessXPath();
            string queryXPath = GetQueryXPath();

			// A list with no items writes no wrapper element at all.
			if (Parameters.Count > 0)
			{
				paramsXml = "<Parameters>";
				foreach(Parameter param in Parameters)
				{
                    IXmlFormatter child = param;
					bool isSecDev = false;
					// SecDevUtil sets isSecDev for the child; a marked child is written only when
					// IncludeSecDevInfo is on, unmarked ones always.
					string xml = SecDevUtil.Serialize(child, parent, paramXPath, ref isSecDev);
					if(isSecDev && parent.IncludeSecDevInfo || !isSecDev)
						paramsXml += xml; 
				}
				paramsXml += "</Parameters>";
			}

			string processXml = "";
			if(this.ProcessSettings.Count > 0)
			{
				processXml = "<DataProcesses>";
				foreach(DataProcessSetting setting in this.ProcessSettings)
				{
					IXmlFormatter child = setting;
					bool isSecDev = false;
					string xml = SecDevUtil.Serialize(child, parent, processXPath, ref isSecDev);
					if(isSecDev && parent.IncludeSecDevInfo || !isSecDev)
						processXml += xml; 
				}
				processXml += "</DataProcesses>";
			}

            string queryXml = "";
            if (this.QuerySettings.Count > 0)
            {
                queryXml = "<DataQueries>";
                foreach (QuerySetting setting in this.QuerySettings)
                {
                    IXmlFormatter child = setting;
                    bool isSecDev = false;
                    string xml = SecDevUtil.Serialize(child, parent, queryXPath, ref isSecDev);
                    if (isSecDev && parent.IncludeSecDevInfo || !isSecDev)
                        queryXml += xml;
                }
                queryXml += "</DataQueries>";
            }

            // The four description texts are XML-encoded, and the three child blocks follow a line
            // break in the order Deserialize accepts them.
            string format = "<Function type=\"Query\" name=\"{0}\" description=\"{1}\" descriptionCN=\"{2}\" descriptionTW=\"{3}\" descriptionUS=\"{4}\">\r\n{5}{6}{7}</Function>";
			return string.Format(format, Name, XmlEncodingUtil.Encode(Description), XmlEncodingUtil.Encode(DescriptionCN), XmlEncodingUtil.Encode(DescriptionTW), XmlEncodingUtil.Encode(DescriptionUS), paramsXml, processXml, queryXml);
		}

		#endregion
		
		private QuerySetting DeserializeQuery(XElement node, string xpath)
		{
			// The querist attribute names a type registered in the configuration; an unregistered
			// name throws NotSupportedException, and a missing attribute fails on Value.
			string queryType = node.Attribute("querist").Value;
			Type type = ConfigurationUtil.Instance.GetQuerySettingType(queryType);
			if( type == null )
				throw new NotSupportedException(queryType);

			// The type needs a public parameterless constructor for Activator.CreateInstance;
			// SecDevUtil then fills the new object from the node.
			QuerySetting ret = (QuerySetting)Activator.CreateInstance(type);
            SecDevUtil.Deserialize(ret, this, xpath, node);
			return ret;
		}

		private Parameter DeserializeParameter(XElement node, string xpath)
		{
			Parameter ret = new Parameter();
            SecDevUtil.Deserialize(ret, this, xpath, node);
			return ret;
		}

		//反序列
		private DataProcessSetting DeserializeProcess(XElement node, string xpath)
		{
			//取出类别名称
			string processType = node.Attribute("processor").Value;
			DataProcessSetting ret = null;
			// Same lookup as DeserializeQuery, by the processor attribute and the process-setting
			// types.
			Type type = ConfigurationUtil.Instance.GetProcessSettingType(processType);
			if( type == null )
				throw new NotSupportedException(processType);
			
			ret = (DataProcessSetting)Activator.CreateInstance(type);
            SecDevUtil.Deserialize(ret, this, xpath, node);
			return ret;
		}



		/// <summary>
		/// 获取数据处理的XPath
		/// </summary>
		/// <returns></returns>
		private string GetDataProcessXPath()
        {
            // Each path hangs under this function's XPath, filtered by Name.
            return string.Format("{0}[@Name='{1}']/DataProcesses/DataProcesse", (this as IXmlFormatter).XPath, Name);
		}
        private string GetParamXPath()
        {
            return string.Format("{0}[@Name='{1}']/Parameters/Parameter", (this as IXmlFormatter).XPath, Name);
        }
        private string GetQueryXPath()
        {
            return string.Format("{0}[@Name='{1}']/QuerySetting", (this as IXmlFormatter).XPath, Name);
        }
		//返回深层副本
		public virtual QueryFunction Clone()
		{
			// The copy is made by writing this function to XML and reading it back, so it holds
			// only what Serialize writes; the business object is not in the XML and is copied as a
			// reference.
			QueryFunction newObj = new QueryFunction();
			newObj.Deserialize(Serialize());
			newObj._businessObject = this.BusinessObject;
			return newObj;			
		}
	}
}
