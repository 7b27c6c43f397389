// Stand-in for the general filter service's mobile part (peldavik.U8.Filter.UFGeneralFilterMobileSrv), a host
// that is not in the repository: a form's query scheme (filter metadata) for a login, and its JSON form.
// The real service reads the scheme from the account database; this one names the form and the user.
using System.Xml;
using Newtonsoft.Json;
using U8Login;

namespace peldavik.U8.Filter.UFGeneralFilterMobileSrv
{
    public static class FilterMobileSrv
    {
        /// <summary>The filter metadata of a form; false, with the reason, when there is no form.</summary>
        public static bool GetFilterMetaXml(string formId, clsLogin login, ref string filterMetaXml, ref string errorMsg)
        {
            if (string.IsNullOrEmpty(formId))
            {
                errorMsg = "no form id";
                return false;
            }
            XmlDocument dom = new XmlDocument();
            XmlElement filter = (XmlElement)dom.AppendChild(dom.CreateElement("filter"));
            filter.SetAttribute("formid", formId);
            filter.SetAttribute("user", login.cUserId);
            filterMetaXml = dom.OuterXml;
            return true;
        }

        public static string GenerateFilterJson(string filterMetaXml, clsLogin login)
        {
            XmlDocument dom = new XmlDocument();
            dom.LoadXml(filterMetaXml);
            return JsonConvert.SerializeXmlNode(dom.DocumentElement);
        }
    }
}
