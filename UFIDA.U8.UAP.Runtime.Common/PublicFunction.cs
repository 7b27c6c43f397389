using System.Xml.Linq;

namespace UFIDA.U8.UAP.Runtime.Common
{
    /// <summary>
    /// Reading attributes of metadata XML.
    /// </summary>
    public static class PublicFunction
    {
        /// <summary>
        /// The attribute's value; "" when the node or the attribute is missing.
        /// </summary>
        public static string GetNodeAttribValueToString(this XElement node, string attribName)
        {
            if (node == null)
            {
                return "";
            }
            XAttribute attrib = node.Attribute(attribName);
            return attrib == null ? "" : attrib.Value;
        }

        /// <summary>
        /// True for "true" in any case (as string.Format writes a bool) and for "1"; false
        /// otherwise, also when the attribute is missing.
        /// </summary>
        public static bool GetNodeAttribValueToBool(this XElement node, string attribName)
        {
            string value = GetNodeAttribValueToString(node, attribName).Trim();
            bool result;
            if (bool.TryParse(value, out result))
            {
                return result;
            }
            return value == "1";
        }
    }
}
