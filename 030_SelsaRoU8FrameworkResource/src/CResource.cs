/*
 * Carries a resource ID and optional substitution arguments, built through static factories or
 * constructors and convertible to and from the XML that DataContractSerializer produces. An ID
 * that begins with the "string:" prefix carries its text in the ID itself, and IsSingleString
 * detects this. ToSoap and CreateFromSoap form a round trip: the first serializes the object to
 * memory and reads the result back as a string, and the second encodes that string to bytes and
 * deserializes it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.IO;
namespace SelsaRo.U8.Framework.Resource
{
    /// <summary>
    /// 传递资源参数的组件（定制资源参数）
    /// </summary>
    [ComVisible(false)]
    [DataContract]
    public class CResource
    {
        public const string Prefix_SingleString = "string:";

        [DataMember]
        public readonly string Id;

        [DataMember]
        public readonly object[] Arguments;

        //
        // Summary:
        //     不使用资源搜索器的时候，组成一个执行搜索器处理逻辑的资源ID,直接创建资源对象即可使用
        //
        // Parameters:
        //   str:
        //     要显示的内容
        public static CResource CreateStringAsResource(string str)
        {
            // Example: "Save" becomes the ID "string:Save".
            return new CResource(Prefix_SingleString + str);
        }

        //
        // Summary:
        //     根据资源ID构造资源对象
        //
        // Parameters:
        //   rsId:
        //     资源ID
        public static CResource CreateResource(string rsId)
        {
            return new CResource(rsId);
        }
        
        //
        // Summary:
        //     根据资源ID和参数构造资源对象
        //
        // Parameters:
        //   rsId:
        //     资源ID
        //
        //   args:
        //     公用作为资源内容的替换参数
        public static CResource CreateResource(string rsId, object[] args)
        {
            return new CResource(rsId, args);
        }

       
        #region 构造
        //
        // Summary:
        //     Initializes a new instance of CResource
        //
        // Parameters:
        //   Id:
        //     资源ID
        public CResource(string id)
        {
            Id = id;
            Arguments = null;
        }

        //
        // Summary:
        //     Initializes a new instance of CResource
        //
        // Parameters:
        //   Id:
        //     资源ID
        //
        //   args:
        //     公用作为资源内容的替换参数
        public CResource(string id, object[] args)
        {
            Id = id;
            // Both null and a zero-length array are stored as null, so callers need only a null
            // check to detect that there are no arguments.
            if (object.Equals(args, null))
            {
                Arguments = null;
                return;
            }
            if (args.Length < 1)
            {
                Arguments = null;
                return;
            }
            Arguments = args;
        }
        #endregion
        /// <summary>
        /// 是否是单个字符常量的字符串
        /// </summary>
        public bool IsSingleString
        {
            get
            {
                // True only when the prefix sits at index 0. A null Id throws here, and
                // IndexOf(string) compares culture-sensitively.
                return Id.IndexOf(CResource.Prefix_SingleString) == 0;
            }
        }

        public string ToSoap()
        {
            System.Runtime.Serialization.DataContractSerializer ds = new System.Runtime.Serialization.DataContractSerializer(typeof(SelsaRo.U8.Framework.Resource.CResource));

            // DataContractSerializer writes UTF-8 XML into the stream, and the position is reset
            // so the reader starts at the first byte.
            Stream stream = new MemoryStream();

            ds.WriteObject(stream, this);
            stream.Seek(0, 0);
            return new StreamReader(stream).ReadToEnd();
        }

        public static CResource CreateFromSoap(string soap)
        {
            System.Runtime.Serialization.DataContractSerializer ds = new System.Runtime.Serialization.DataContractSerializer(typeof(SelsaRo.U8.Framework.Resource.CResource));
            Stream stream = new MemoryStream();
            System.IO.BinaryWriter writer = new BinaryWriter(stream);
            // Write(char[]) encodes the characters with the writer's default UTF-8 encoding and no
            // length prefix, so the deserializer receives the raw XML bytes.
            writer.Write(soap.ToCharArray());
            stream.Seek(0, 0);

            return (SelsaRo.U8.Framework.Resource.CResource)ds.ReadObject(stream);
        }
    }
}
