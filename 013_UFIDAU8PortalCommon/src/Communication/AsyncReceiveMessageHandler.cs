/*
 * Declares a delegate type that takes an IMessage and returns a Boolean.
 */
using System;

using UFIDA.U8.Portal.Common.Communication;

namespace UFIDA.U8.Portal.Common.Communication {
    public delegate Boolean AsyncReceiveMessageHandler(IMessage message);
}
