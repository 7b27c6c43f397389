/*
 * Describes one function parameter (name, data type, default value and per-language descriptions)
 * and converts it to and from a Parameter XML element. The element's attributes carry the text
 * fields, and an optional DefaultValue child carries the default. Deserialize applies attributes
 * only when present and converts the default text to the parsed data type through DataTypeUtil;
 * Serialize writes the reverse. ParameterCollection links each inserted parameter to the
 * collection's IXmlFormatter owner and may stamp a project number; otherwise the parameter's
 * getter takes the number from that owner.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
     /// <summary>
     /// The KnownType entries cover the data-type enum and the SecDevItem list of the explicit
     /// IXmlFormatter members.
     /// </summary>
     [DataContract()]
     [KnownType(typeof(DataTypeEnum))]
     [KnownType(typeof(List<SecDevItem>))]
     public class Parameter : IXmlFormatter
     {
          private string _name;
          /// <summary>
          /// Holds the default value: a string from the constructor, or whatever
          /// DataTypeUtil.ConvertTo produced during Deserialize. Serialize writes it unencoded
          /// unless the data type is String.
          /// </summary>
          private object _defaultValue;
          private string _description;

          private string _descriptionCN;
          private string _descriptionTW;
          private string _descriptionUS;


          private DataTypeEnum _dataType;

          #region IXmlFormatter 成员

          private string _xpath;
          private List<SecDevItem> _secDevItems;
          private string _secDevProjectNo;

          private bool _includeSecDevInfo;

          /// <summary>
          /// Assigned by the ParameterCollection insert methods; it supplies the project number
          /// when this parameter's own is blank.
          /// </summary>
          private IXmlFormatter _owner;

          #endregion IXmlFormatter 成员

          #region Property......

          [DataMember()]
          public string Name
          {
               set
               {
                    _name = value;
               }
               get
               {
                    return _name;
               }
          }

          [DataMember()]
          public object DefaultValue
          {
               set
               {
                    _defaultValue = value;
               }
               get
               {
                    return _defaultValue;
               }
          }

          [DataMember()]
          public string Description
          {
               set
               {
                    _description = value;
               }
               get
               {
                    return _description;
               }
          }

          [DataMember()]
          public string DescriptionCN
          {
               set
               {
                    _descriptionCN = value;
               }
               get
               {
                    // A null or empty CN text yields Description unless Description is exactly "";
                    // e.g. Description "Order id" with no CN gives "Order id".
                    if ((_descriptionCN == null || _descriptionCN == ""))
                    {
                         if (_description != "")
                              return _description;
                    }
                    return _descriptionCN;
               }
          }

          [DataMember()]
          public string DescriptionTW
          {
               set
               {
                    _descriptionTW = value;
               }
               get
               {
                    return _descriptionTW;
               }
          }

          [DataMember()]
          public string DescriptionUS
          {
               set
               {
                    _descriptionUS = value;
               }
               get
               {
                    return _descriptionUS;
               }
          }


          [DataMember()]
          public DataTypeEnum DataType
          {
               set
               {
                    _dataType = value;
               }
               get
               {
                    return _dataType;
               }
          }

          IXmlFormatter IXmlFormatter.Owner
          {
               get
               {
                    return _owner;
               }
               set
               {
                    _owner = value;
               }
          }

          [DataMember()]
          string IXmlFormatter.XPath
          {
               get
               {
                    return _xpath;
               }
               set
               {
                    _xpath = value;
               }
          }

          [DataMember()]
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

          [DataMember()]
          string IXmlFormatter.SecDevProjectNo
          {
               get
               {
                    // A blank own number defers to the owner, which is the Function when the
                    // collection belongs to one; with no owner the result is "".
                    if (_secDevProjectNo == null || _secDevProjectNo.Trim() == "")
                    {
                         if (((IXmlFormatter)this).Owner != null)
                         {
                              return ((IXmlFormatter)this).Owner.SecDevProjectNo;
                         }
                         return "";
                    }
                    return _secDevProjectNo;
               }
               set
               {
                    _secDevProjectNo = value;
               }
          }

          [DataMember()]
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

          #region Constructor......
          /// <summary>
          /// Default parameter: an empty name, the Object type, an empty-string default and an
          /// empty description.
          /// </summary>
          public Parameter()
               : this("", DataTypeEnum.Object, "", "")
          { }

          /// <summary>
          /// Parameter的构造函数
          /// </summary>
          /// <param name="name">参数的名字</param>
          /// <param name="dataType">参数的类型</param>
          /// <param name="defaultValue">参数的默认值</param>
          /// <param name="description">该参数的注释,可以是一句话</param>
          public Parameter(string name, DataTypeEnum dataType, string defaultValue, string description)
          {
               // The default value is stored as the string passed in, even when dataType is not
               // String; conversion to the type happens only in Deserialize.
               _includeSecDevInfo = true;
               _secDevItems = new List<SecDevItem>();
               _secDevProjectNo = "";
               _xpath = "";
               DefaultValue = defaultValue;
               Name = name;
               Description = description;
               DataType = dataType;
          }
          #endregion Constructor......
          #region Methods......
          /// <summary>
          /// 反序列化函数;
          /// </summary>
          /// <param name="xml">参数的Xml片段</param>
          public void Deserialize(string xml)
          {
               // Requires well-formed XML with a single root element; parse errors propagate.
               XDocument doc = XDocument.Parse(xml);

               this.Deserialize(doc.Root);
          }

          /// <summary>
          /// 反序列化函数;
          /// </summary>
          /// <param name="node">参数的Xml节点</param>
          public void Deserialize(XElement node)
          {
               // Attributes are applied only when present; the element's own name is not checked.
               if (node.Attribute("name") != null)
                    Name = node.Attribute("name").Value;

               // dataType is parsed before the default value below, so the conversion uses the
               // type from this same element; reordering would convert with the previous type.
               if (node.Attribute("dataType") != null)
                    DataType = DataTypeUtil.Parse(node.Attribute("dataType").Value);

               if (node.Attribute("description") != null)
                    Description = node.Attribute("description").Value;

               if (node.Attribute("descriptionCN") != null)
                    DescriptionCN = node.Attribute("descriptionCN").Value;

               if (node.Attribute("descriptionTW") != null)
                    DescriptionTW = node.Attribute("descriptionTW").Value;

               if (node.Attribute("descriptionUS") != null)
                    DescriptionUS = node.Attribute("descriptionUS").Value;

               // The default comes from a DefaultValue child element, not an attribute; if that
               // element is absent, the current DefaultValue stays.
               if (node.HasElements && node.Element("DefaultValue") != null)
               {
                    string strValue = node.Element("DefaultValue").Value;
                    // A blank default leaves DefaultValue unchanged and ends the method, so any
                    // step added after this block would be skipped for blank defaults.
                    if (strValue.Trim() == "")
                         return;
                    try
                    {
                         // Converts the untrimmed text. Any failure is replaced by a plain
                         // Exception that names the parameter and the raw value, and the original
                         // exception is not kept.
                         DefaultValue = DataTypeUtil.ConvertTo(node.Element("DefaultValue").Value, DataType);
                    }
                    catch
                    {
                         throw new Exception(string.Format("Parameter:'{0}' default value:'{1}' is invalid!", Name, strValue));
                    }

               }
          }


          /// <summary>
          /// 参数片段的序列化;
          /// </summary>
          /// <returns>序列化后的Xml格式字符串</returns>
          public string Serialize()
          {
               string strParameter, strNotString, strString;
               // Name and DataType go in as they are, with the enum written by its name through
               // string.Format, while the four descriptions are encoded. The element is left open
               // so that a default can be appended.
               strParameter = "<Parameter name=\"{0}\" dataType=\"{1}\" description=\"{2}\" descriptionCN=\"{3}\" descriptionTW=\"{4}\" descriptionUS=\"{5}\"";

               strParameter = string.Format(strParameter, Name, DataType, XmlEncodingUtil.Encode(Description), XmlEncodingUtil.Encode(DescriptionCN), XmlEncodingUtil.Encode(DescriptionTW), XmlEncodingUtil.Encode(DescriptionUS));

               // A null default gives a self-closing element; any other value becomes a
               // DefaultValue child wrapped in a closing Parameter tag and CRLF.
               if (DefaultValue != null)
               {
                    // For String, the default is cast to string and encoded, so a non-string value
                    // with this type throws InvalidCastException. Other types use the value's
                    // ToString output without encoding.
                    if (DataType == DataTypeEnum.String)
                    {
                         strString = string.Format("<DefaultValue>{0}</DefaultValue>", XmlEncodingUtil.Encode((string)DefaultValue));

                         strParameter += string.Format(">{0}</Parameter>\r\n", strString);
                    }
                    else
                    {
                         strNotString = string.Format("<DefaultValue>{0}</DefaultValue>", DefaultValue);
                         strParameter += string.Format(">{0}</Parameter>\r\n", strNotString);
                    }
               }
               else
               {
                    strParameter += "/>\r\n";
               }

               return strParameter;
          }

          #endregion

     }//end parameter class

     /// <summary>
     /// Same pattern as FilterConditionCollection: the object-typed overrides cast and forward with
     /// an empty project number to the typed members, which assign the owner before storing.
     /// </summary>
     [KnownType(typeof(Parameter))]
     public class ParameterCollection : VBArrayList
     {
          private IXmlFormatter _owner;
          public ParameterCollection(IXmlFormatter owner)
          { _owner = owner; }

          #region Override

          public override void Add(object param)
          {
               Add((Parameter)param, "");
          }

          public override void AddRange(object[] _params)
          {
               // Each element is cast to Parameter; an element of the wrong type throws
               // InvalidCastException.
               AddRange(Array.ConvertAll(_params, p => (Parameter)p), "");
          }

          public override void Insert(int index, object param)
          {
               Insert(index, (Parameter)param, "");
          }

          public override void InertRange(int index, object[] _params)
          {
               InsertRange(index, Array.ConvertAll(_params, p => (Parameter)p), "");
          }

          #endregion Override

          #region Method

          /// <summary>
          /// Appending is inserting at Count, so every add path shares Insert's owner handling.
          /// </summary>
          public void Add(Parameter param, string curProjectNo)
          {
               Insert(this.Count, param, curProjectNo);
          }

          public void AddRange(Parameter[] _params, string curProjectNo)
          {
               InsertRange(this.Count, _params, curProjectNo);
          }

          public void Insert(int index, Parameter param, string curProjectNo)
          {
               // A null parameter is still inserted, without owner setup. The project number is
               // stamped only when curProjectNo is non-null and BeSameProjectNo reports a
               // difference from the owner; a stamped "" makes the getter fall back to the owner.
               if (param != null)
               {
                    ((IXmlFormatter)param).Owner = _owner;
                    if (curProjectNo != null && !SecDevUtil.BeSameProjectNo(_owner, curProjectNo))
                    {
                         ((IXmlFormatter)param).SecDevProjectNo = curProjectNo;
                    }
               }
               base.Insert(index, param);
          }

          public void InsertRange(int index, Parameter[] _params, string curProjectNo)
          {
               // Prepares every non-null element first, then inserts the whole array at index with
               // one base call.
               foreach (Parameter setting in _params)
               {
                    if (setting != null)
                    {
                         ((IXmlFormatter)setting).Owner = _owner;
                         if (curProjectNo != null && !SecDevUtil.BeSameProjectNo(_owner, curProjectNo))
                         {
                              ((IXmlFormatter)setting).SecDevProjectNo = curProjectNo;
                         }
                    }
               }
               base.InsertRange(index, _params);
          }

          #endregion Method


     }// end paramcollection class
}
