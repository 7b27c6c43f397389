/*
 * Base description of a function of a business object: a name, per-language descriptions, a
 * parameter list, a list of data-process settings and a function type that starts as Query. The
 * owning business object is kept in _businessObject, which FunctionCollection sets on insert and
 * clears on remove; the explicit Owner setter refuses any change. The parameter collection is
 * created with this function as its owner. A parameter with a blank project number therefore reads
 * this function's number, which in turn falls back to the business object's. Deserialize and
 * Serialize are virtual and do nothing at this level.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using System.Collections.Generic;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
     /// <summary>
     /// The KnownType entries cover the enum and collection types carried by the data members.
     /// </summary>
     [DataContract()]
     [KnownType(typeof(FunctionTypeEnum))]
     [KnownType(typeof(ParameterCollection))]
     [KnownType(typeof(DataProcessSettingCollection))]
     [KnownType(typeof(List<SecDevItem>))]
     public class Function : IXmlFormatter
     {
          private string _name;
          private string _description;
          private string _descriptionCN;
          private string _descriptionTW;
          private string _descriptionUS;

          /// <summary>
          /// Internal so that FunctionCollection can assign it directly; it stays null until the
          /// function is inserted into a collection.
          /// </summary>
          internal BusinessObject _businessObject;


          private ParameterCollection _parameters;
          private DataProcessSettingCollection _dataProcesses;
          /// <summary>
          /// Protected, and Type has only a getter, so derived types set the function type through
          /// this field.
          /// </summary>
          protected FunctionTypeEnum _type;

          #region IXmlFormatter 成员

          private string _xpath;
          private List<SecDevItem> _secDevItems;
          private string _secDevProjectNo;

          private bool _includeSecDevInfo;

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

          public BusinessObject BusinessObject
          {
               get
               {
                    return _businessObject;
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
                    // A null or empty CN text yields Description unless Description is exactly "",
                    // the same fallback used by the other elements.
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
          public ParameterCollection Parameters
          {
               get
               {
                    return _parameters;
               }
          }

          [DataMember()]
          public DataProcessSettingCollection ProcessSettings
          {
               get
               {
                    return _dataProcesses;
               }
          }

          [DataMember()]
          public FunctionTypeEnum Type
          {
               get
               {
                    return _type;
               }
          }


          /// <summary>
          /// Reads through to BusinessObject. Setting it throws NotSupportedException, so ownership
          /// changes go through _businessObject, which FunctionCollection assigns.
          /// </summary>
          IXmlFormatter IXmlFormatter.Owner
          {
               get
               {
                    return this.BusinessObject;
               }
               set
               {//只能由this.BusinessObject维护
                    throw new NotSupportedException("Error Function Owner.Set invoke! ");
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
                    // A blank own number defers to the business object's SecDevProjectNo; a
                    // function that is not in any collection returns "".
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
          public Function()
               : this("", "")
          {
          }

          /// <summary>
          /// Function的构造函数
          /// </summary>
          /// <param name="name">业务对象的名字</param>
          /// <param name="description">该业务对象的注释,可以是一句话</param>
          public Function(string name, string description)
          {
               // Same secondary-development defaults as the other elements; Name and Description
               // take the given values and the owner stays null.
               _includeSecDevInfo = true;
               _secDevItems = new List<SecDevItem>();
               _secDevProjectNo = "";
               _xpath = "";
               Name = name;
               Description = description;

               _businessObject = null;
               // Both child collections get this function as their owner, so parameters added
               // later report it as their Owner and take its project number when their own is
               // blank.
               _parameters = new ParameterCollection(this);
               _dataProcesses = new DataProcessSettingCollection(this);
               // Query is the default type and nothing here changes it, so a derived type must
               // assign _type itself to report any other type.
               _type = FunctionTypeEnum.Query;
          }
          #endregion Constructor......
          #region Methods......
          /// <summary>
          /// 反序列化函数;
          /// 以string为传参;
          /// </summary>
          /// <param name="xml">Xml格式的函数片段</param>
          public virtual void Deserialize(string xml)
          { }

          /// <summary>
          /// 反序列化函数;
          /// 以XElement 为传参;
          /// </summary>
          /// <param name="node">XElement格式的函数</param>
          public virtual void Deserialize(XElement node)
          { }


          /// <summary>
          /// Like the two Deserialize overloads, which parse nothing here, this base version
          /// produces no XML and returns null; it is virtual so that a derived type can supply real
          /// serialization.
          /// </summary>
          public virtual string Serialize()
          {
               return null;
          }
          #endregion

     }
}
