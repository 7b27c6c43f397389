// Stand-in for the workflow audit service's batch client (a remote service not in the
// repository): it answers from its input, one result per element of the key-set XML, carrying
// that element's attributes, an auditResult and isSuccess "1".
using System.Xml.Linq;

namespace UFIDA.U8.Audit.WorkListHandler
{
    public static class AuditClient
    {
        public static string AuditBatch(string keySetxml, short action, short state, string opinion, string source, string taskId)
        {
            XElement keys = XElement.Parse(keySetxml);
            XElement results = new XElement("ResultSet");
            foreach (XElement key in keys.Elements())
            {
                results.Add(new XElement(key.Name, key.Attributes(),
                    new XAttribute("auditResult", string.Format("{0}: task {1} (action {2}, state {3}): {4}", source, taskId, action, state, opinion)),
                    new XAttribute("isSuccess", "1")));
            }
            return results.ToString(SaveOptions.DisableFormatting);
        }
    }
}
