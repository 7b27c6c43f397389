/*
 * Represents a portal message with an id, a type string, a source, an optional selection and
 * arguments, and converts it to and from XML. ToXml writes the Message element itself and hands
 * the selection to SelctionBuilder. Parsing is left wholly to SelctionBuilder.ToMessage.
 */
using System.Text;
using UFIDA.U8.Portal.Common.Core;
using UFIDA.U8.Portal.Common.Utils;
namespace UFIDA.U8.Portal.Common.Communication
{
    public class Message : IMessage
    {
        private string m_Type;
        private ISelection m_Selection;
        private object[] m_Args;
        private string m_ID = string.Empty;
        /// <summary>
        /// Source starts as a fresh placeholder object rather than null.
        /// </summary>
        private object m_Source = new object();
        public Message()
        {
            // Every message gets a new GUID string as its id. The constructors that take an id run
            // this first and then overwrite it.
            ID = System.Guid.NewGuid().ToString();
        }
        public Message(string id)
            : this()
        {
            ID = id;
        }
        public Message(string id, string type)
            : this(id)
        {
            Type = type;
        }
        public static IMessage LoadFromXml(string messageXml)
        {
            SelctionBuilder builder = new SelctionBuilder();
            return builder.ToMessage(messageXml);
        }

        #region IMessage Members
        public string ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }
        public string Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }
        public object Source
        {
            get
            {
                return m_Source;
            }
            set
            {
                m_Source = value;
            }
        }
        public ISelection Selection
        {
            get
            {
                return m_Selection;
            }
            set
            {
                m_Selection = value;
            }
        }
        public object[] Args
        {
            get
            {
                return m_Args;
            }
            set
            {
                m_Args = value;
            }
        }
        /// <summary>
        /// Builds the text by plain concatenation. For Type "Assign_Group" and no selection the
        /// result is &lt;Message type = "Assign_Group"&gt;&lt;/Message&gt;, with a space on each
        /// side of the equals sign from EQUATION. A null Type gives type = "".
        /// </summary>
        public string ToXml()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(MessageConstants.MESSAGE_START);
            builder.Append(MessageConstants.WHITESPACE);
            builder.Append(MessageConstants.MESSAGE_TYPE);
            builder.Append(MessageConstants.EQUATION);
            builder.Append(MessageConstants.DOUBLE_QUOTATION_MARK);
            builder.Append(Type);
            builder.Append(MessageConstants.DOUBLE_QUOTATION_MARK);
            builder.Append(MessageConstants.RIGHT_ANGLE);
            if (Selection != null)
            {
                // Both the selection's element list and its Context go to the builder, so the XML
                // carries the context as well as the elements.
                SelctionBuilder b = new SelctionBuilder(Selection.ToList());
                b.SetSelectionContext(Selection.Context);
                builder.Append(b.ToXml());
            }
            builder.Append(MessageConstants.MESSAGE_END);
            return builder.ToString();
        }
        #endregion IMessage Members

    }
}
