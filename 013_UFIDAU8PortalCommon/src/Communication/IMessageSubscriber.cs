/*
 * Declares a read-only SubscribingList and a ReceiveMessage whose signature matches
 * AsyncReceiveMessageHandler.
 */
using System;

namespace UFIDA.U8.Portal.Common.Communication {
    public interface IMessageSubscriber {
        MessageCollection SubscribingList { get; }
        Boolean ReceiveMessage(IMessage message);
    }
}
