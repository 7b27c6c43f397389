/*
 * Holds a named filter-condition fragment (a name, its content and descriptions in three
 * languages) and converts it to and from one XML element with one attribute per property.
 * Deserialize copies only the attributes that are present onto the existing values. Serialize
 * writes all six, each passed through XmlEncodingUtil.Encode. FilterConditionCollection keeps the
 * conditions of one IXmlFormatter owner: each insert path links a condition to that owner and may
 * stamp it with a secondary-development project number. A condition's SecDevProjectNo getter falls
 * back to the owner's number when its own is blank.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using System.Collections.Generic;


namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
     /// <summary>
     /// Exposed to data-contract serialization; the KnownType entry lets the SecDevItem list
     /// carried by the explicit IXmlFormatter members be resolved.
     /// </summary>
     [DataContract()]
     [KnownType(typeof(List<SecDevItem>))]

     public class FilterCondition : IXmlFormatter
     {
          private string _name;
          private string _content;
          private string _description;

          /// <summary>
          /// Per-language descriptions; only the CN one falls back to Description in its getter,
          /// while the TW and US ones return exactly what was set.
          /// </summary>
          private string _descriptionCN;
          private string _descriptionTW;
          private string _descriptionUS;


          #region IXmlFormatter 成员

          /// <summary>
          /// State behind the explicit IXmlFormatter members. The constructor initialises all of
          /// them except _owner, which stays null until a FilterConditionCollection insert assigns
          /// it; the owner then supplies the project number whenever this condition's own number is
          /// blank.
          /// </summary>
          private string _xpath;
          private List<SecDevItem> _secDevItems;
          private string _secDevProjectNo;

          private bool _includeSecDevInfo;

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
          public string Content
          {
               set
               {
                    _content = value;
               }
               get
               {
                    return _content;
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
                    // Falls back to Description when the CN text is null or empty, unless
                    // Description is exactly "". E.g. CN "" with Description "Filter" yields
                    // "Filter", and a null Description comes back as null. Serialize reads this
                    // getter, so the fallback text is written out as descriptionCN.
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
                    // A null or whitespace-only own number defers to the owner's SecDevProjectNo,
                    // and with no owner the result is "". E.g. an own number of " " with an owner
                    // returning "P01" gives "P01".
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
          /// Starts Name, Content and Description as empty strings; the three per-language
          /// descriptions stay null.
          /// </summary>
          public FilterCondition()
               : this("", "", "")
          { }

          /// <summary>
          /// FilterCondition的构造函数
          /// </summary>
          /// <param name="name">条件片段的名字</param>
          /// <param name="content">该条件片段的内容</param>
          /// <param name="description">该条件片段的注释,可以是一句话</param>
          public FilterCondition(string name, string content, string description)
          {
               // Every instance starts with secondary-development info included, an empty item
               // list and a blank project number and XPath, so the project-number getter defers to
               // the owner until a number is set.
               _includeSecDevInfo = true;
               _secDevItems = new List<SecDevItem>();
               _secDevProjectNo = "";
               _xpath = "";
               Content = content;
               Name = name;
               Description = description;
          }
          #endregion Constructor......
          #region Methods......

          /// <summary>
          /// 反序列化函数;
          /// </summary>
          /// <param name="xml">FilterCondition的Xml片段</param>
          public void Deserialize(string xml)
          {
               // Parses the whole string as a document and reads its root element, so the fragment
               // must be well-formed XML with a single root; a parse failure propagates from
               // XDocument.Parse.
               XDocument doc = XDocument.Parse(xml);

               this.Deserialize(doc.Root);
          }

          /// <summary>
          /// 反序列化函数;
          /// </summary>
          /// <param name="node">FilterCondition的Xml节点</param>
          public void Deserialize(XElement node)
          {
               // Each attribute is applied only when present, so missing attributes keep their
               // current values, which on a fresh instance are the constructor defaults. The
               // element's own name is not checked.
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

               if (node.Attribute("content") != null)
                    Content = node.Attribute("content").Value;

          }


          /// <summary>
          /// FilterCondition 的序列化;
          /// </summary>
          /// <returns>序列化后的Xml格式字符串</returns>
          public string Serialize()
          {
               // Always produces a self-closing element followed by CRLF. Each value goes through
               // XmlEncodingUtil.Encode before it is placed in its double-quoted attribute, and
               // the attribute names match the ones Deserialize reads.
               string strFilter = "<FilterCondition name=\"{0}\" content=\"{1}\" description=\"{2}\" descriptionCN=\"{3}\" descriptionTW=\"{4}\" descriptionUS=\"{5}\"/>\r\n";
               string strFunction;
               strFunction = string.Format(strFilter, XmlEncodingUtil.Encode(Name), XmlEncodingUtil.Encode(Content), XmlEncodingUtil.Encode(Description), XmlEncodingUtil.Encode(DescriptionCN), XmlEncodingUtil.Encode(DescriptionTW), XmlEncodingUtil.Encode(DescriptionUS));
               return strFunction;
          }

          #endregion

     }//end filtercondition class

     /// <summary>
     /// Collection of FilterCondition objects bound to one IXmlFormatter owner. The object-typed
     /// overrides forward to the typed members, which assign the owner and project number before
     /// storing.
     /// </summary>
     [KnownType(typeof(FilterCondition))]

     public class FilterConditionCollection : VBArrayList
     {
          private IXmlFormatter _owner;
          public FilterConditionCollection(IXmlFormatter owner)
          { _owner = owner; }

          #region Override

          /// <summary>
          /// Casts the argument and forwards it with an empty project number; an argument of
          /// another type fails the cast with InvalidCastException.
          /// </summary>
          public override void Add(object filtercondition)
          {
               Add((FilterCondition)filtercondition, "");
          }

          public override void AddRange(object[] _conditions)
          {
               // A null array is passed on as null; otherwise each element is cast to
               // FilterCondition before the typed AddRange runs.
               AddRange(_conditions == null ? null : Array.ConvertAll<object, FilterCondition>(_conditions, c => (FilterCondition)c), "");
          }

          public override void Insert(int index, object condition)
          {
               Insert(index, (FilterCondition)condition, "");
          }

          public override void InertRange(int index, object[] _conditions)
          {
               InsertRange(index, _conditions == null ? null : Array.ConvertAll<object, FilterCondition>(_conditions, c => (FilterCondition)c), "");
          }

          #endregion Override

          #region Method


          /// <summary>
          /// 添加一个filtercondition对象;
          /// </summary>
          /// <param name="condition">添加的filtercondition</param>
          /// <param name="curProjectNo">当前的项目号</param>
          public void Add(FilterCondition condition, string curProjectNo)
          {
               // Appending is inserting at Count, so Add and AddRange share the owner logic in
               // Insert and InsertRange.
               Insert(this.Count, condition, curProjectNo);
          }

          public void AddRange(FilterCondition[] _conditions, string curProjectNo)
          {
               InsertRange(this.Count, _conditions, curProjectNo);
          }

          public void Insert(int index, FilterCondition condition, string curProjectNo)
          {
               // A null condition is still inserted, but owner assignment is skipped. When
               // curProjectNo is non-null and BeSameProjectNo reports that it differs from the
               // owner's, the number is stored on the condition. Passing "" in that case clears
               // the condition's own number, so its getter falls back to the owner.
               if (condition != null)
               {
                    ((IXmlFormatter)condition).Owner = _owner;
                    if (curProjectNo != null && !SecDevUtil.BeSameProjectNo(_owner, curProjectNo))
                    {
                         ((IXmlFormatter)condition).SecDevProjectNo = curProjectNo;
                    }
               }
               base.Insert(index, condition);
          }

          public void InsertRange(int index, FilterCondition[] _conditions, string curProjectNo)
          {
               // Applies the same owner and project-number rules as Insert to every non-null
               // element first, then inserts the whole array at index in one base call.
               foreach (FilterCondition setting in _conditions)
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
               base.InsertRange(index, _conditions);
          }
          #endregion Method
     }// end filtercondition collection class
}
