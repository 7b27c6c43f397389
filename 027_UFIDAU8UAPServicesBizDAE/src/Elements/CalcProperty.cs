/*
 * Models a property whose value comes from a formula string. It stores that formula as an XML
 * fragment through the Property base class's SerializeContent and DeserializeContent overrides.
 * Both constructors tag the instance as CalcProperty.
 */
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public class CalcProperty : Property
    {
        private string _calcFormula;

        [DataMember]
        public string CalcFormula
        {
            get
            {
                return _calcFormula;
            }
            set
            {
                _calcFormula = value;
            }
        }

        public CalcProperty()
        {
            CalcFormula = "";
            _type = PropertyTypeEnum.CalcProperty;
        }

        public CalcProperty(string name, DataTypeEnum dataType, string calcFormula, string description)
            : base(name, dataType, description)
        {
            CalcFormula = calcFormula;
            _type = PropertyTypeEnum.CalcProperty;
        }

        protected override void DeserializeContent(string contentXml)
        {
            // Wrapping the fragment in a Property root lets XDocument.Parse accept content with
            // zero or several top-level elements.
            XDocument xdoc = XDocument.Parse(string.Format("<Property>{0}</Property>", contentXml));
            XElement formulaXEle = xdoc.Root.Element("Formula");
            // A missing Formula element leaves CalcFormula unchanged rather than clearing it.
            if (formulaXEle != null)
            {
                this.CalcFormula = formulaXEle.Value;
            }
        }

        protected override string SerializeContent()
        {
            return string.Format("<Formula>{0}</Formula>", XmlEncodingUtil.Encode(this.CalcFormula));
        }
    }
}
