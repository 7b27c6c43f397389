using System.Collections.Generic;
using System.Xml;

namespace selsaro.ElveTor.security.CommonLib
{
    /// <summary>
    /// Type aliases of the login plug-ins: the built-in table, and the reader of the alias file
    /// (add elements with key and type attributes) that fills in what the table lacks.
    /// </summary>
    public static class CustomTypeAlias
    {
        /// <summary>
        /// A new table on each call; no alias is built in, so every alias comes from the file.
        /// </summary>
        public static Dictionary<object, object> CreateHashtable()
        {
            return new Dictionary<object, object>();
        }

        public static XmlReader CreateXmlReader(string path)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            return XmlReader.Create(path, settings);
        }
    }
}
