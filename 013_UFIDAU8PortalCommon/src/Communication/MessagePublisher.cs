/*
 * Carries a MessageCollection as its publishing list, replaceable through a virtual property, and
 * adds no other behaviour.
 */
namespace UFIDA.U8.Portal.Common.Communication
{
    public class MessagePublisher : IMessagePublisher
    {
        private MessageCollection m_PublishingList = new MessageCollection();
        public MessagePublisher()
        {
        }
        #region property for tests
        public virtual MessageCollection PublishingList
        {
            get { return m_PublishingList; }
            set { m_PublishingList = value; }
        }
        #endregion
    }
}
