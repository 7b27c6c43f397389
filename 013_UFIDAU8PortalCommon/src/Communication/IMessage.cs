/*
 * Defines a message contract with an ID, a type, a source object, a selection, argument values and
 * an XML rendering.
 */
using System;
using UFIDA.U8.Portal.Common.Core;

namespace UFIDA.U8.Portal.Common.Communication {
    public interface IMessage {
        String ID { get; set; }
        String Type { get; set; }
        Object Source { get; set; }
        ISelection Selection { get; set; }
        Object[] Args { get; set; }

        String ToXml();
    }
}
