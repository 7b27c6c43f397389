/*
 * Adds an XDocument extension method that returns the first descendant element with a given tag
 * name, or null if there is none.
 */
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace UFIDA.U8.Report.SLPrint
{
    public static class helper
    {
        public static XElement GetElementsByTagName(this XDocument document,string name)
        {
            XElement element = null;
            foreach (XElement e in document.Descendants(XName.Get(name)))
            {
                element = e;
                break;
            }
            return element;
        }
    }
}
