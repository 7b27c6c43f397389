/*
 * Declares a contract that exposes a settable IMessageExchanger, so an exchanger can be handed to
 * its implementer.
 */
namespace UFIDA.U8.Portal.Common.Communication {
    public interface IMessageBridge {
        IMessageExchanger MessageExchanger { get; set; }
    }
}
