/*
 * Represents a condition whose Serialize writes one GroupCondition XML element, with the
 * system-condition flag as an attribute and the XML-encoded content as the element text.
 */
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public class GroupCondition :Condition
    {
        public GroupCondition()
        {

        }
        public GroupCondition(string  content,bool beSystemCondition):base(content,beSystemCondition)
        {
        }
        public override string Serialize()
        {
            return string.Format("<GroupCondition beSystemCondion=\"{0}\">{1}</GroupCondition>",
                this.BeSystemCondition,XmlEncodingUtil.Encode(this.Content));
        }
    }
}
