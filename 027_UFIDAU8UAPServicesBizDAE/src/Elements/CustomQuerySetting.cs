/*
 * A query setting whose content is a DLL type name plus type information instead of free text. It
 * marks itself with the querist name held in QUERIST and replaces the base content handling. Only
 * a Content child is read, and serialization writes one self-closing Content element that the base
 * Serialize places last in the Query element.
 */
using System;
using System.Xml.Linq;
using System.Runtime.Serialization;
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public class CustomQuerySetting : QuerySetting
    {
        #region 成员
        public static string  QUERIST = "CustomQuerist";
        string _typeInfo;
        string _dllType;
        #endregion
        #region 属性
        [DataMember]
        public string TypeInfo
        {
            get { return _typeInfo; }
            set { _typeInfo = value; }
        }
        [DataMember]
        public string DllType
        {
            get { return _dllType; }
            set { _dllType = value; }
        }
        #endregion
        #region 构造
        public CustomQuerySetting()
            : this("", "", "", "")
        {
            
        }
        public CustomQuerySetting(string name, string dllType, string typeInfo, string description) : base(name, "", description)
        {
            DllType = dllType;
            TypeInfo = typeInfo;
            // Reads QUERIST at construction time, so changing that static field affects only
            // objects created afterwards.
            this._queristName = QUERIST;
        }
        #endregion
        #region 序列化和反序列化
        protected override void DeserializeContent(XElement node)
        {
            // Other unrecognized children are ignored here, whereas the base class appends them to
            // Content.
            if (node.Name == "Content")
            {
                if (node.Attribute("dllType") != null)
                {
                    this.DllType = node.Attribute("dllType").Value;
                }
                if (node.Attribute("typeInfo") != null)
                {
                    this.TypeInfo = node.Attribute("typeInfo").Value;
                }
            }
        }

        protected override string SerializeContent()
        {
            return string.Format("<Content dllType=\"{0}\" typeInfo=\"{1}\"/>\r\n", DllType, TypeInfo);
        }
        #endregion
    }
}
