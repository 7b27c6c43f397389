/*
 * Holds one scenario's settings (ID, name, type, layout, display flags, owning user, view state)
 * and three lists: views, menu entries and user-to-menu relations. ToXml serializes only the
 * scalar settings. Identity rests on ID alone, because Equals and GetHashCode both use it. The
 * message members forward to a private MessageExchanger, created together with the entity, so the
 * message queue, subscriptions and publishing all go through that one object unless a subclass
 * replaces it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using UFIDA.U8.Portal.Common.Collections;
using UFIDA.U8.Portal.Common.Communication;
using UFIDA.U8.Portal.Framework.MainFrames;

namespace UFIDA.U8.Portal.Scenario.Common.Entities {
    /// <summary>
    /// 场景实体
    /// </summary>
    public class ScenarioEntity : IDisposable, IMessageExchanger {

        ScenarioType m_Type;
        string viewState = string.Empty;
        /// <summary>
        /// The three lists start as empty CustomizedList instances, so their getters return
        /// non-null lists unless a setter assigns null.
        /// </summary>
        IList m_Views = new CustomizedList();
        IList m_Entries = new CustomizedList();
        //与用户关联的菜单场景！
        IList m_userMenuRelationList = new CustomizedList();
        MessageExchanger messageExchanger = new MessageExchanger();
        /// <summary>
        /// 构造场景实例
        /// </summary>
        public ScenarioEntity() {
            // Each entity built this way gets a fresh GUID string, so two of them never compare
            // equal. Callers that need a fixed identity, such as ScenarioHelper, overwrite ID
            // afterwards.
            ID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// 构造场景实例
        /// </summary>
        public ScenarioEntity(String id) {
            // The ID is kept exactly as given and may be null. With a null ID, GetHashCode returns
            // 0.
            ID = id;
        }

        /// <summary>
        /// 构造场景
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="name">名称</param>
        public ScenarioEntity(String id, String name)
            : this(id) {
            Name = name;
        }

        /// <summary>
        /// 场景标识
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 场景名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 场景类别
        /// </summary>
        public ScenarioType Type {
            get {
                return m_Type;
            }
            set {
                m_Type = value;
            }
        }
        /// <summary>
        /// 是否默认显示场景
        /// </summary>
        public bool ForDefaultShow {
            get;
            set;
        }
        /// <summary>
        /// 是否默认业务场景
        /// </summary>
        public bool ForDefaultBiz { get; set; }

        /// <summary>
        /// 场景版面
        /// </summary>
        public string Layout { get; set; }

        /// <summary>
        /// 场景描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 场景信息
        /// </summary>
        public string ViewState {
            get {
                return viewState;
            }
            set {
                viewState = value;
            }
        }

        /// <summary>
        /// 场景构件
        /// </summary>
        public IList Views {
            get {
                return m_Views;
            }
            set {
                m_Views = value;
            }
        }

        /// <summary>
        /// 场景菜单入口
        /// </summary>
        public IList Entries {
            get {
                return m_Entries;
            }
            set {
                m_Entries = value;
            }
        }

        /// <summary>
        /// 用户Id
        /// </summary>
        public string UserId { get; set; }
        

        /// <summary>
        /// 用户与场景菜单的相对应关系！
        /// </summary>
        public IList UserMenuRelationList {
            get {
                return m_userMenuRelationList;
            }
            set {
                m_userMenuRelationList = value;
            }
        }

        /// <summary>
        /// 是否分布式关联视图显示！
        /// </summary>
        public bool Distributive {
            get;
            set;
        }

        /// <summary>
        /// 重载Equals方法
        /// </summary>
        public override bool Equals(object obj) {
            bool isEqual = false;
            // CastToBeScenario yields null for null or for any non-ScenarioEntity, so those cases
            // give false. Otherwise the IDs are compared with string.Equals, which is ordinal and
            // case-sensitive. For example, two entities with ID "A" but different names are equal.
            // This line throws if this entity's ID is null and the other object is a
            // ScenarioEntity.
            if (IsNotNull(CastToBeScenario(obj)) && CastToBeScenario(obj).ID.Equals(this.ID)) {
                isEqual = true;
            }
            return isEqual;
        }

        private ScenarioEntity CastToBeScenario(object obj) {
            if (obj is ScenarioEntity) {
                return obj as ScenarioEntity;
            }
            else {
                return null; 
            }
        }

        private bool IsNotNull(object obj) {
            return !(obj == null);
        }

        /// <summary>
        /// 现在是字符化显示名称！
        /// </summary>
        public override string ToString() {
            return this.Name;
        }

        /// <summary>
        /// ToXml writes this property under the element name "DisplayBizNav", so the XML name
        /// differs from the property name.
        /// </summary>
        public bool DispalyBizNav {
            get;
            set;
        }

        public bool IndentBizNav {
            get;
            set;
        }

        /// <summary>
        /// The hash uses only ID, in step with Equals. Changing ID while the entity sits in a
        /// hash-based collection leaves it under its old bucket.
        /// </summary>
        public override int GetHashCode() {
            return this.ID == null ? 0 : this.ID.GetHashCode();
        }

        #region IDisposable 成员

        public void Dispose() {
        }

        /// <summary>
        /// Recurses into each ViewPart's nested Views before releasing that part's own inner
        /// control, so children are released before their parents. Every item in the list must be a
        /// ViewPart, or the foreach cast throws.
        /// </summary>
        private void DisposeViewPart(IList views) {
            foreach (ViewPart view in views) {
                if (view.Views != null) {
                    DisposeViewPart(view.Views);
                }
                //为防止内存泄漏暂时这样处理。
                view.ReleaseInnerControl();
            }
        }

        #endregion IDisposable 成员

        #region IMessageExchanger Members

        /// <summary>
        /// Protected so that subclasses can swap the exchanger. The forwarding members below then
        /// use the new instance.
        /// </summary>
        protected MessageExchanger MessageExchanger {
            get {
                return messageExchanger;
            }
            set {
                messageExchanger = value;
            }
        }

        public virtual System.Collections.Generic.Queue<object> MessageQueue {
            get {
                return MessageExchanger.MessageQueue;
            }
            set {
                MessageExchanger.MessageQueue = value;
            }
        }

        public virtual SubscribingDirectory SubscribingDirectory {
            get {
                return MessageExchanger.SubscribingDirectory;
            }
            set {
                messageExchanger.SubscribingDirectory = value;
            }
        }

        /// <summary>
        /// Returns whatever the underlying exchanger reports for the publish.
        /// </summary>
        public virtual bool PublishMessage(IMessage message) {
            return MessageExchanger.PublishMessage(message);
        }
        #endregion

        /// <summary>
        /// 导出场景格式规定：
        /// 1.格式必须为xml，
        /// 2.根节点为：ScenarioEntity
        /// </summary>
        public virtual string ToXml() {
            // Booleans are written as 1 or 0 and Type as its integer value, so a reader must map
            // them back. A null string property produces an empty element. The Views, Entries and
            // relation lists are not written.
            XElement element = new XElement("ScenarioEntity",
                         new XElement("ID", this.ID),
                         new XElement("Name", this.Name),
                         new XElement("Type", (int)this.Type),
                         new XElement("ForDefaultShow", (this.ForDefaultShow ? 1 : 0)),
                         new XElement("ForDefaultBiz", (this.ForDefaultBiz) ? 1 : 0),
                         new XElement("Layout", this.Layout),
                         new XElement("Description", this.Description),
                         new XElement("DisplayBizNav", (this.DispalyBizNav) ? 1 : 0),
                         new XElement("IndentBizNav", (this.IndentBizNav) ? 1 : 0),
                         new XElement("Distributive", (this.Distributive) ? 1 : 0),
                         new XElement("UserId", this.UserId),
                         new XElement("ViewState", this.ViewState)
                         );
            // XElement.ToString returns indented element text with no XML declaration.
            return element.ToString();
        }
    }
}
