/*
 * Holds a SQL SELECT statement either as one whole script or as separate clause texts, builds the
 * SQL text from them, and writes them to and reads them from XML. A non-blank Script wins over the
 * parts in both ToSqlString and Serialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Runtime.Serialization;
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
	[DataContract]
	public class SQLScript
	{
		private bool _distinct;
		private string _selectPart;
		/// <summary>
		/// Backs FromPart.
		/// </summary>
		private string _formPart;
		private string _wherePart;
		private string _orderByPart;
		private string _groupByPart;
		private string _havingPart;
		private string _script;
		private int _topNum;

		[DataMember]
		public bool Distinct 
		{
			get{return _distinct;}
			set{_distinct = value;}
		}
		[DataMember]
		public string SelectPart 
		{
			get{return _selectPart;}
			set{_selectPart = value;}
		}
		[DataMember]
		public string FromPart 
		{
			get{return _formPart;}
			set{_formPart = value;}
		}
		[DataMember]
		public string WherePart 
		{
			get{return _wherePart;}
			set{_wherePart = value;}
		}
		[DataMember]
		public string OrderByPart 
		{
			get{return _orderByPart;}
			set{_orderByPart = value;}
		}
		[DataMember]
		public string GroupByPart 
		{
			get{return _groupByPart;}
			set{_groupByPart = value;}
		}
		[DataMember]
		public string HavingPart 
		{
			get{return _havingPart;}
			set{_havingPart = value;}
		}
		[DataMember]
		public string Script 
		{
			get{return _script;}
			set{_script = value;}
		}
		[DataMember]
		public int TopNum 
		{
			get{return _topNum;}
			set{_topNum = value;}
		}
		/// <summary>
		/// Empty parts, no DISTINCT, and TopNum -1, which ToSqlString treats as no TOP; Script
		/// stays null.
		/// </summary>
		public SQLScript()
			: this(false,"","","","","","",-1)
		{
		}
		public SQLScript(bool distinct,string selectPart,string fromPart,
			string wherePart,string orderByPart,
			string groupByPart,string havingPart, int topNum) 
		{
			this.SelectPart = selectPart;
			this.FromPart = fromPart;
			this.WherePart = wherePart;
			this.OrderByPart = orderByPart;
			this.GroupByPart = groupByPart;
			this.HavingPart = havingPart;
			this.TopNum = topNum;
            this.Distinct = distinct;
		}
		/// <summary>
		/// The parts start empty; only Script is set.
		/// </summary>
		public SQLScript(string script) : this()
		{
			this.Script = script;
		}

		#region IScript 成员
		public override string ToString()
        {
            return ToSqlString();
        }

		public string ToSqlString()
		{
			if(this.Script != null && this.Script.Trim() != "") return this.Script;
			string selectClause = "";
			// 如果指定了TOP短语
			if (this.TopNum > 0)
			{
                // The first six characters of the trimmed select part are dropped and replaced, so
                // SelectPart must start with its SELECT keyword; a part shorter than six
                // characters makes Remove throw.
                selectClause = string.Format("SELECT TOP {0} {1} \r\n", this.TopNum, this.SelectPart.Trim().Remove(0, 6));
			}
			else
			{
				selectClause = this.SelectPart;
			}
			// DISTINCT is applied to the result of the TOP step, giving the order SQL Server
			// wants: SelectPart "SELECT a, b" with TopNum 10 and Distinct true becomes "SELECT TOP
			// 10  a, b" and then "SELECT DISTINCT  TOP 10  a, b".
			if (this.Distinct)
				selectClause = string.Format("SELECT DISTINCT {0}\r\n",selectClause.Trim().Remove(0,6));
			// The clauses are joined in SQL order with line breaks between them, so each part must
			// carry its own keyword, such as WHERE.
			string sql = "{0} {1} \r\n{2} \r\n{3} \r\n{4} \r\n{5}";
			return string.Format(sql, selectClause, FromPart, WherePart, GroupByPart, HavingPart, OrderByPart);
		}


		public string Serialize()
		{
			StringBuilder sb = new StringBuilder();
			// Distinct is written as True or False, which Convert.ToBoolean reads back in
			// Deserialize.
			sb.AppendFormat("<SQLScript topNum='{0}' distinct='{1}'>", this.TopNum, this.Distinct);
			if(this.Script != null && this.Script.Trim() != "")
			{
				sb.AppendFormat("<Script>{0}</Script></SQLScript>", XmlEncodingUtil.Encode(this.Script));
			}
			else
			{
				sb.AppendFormat("<Select>{0}</Select>",XmlEncodingUtil.Encode(this.SelectPart));
				sb.AppendFormat("<From>{0}</From>",XmlEncodingUtil.Encode(this.FromPart));
				sb.AppendFormat("<Where>{0}</Where>",XmlEncodingUtil.Encode(this.WherePart));
				sb.AppendFormat("<OrderBy>{0}</OrderBy>",XmlEncodingUtil.Encode(this.OrderByPart));
				sb.AppendFormat("<GroupBy>{0}</GroupBy>",XmlEncodingUtil.Encode(this.GroupByPart));
				sb.AppendFormat("<Having>{0}</Having>",XmlEncodingUtil.Encode(this.HavingPart));
				sb.Append("</SQLScript>");
			}
			return sb.ToString();
		}

		public void Deserialize(XElement node)
		{
			// Missing attributes leave the current values; topNum must be an integer or int.Parse
			// throws.
			if(node.Attribute("topNum") != null) 
                this.TopNum = int.Parse(node.Attribute("topNum").Value);
            if (node.Attribute("distinct") != null)
                this.Distinct = Convert.ToBoolean(node.Attribute("distinct").Value);

			// Children are matched by name, so their order does not matter and unknown elements
			// are ignored; a Script child makes ToSqlString and Serialize use the script.
			foreach (XElement child in node.Elements())
			{
			    if (child != null)
			    {
			        if(child.Name == "Select")
				        this.SelectPart = child.Value;
			        if(child.Name == "From")
				        this.FromPart = child.Value;
			        if(child.Name == "Where")
				        this.WherePart = child.Value;
			        if(child.Name == "OrderBy")
				        this.OrderByPart = child.Value;
			        if(child.Name == "GroupBy")
				        this.GroupByPart = child.Value;
			        if(child.Name == "Having")
				        this.HavingPart = child.Value;
			        if(child.Name == "Script")
				        this.Script = child.Value;
			    }
			}
		}

		public void Deserialize(string xml)
		{
			XDocument doc = System.Xml.Linq.XDocument.Parse(xml);
			
			this.Deserialize(doc.Root);
		}

		/// <summary>
		/// All nine values are copied; strings are immutable, so sharing them is enough.
		/// </summary>
		public object Clone()
		{
			SQLScript newScript = new SQLScript();
			newScript.FromPart = this.FromPart;
			newScript.GroupByPart = this.GroupByPart;
			newScript.HavingPart = this.HavingPart;
			newScript.OrderByPart = this.OrderByPart;
			newScript.Script = this.Script;
			newScript.SelectPart = this.SelectPart;
			newScript.TopNum = this.TopNum;
			newScript.Distinct = this.Distinct;
			newScript.WherePart = this.WherePart;
			return newScript;
		}
		#endregion

	}
}
