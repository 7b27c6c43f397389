/*
 * Models a link from a property of one entity to a property of another, with a
 * RelationCustomSetting attached. The full constructor fills every field and creates a disabled
 * setting, and the shorter constructors chain into it. Equals treats a relation and its reverse as
 * the same relation when the custom settings also match. GetHashCode is built so that both
 * directions land on the same hash.
 */
using System;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    [KnownType(typeof(RelationCustomSetting))]
    public class EntityRelation
    {       
        #region 属性
        /// <summary>
        /// RelationID is stored but never read by Equals, GetHashCode or ToString, so two relations
        /// with different IDs can still compare equal.
        /// </summary>
        private string _relationId;
        [DataMember]
        public string RelationID
        {
            get { return _relationId; }
            set { _relationId = value; }
        }

        private string _entityId;
        [DataMember]
        public string EntityID
        {
            get { return _entityId; }
            set { _entityId = value; }
        }

        private string _entityName;
        [DataMember]
        public string EntityName
        {
            get { return _entityName; }
            set { _entityName = value; }
        }

        private string _propertyName;
        [DataMember]
        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        private string _refEntityID;
        [DataMember]
        public string RefEntityID
        {
            get { return _refEntityID; }
            set { _refEntityID = value; }
        }

        private string _refEntityName;
        [DataMember]
        public string RefEntityName
        {
            get { return _refEntityName; }
            set { _refEntityName = value; }
        }

        private string _refPropertyName;
        [DataMember]
        public string RefPropertyName
        {
            get { return _refPropertyName; }
            set { _refPropertyName = value; }
        }

        /// <summary>
        /// ProjectNo also plays no part in equality or hashing.
        /// </summary>
        private string _projectNo;
        [DataMember]
        public string ProjectNo
        {
            get { return _projectNo; }
            set { _projectNo = value; }
        }

        /// <summary>
        /// Has no setter and no [DataMember]. The constructor creates the object, and callers
        /// change it only through its own properties.
        /// </summary>
        private RelationCustomSetting _customSetting;
        public RelationCustomSetting CustomSetting
        {
            get { return _customSetting; }
        }

        /// <summary>
        /// Every field defaults to "". Through the chain below, the custom setting is still created
        /// and disabled.
        /// </summary>
        public EntityRelation() : this("","","","","","")
        { }

        /// <summary>
        /// Passes "" for both entity names, so the names stay blank unless they are set later.
        /// </summary>
        public EntityRelation(string relationId, string projectNo, string entityId, string propertyName, string refEntityID, string refPropertyName)
            : this(relationId, projectNo, entityId, "", propertyName, refEntityID, "", refPropertyName)
        {            
        }

        public EntityRelation(string relationId, string projectNo, string entityId, string entityName, string propertyName, string refEntityID, string refEntityName, string refPropertyName)
        {
            this.RelationID = relationId;
            this.ProjectNo = projectNo;
            this.EntityID = entityId;
            this.EntityName = entityName;
            
            this.PropertyName = propertyName;

            this.RefEntityID = refEntityID;
            this.RefEntityName = refEntityName;
            this.RefPropertyName = refPropertyName;
            _customSetting = new RelationCustomSetting();
            // RelationCustomSetting turns itself on when constructed, so this line turns it off. A
            // new relation therefore starts with no custom join.
            this.CustomSetting.Enable = false;
        }
        #endregion

        /// <summary>
        /// For example, Order.CustomerID→Customer.ID equals Customer.ID→Order.CustomerID if their
        /// settings are equal. String comparison with == is ordinal and case-sensitive. Names, IDs
        /// and project numbers are ignored. A null or non-EntityRelation argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            EntityRelation erEntityRelation = obj as EntityRelation;
            if (erEntityRelation == null)
            {
                return false;
            }

            //从关系维度认为相等的，都是相等的。关系可以有方向，但都是一个关系。
            return (
                (erEntityRelation.EntityID == this.EntityID && erEntityRelation.PropertyName == this.PropertyName && erEntityRelation.RefEntityID == this.RefEntityID && erEntityRelation.RefPropertyName == this.RefPropertyName && object.Equals(erEntityRelation.CustomSetting, this.CustomSetting))
                ||
                //补充方向，相反
                (erEntityRelation.EntityID == this.RefEntityID && erEntityRelation.PropertyName == this.RefPropertyName && erEntityRelation.RefEntityID == this.EntityID && erEntityRelation.RefPropertyName == this.PropertyName && object.Equals(erEntityRelation.CustomSetting, this.CustomSetting))
            );
            
        }

        /// <summary>
        /// The hash combines both ends without regard to order and ignores the custom setting, so a
        /// relation and its reverse hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.EntityID + ":" + this.PropertyName).GetHashCode() ^ (this.RefEntityID + ":" + this.RefPropertyName).GetHashCode();
        }

        public override string ToString()
        {
            // The output covers only the two ends; names, IDs and the custom setting are left out.
            string str = "EntityID:{0},PropertyName:{1},RefEntityID:{2},RefPropertyName:{3}";
            return string.Format(str,EntityID,PropertyName,RefEntityID,RefPropertyName);
        }

        
    }
}
