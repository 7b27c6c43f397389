/*
 * Escapes text for XML content and attributes, and turns such escaped text back into plain text,
 * using XmlWriter and XmlReader.
 */
using System;
using System.Xml;
using System.IO;

namespace UFIDA.U8.UAP.Services.BizDAE
{
    public class XmlEncodingUtil
    {
        /// <summary>
        /// 编码xml文本信息
        /// </summary>
        public static string Encode(string text)
        {
            // Null, empty or whitespace-only text is returned as is.
            if (text == null || text.Trim()=="")
            {
                return text;
            }
            StringWriter sw = new StringWriter();
            XmlWriterSettings settings = new XmlWriterSettings();

            settings.ConformanceLevel = ConformanceLevel.Auto;
            XmlWriter xw = XmlWriter.Create(sw, settings);
            xw.WriteString(text);
            xw.Flush();
            // WriteString leaves quotes alone, so they are replaced afterwards: a<"b"&c becomes
            // a&lt;&quot;b&quot;&amp;c.
            return sw.ToString().Replace("\"", "&quot;");
        }
        /// <summary>
        /// 解码xml文本信息
        /// </summary>
        public static string Decode(string text)
        {
            if (text == null || text.Trim() == "")
            {
                return text;
            }
            // Wrapping the text in an element lets the reader resolve entity references; a bare
            // "<" or "&" in the text makes reading fail.
            StringReader sr = new StringReader("<Text>" + text + "</Text>");

            XmlReader xr = XmlReader.Create(sr);

            xr.ReadStartElement();
            return xr.Value;
        }
    }
}
