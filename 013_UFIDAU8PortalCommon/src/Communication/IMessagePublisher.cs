/*
 * Declares a contract that exposes a read-only MessageCollection named PublishingList.
 */
namespace UFIDA.U8.Portal.Common.Communication {
    public interface IMessagePublisher {
        MessageCollection PublishingList { get; }
    }
}
