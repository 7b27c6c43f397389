/*
 * Declares a contract with a queue of objects, a SubscribingDirectory, and a Boolean-returning
 * PublishMessage that takes an IMessage.
 */
using System;
using System.Collections.Generic;

namespace UFIDA.U8.Portal.Common.Communication {
    public interface IMessageExchanger {
        Queue<Object> MessageQueue { get; }
        SubscribingDirectory SubscribingDirectory { get; }
        Boolean PublishMessage(IMessage message);
    }
}
