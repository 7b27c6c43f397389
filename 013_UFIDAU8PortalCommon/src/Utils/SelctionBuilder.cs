/*
 * Builds a selection as a list of attribute dictionaries, one per element, and turns it into an
 * ISelection or an XML string, or rebuilds one from message XML. Callers create an element with
 * NewElement and fill it with AddElementAttribute, using the index NewElement returned. They can
 * optionally set the first index and the context, and then call ToSelection, ToXml or ToXml_.
 * ToMessage and ToSelection(string) work in the other direction: they parse XML whose root holds a
 * type attribute and whose first child holds the context and one child per element, and they
 * replay it through a fresh builder. All state lives in three fields and is read only when output
 * is produced, so the setters may be called in any order before then.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UFIDA.U8.Portal.Common.Core;
using UFIDA.U8.Portal.Common.Communication;
using System.Xml;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using System.Collections;

namespace UFIDA.U8.Portal.Common.Utils {

    public class SelctionBuilder {
        /// <summary>
        /// This index is passed to Selection only when at least one element exists. It stays 0
        /// unless SetFirstIndex changes it, and an empty list uses -1 in its place.
        /// </summary>
        private int m_FirstIndex = 0;
        /// <summary>
        /// Each item is expected to be a Dictionary&lt;Object,Object&gt; that maps attribute names
        /// to values. AddElementAttribute ignores items of any other type, but the foreach casts in
        /// ToXml and ToXml_ throw InvalidCastException on them. Null items are skipped in both
        /// methods.
        /// </summary>
        private IList m_Elements = new List<Object>();
        /// <summary>
        /// Written as the context attribute of the Selection element and copied to
        /// ISelection.Context. It is an empty string until set.
        /// </summary>
        private String m_SelectionContext = String.Empty;
        
        public SelctionBuilder() {
        }
        /// <summary>
        /// Stores the caller's list reference rather than a new list. Items already in it keep
        /// their indexes, NewElement appends after them, and additions show up in the caller's
        /// list.
        /// </summary>
        public SelctionBuilder(IList elements) : this() {
            Elements = elements;
        }
        protected IList Elements {
            get { return m_Elements; }
            set { m_Elements = value; }
        }
        /// <summary>
        /// Appends an empty attribute dictionary and returns its position from IList.Add. Every
        /// later AddElementAttribute call for this element needs that handle. On a new builder the
        /// first call returns 0 and the second returns 1.
        /// </summary>
        public int NewElement() {
            Dictionary<Object, Object> elementAttributes = new Dictionary<object,object>();
            return Elements.Add(elementAttributes);
        }
        /// <summary>
        /// Applies the entries one at a time through the single-pair overload. A key that is
        /// already present is overwritten, and an invalid index adds nothing.
        /// </summary>
        public void AddElementAttribute(int elementIndex, IDictionary attributes) {
            foreach (DictionaryEntry pair in attributes) {
                AddElementAttribute(elementIndex, pair.Key, pair.Value);
            }
        }
        /// <summary>
        /// Sets one attribute and replaces any value already stored under that key. Nothing happens
        /// when the index is outside 0..Count-1 or the item there is not a
        /// Dictionary&lt;Object,Object&gt;. A null key makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public void AddElementAttribute(int elementIndex, Object elementAttributeKey, Object elementAttributeValue) {
            if (IsInScope(elementIndex) && IsNotNull(CastToBeDictionary(Elements[elementIndex]))) {
                if (CastToBeDictionary(Elements[elementIndex]).ContainsKey(elementAttributeKey)) {
                    CastToBeDictionary(Elements[elementIndex])[elementAttributeKey] = elementAttributeValue;
                }else {
                    CastToBeDictionary(Elements[elementIndex]).Add(elementAttributeKey, elementAttributeValue);
                }
            }
        }
        /// <summary>
        /// Valid indexes run from 0 to Count-1, so with three elements both 3 and -1 are rejected.
        /// </summary>
        private bool IsInScope(int elementIndex) {
            if (elementIndex >= 0 && elementIndex < Elements.Count) {
                return true;
            }
            return false;
        }
        private bool IsNotNull(Object obj) {
            return obj != null;
        }
        /// <summary>
        /// Uses the as operator, so a non-dictionary item yields null instead of throwing, and the
        /// callers treat that as "skip".
        /// </summary>
        private Dictionary<Object, Object> CastToBeDictionary(Object obj) {
            return obj as Dictionary<Object, Object>;
        }

        /// <summary>
        /// There is no range check. ToSelection passes the value on unchanged whenever the list is
        /// non-empty.
        /// </summary>
        public void SetFirstIndex(int firstIndex) {
            m_FirstIndex = firstIndex;
        }
        public void SetSelectionContext(String selectionContext) {
            m_SelectionContext = selectionContext;
        }
        /// <summary>
        /// Serialises with XmlWriter, which escapes attribute values. The result is one Selection
        /// element with a context attribute and one Element child for each non-null dictionary, and
        /// no XML declaration. For context "c" and one element {id: 5}, the output is a Selection
        /// element with context="c" that contains one Element with id="5".
        /// </summary>
        public String ToXml() {
            string SELECTION_START = "Selection";
            string SELECTION_CONTEXT = "context";
            string ELEMENT_START = "Element";

            StringWriter fileWriter = new StringWriter();
            XmlWriter xmlWriter = XmlWriter.Create(fileWriter, new XmlWriterSettings { OmitXmlDeclaration = true });
            xmlWriter.WriteStartElement(SELECTION_START);
            xmlWriter.WriteAttributeString(SELECTION_CONTEXT, m_SelectionContext);
            // Pairs whose key or value is null are dropped one by one. Keys become attribute names
            // through ToString, so a key that is not a valid XML name makes XmlWriter throw.
            foreach (Dictionary<Object, Object> elementAttribute in Elements) {
                if (elementAttribute != null) {
                    xmlWriter.WriteStartElement(ELEMENT_START);
                    foreach (KeyValuePair<Object, Object> valPair in elementAttribute) {
                        if (valPair.Key != null && valPair.Value != null) {
                            xmlWriter.WriteAttributeString(valPair.Key.ToString(), valPair.Value.ToString());
                        }
                    }
                    xmlWriter.WriteEndElement();
                }
            }
            xmlWriter.WriteEndElement();
            // Flush and Close push any buffered output into the StringWriter. The StringWriter
            // must not be read before they run.
            xmlWriter.Flush();
            xmlWriter.Close();
            return fileWriter.ToString();
        }

        /// <summary>
        /// Builds the same shape by string concatenation. Attributes appear as key = "value" with
        /// spaces around the equals sign, lines end in CRLF, and keys and values go in exactly as
        /// their ToString returns them. For context "c" and one element {id: 5}, the result is
        /// three lines: &lt;Selection context = "c"&gt;, then &lt;Element id = "5" /&gt;, then
        /// &lt;/Selection&gt;. An element with no attributes becomes &lt;Element /&gt;.
        /// </summary>
        public String ToXml_() {
            StringBuilder selectionXml = new StringBuilder();

            selectionXml.Append(SelctionConstants.SELECTION_START);
            selectionXml.Append(SelctionConstants.WHITESPACE);
            selectionXml.Append(SelctionConstants.SELECTION_CONTEXT);
            selectionXml.Append(SelctionConstants.EQUATION);
            selectionXml.Append(SelctionConstants.DOUBLE_QUOTATION_MARK);
            selectionXml.Append(m_SelectionContext);
            selectionXml.Append(SelctionConstants.DOUBLE_QUOTATION_MARK);
            selectionXml.Append(SelctionConstants.RIGHT_ANGLE);
            selectionXml.Append(SelctionConstants.NEWLINE);
            foreach(Dictionary<Object,Object> elementAttribute in Elements) {
                if (elementAttribute != null) {
                    selectionXml.Append(SelctionConstants.ELEMENT_START);
                    selectionXml.Append(SelctionConstants.WHITESPACE);
                    foreach(KeyValuePair<Object, Object> valPair in elementAttribute) {
                        if (valPair.Key != null && valPair.Value != null) {
                            selectionXml.Append(valPair.Key.ToString());
                            selectionXml.Append(SelctionConstants.EQUATION);
                            selectionXml.Append(SelctionConstants.DOUBLE_QUOTATION_MARK);
                            selectionXml.Append(valPair.Value.ToString());
                            selectionXml.Append(SelctionConstants.DOUBLE_QUOTATION_MARK);
                            selectionXml.Append(SelctionConstants.WHITESPACE);
                        }
                    }
                    selectionXml.Append(SelctionConstants.ELEMENT_END);
                    selectionXml.Append(SelctionConstants.NEWLINE);
                }
            }
            selectionXml.Append(SelctionConstants.SELECTION_END);
            return selectionXml.ToString();
        }

        /// <summary>
        /// An empty list always gets first index -1, whatever SetFirstIndex set. Otherwise the
        /// stored index is passed on unchecked, together with the Elements list. The context is
        /// then copied onto the result.
        /// </summary>
        public ISelection ToSelection() {
            ISelection selection = null;
            if (Elements.Count == 0) {
                selection = new Selection(-1, Elements);
            } else {
                selection = new Selection(m_FirstIndex, Elements);
            }
            selection.Context = m_SelectionContext;
            return selection;
        }

        /// <summary>
        /// Parses the XML twice, once for the selection and once for the root's type attribute.
        /// Malformed XML makes XDocument.Parse throw XmlException. The initializer sets no other
        /// Message properties.
        /// </summary>
        public IMessage ToMessage(String messageXml) {
            return new Message()
            {
                Selection = this.ToSelection(messageXml),
                Type = this.GetMessageType(messageXml),
            };
        }

        /// <summary>
        /// Returns the value of the root's first attribute named type, or an empty string if the
        /// root has none.
        /// </summary>
        private String GetMessageType(String messageXml) {
            String type = String.Empty;
            XDocument xDocument = XDocument.Parse(messageXml);
            MustHaveMessageElement(xDocument.FirstNode);
            foreach (XAttribute atb in xDocument.Root.Attributes()) {
                if (atb.Name == "type") {
                    type = atb.Value;
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// Returns the value of the element's first attribute named context, or an empty string
        /// when it is absent.
        /// </summary>
        private String GetSelectionContext(XElement selectionElement) {
            String context = String.Empty;
            foreach(XAttribute atb in selectionElement.Attributes()) {
                if (atb.Name == "context") {
                    context = atb.Value;
                    break;
                }
            }
            return context;
        }

        private void MustHaveTypeAttribute(XElement message) {
            if (message != null) {
                XAttribute typeAttribute = message.Attribute("type");
            }
        }

        /// <summary>
        /// Rebuilds the selection through a new builder, so this builder's own fields are left
        /// untouched. Only the root's first child element is read. Its context attribute becomes
        /// the selection context, and each of its child elements becomes one dictionary keyed by
        /// attribute-name strings.
        /// </summary>
        public ISelection ToSelection(String messageXml) {
            SelctionBuilder builder = new SelctionBuilder();
            XDocument xDocument = XDocument.Parse(messageXml);
            MustHaveMessageElement(xDocument.Root);

            // If the root has no child elements, the loop body never runs. The result is then an
            // empty selection with first index -1 and an empty context.
            foreach (XElement selection in xDocument.Root.Elements()) {
                MustHaveSelectionElement(selection);
                builder.SetSelectionContext(GetSelectionContext(selection));
                foreach (XElement element in selection.Elements()) {
                    MustHaveElementElement(element);
                    int elementIndex = builder.NewElement();
                    foreach (XAttribute elementAttribute in element.Attributes()) {
                        // Every attribute is stored as a string pair, isFirstElement included.
                        // XName.ToString gives the {namespace}local form for an attribute in a
                        // namespace.
                        builder.AddElementAttribute(elementIndex, elementAttribute.Name.ToString(), elementAttribute.Value.ToString());
                        // When several elements are marked, the last one wins. When none is
                        // marked, the index stays 0. Example: with two elements and only the
                        // second marked, the first index is 1.
                        if (IsFirstElement(elementAttribute)) {
                            builder.SetFirstIndex(elementIndex);
                        }
                    }
                }
                //Only one selection element in the  message. 
                break;
            }
            return builder.ToSelection();
        }

        /// <summary>
        /// The attribute name must match exactly, but the value is compared after ToLower, so
        /// "True" and "TRUE" also count. Any other value, such as "yes", does not.
        /// </summary>
        private bool IsFirstElement(XAttribute elementAttribute) {
            if (elementAttribute.Name == "isFirstElement" && elementAttribute.Value.ToLower().Equals("true")) {
                return true;
            }
            return false;
        }

        public void MustHaveMessageElement(XNode node) {
        }
        private void MustHaveSelectionElement(XNode node)
        {
        }
        private void MustHaveElementElement(XNode node)
        {
        }
      
    }

    /// <summary>
    /// String fragments that ToXml_ uses to build selection text by hand. EQUATION has a space on
    /// each side and NEWLINE is CRLF, and both shape that method's output.
    /// </summary>
    public class SelctionConstants {
        public const String WHITESPACE = " ";
        public const String DOUBLE_QUOTATION_MARK = "\"";
        public const String EQUATION = " = ";
        public const String NEWLINE = "\r\n";
        public const String SELECTION_START = "<Selection";
        public const String SELECTION_END = "</Selection>";
        public const String SELECTION_CONTEXT = "context";
        public const String ELEMENT_START = "<Element";
        public const String ELEMENT_END = "/>";
        public const String PROPERTY_START = "<Property";
        public const String PROPERTY_END = "/>";
        public const String END_SHORTCUT = "/>";
        public const String RIGHT_ANGLE = ">";
        public const String SELECTIONS_START = "<Selection>";
        public const String SELECTIONS_END = "</Selection>";
    }
}
