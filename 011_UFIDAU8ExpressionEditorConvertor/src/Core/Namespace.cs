using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UFIDA.U8.ExpressionEditor.Core
{
    /// <summary>
    /// The "using X;" lines the generated C# script needs, each once, in order of first use.
    /// </summary>
    public class Namespace
    {
        private List<string> namespaces = new List<string>();

        public void AddNamespace(string usingLine)
        {
            if (!namespaces.Contains(usingLine))
                namespaces.Add(usingLine);
        }

        public ReadOnlyCollection<string> Namespaces
        {
            get { return namespaces.AsReadOnly(); }
        }
    }

    /// <summary>
    /// The assemblies the generated C# script references, each once, in order of first use.
    /// </summary>
    public class Reference
    {
        private List<string> references = new List<string>();

        public void AddReference(string assembly)
        {
            if (!references.Contains(assembly))
                references.Add(assembly);
        }

        public ReadOnlyCollection<string> References
        {
            get { return references.AsReadOnly(); }
        }
    }
}
