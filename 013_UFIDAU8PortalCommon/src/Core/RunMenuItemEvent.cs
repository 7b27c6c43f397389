using Microsoft.Practices.Composite.Presentation.Events;
using UFIDA.U8.Portal.Common.Core;

namespace UFIDA.U8.Portal.Common.Core
{
    // Summary:
    //     Represents an event that can have subscribers that are notified if the EventAggregator
    //     proxy is published.
    public class RunMenuItemEvent : CompositePresentationEvent<BizMenuItem>
    {
        /// <summary>
        /// Published through the event aggregator with a BizMenuItem as its payload.
        /// </summary>
        public RunMenuItemEvent()
        {
        }
    }

}
