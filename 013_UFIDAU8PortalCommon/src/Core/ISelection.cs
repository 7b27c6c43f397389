/*
 * Declares a selection of elements with a settable Context string, an emptiness flag, a first
 * element, and array and list forms.
 */
using System.Collections;

namespace UFIDA.U8.Portal.Common.Core
{
    public interface ISelection
    {
        string Context { get; set; }

        bool IsEmpty { get; }

        object FirstElement { get; }

        object[] ToArray();

        IList ToList();

    }
}
