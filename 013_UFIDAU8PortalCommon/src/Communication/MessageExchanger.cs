/*
 * Routes published messages to subscribers by message type. PublishMessage queues a message and
 * drains the queue at once. For each message, every SubscribingDirectory entry whose key's string
 * form equals the message Type has its non-null subscribers scheduled to receive it on the
 * application dispatcher. A message whose type has no entry is dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using UFIDA.U8.Portal.Common.Utils;
namespace UFIDA.U8.Portal.Common.Communication
{
    public class MessageExchanger : IMessageExchanger
    {
        private Queue<object> m_MessageQueue = new Queue<object>();
        private SubscribingDirectory m_SubscribingDirectory = new SubscribingDirectory();
        public MessageExchanger()
        {
        }
        public virtual bool DispatchMessage()
        {
            while (MessageQueue.Count != 0)
            {
                IMessage m = MessageQueue.Dequeue() as IMessage;
                //Publishing
                foreach (DictionaryEntry entry in this.SubscribingDirectory.Dictionary)
                { 
                    //Delivering
                    if (entry.Key.ToString().Equals(m.Type))               
                        foreach (IMessageSubscriber receiver in entry.Value as IList)
                        {
                            if (receiver != null)
                            {
                                DBG.DbgTrace("in MessageExchanger.DispatchMessage(): message(id:type) {0}:{1}, subscriber: {2}", m.ID, m.Type, receiver.ToString());
                                AsyncReceiveMessageHandler call = new AsyncReceiveMessageHandler(receiver.ReceiveMessage);
                                // BeginInvoke returns at once, so ReceiveMessage runs later on the
                                // UI thread. Its result and its exceptions never reach this loop.
                                Application.Current.Dispatcher.BeginInvoke(call, m);
                            }
                        }
                    
                }                
            }
            return true;
        }
        public bool PublishMessage(IMessage message)
        {
            MessageQueue.Enqueue(message);
            // Both paths return true. If dispatch throws, the messages still queued behind the
            // failing one stay in the queue and go out on the next publish.
            try
            {
                DispatchMessage();
                return true;
            }
            catch (Exception)
            { 
                return true;
            }
        }

        #region property for tests
        public virtual Queue<object> MessageQueue
        {
            get { return m_MessageQueue; }
            set { m_MessageQueue = value; }
        }
        public virtual SubscribingDirectory SubscribingDirectory
        {
            get { return m_SubscribingDirectory; }
            set { m_SubscribingDirectory = value; }
        }
        #endregion
    }
}
