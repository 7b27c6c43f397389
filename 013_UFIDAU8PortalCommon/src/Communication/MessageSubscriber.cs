/*
 * Holds a MessageCollection as its subscribing list. MessageExchanger schedules ReceiveMessage on
 * the dispatcher for each matching message; here it returns true and does nothing, so overriding
 * it is where a subscriber acts.
 */
using UFIDA.U8.Portal.Common.Utils;
namespace UFIDA.U8.Portal.Common.Communication
{
    public class MessageSubscriber : IMessageSubscriber
    {
        private MessageCollection m_SubscribingList = new MessageCollection();
        public MessageSubscriber()
        {
        }

        #region property for tests
        public virtual MessageCollection SubscribingList
        {
            get { return m_SubscribingList; }
            set { m_SubscribingList = value; }
        }
        
        public virtual bool ReceiveMessage(IMessage message)
        {
            return true;
        }
        #endregion

    }
}
