/*
 * Composite Presentation event type whose payload is an IMessage.
 */
using Microsoft.Practices.Composite.Presentation.Events;
namespace UFIDA.U8.Portal.Common.Communication
{
    public class MessageEvent : CompositePresentationEvent<IMessage>
    {
    }
}
