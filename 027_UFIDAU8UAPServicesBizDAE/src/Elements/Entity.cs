/*
 * Entity holds one business entity's metadata and converts it to and from XML: its name,
 * descriptions in several languages, a property collection, a base setting holding tables and
 * relations, and row authorization entries. Deserialize first reads attributes and inline child
 * elements, then appends the secondary development items whose XPath matches the property or row
 * authorization path. Serialize empties the shared secondary development list and passes each
 * child through SecDevUtil.Serialize, deciding per item whether it is written inline. The rename
 * handlers and the protected internal On* methods keep properties, relations and row
 * authorizations consistent when tables or properties change, then raise the entity's events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using UFIDA.U8.UAP.Services.BizDAE.Elements;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// The KnownType list names the concrete collection types held by the data members, so
    /// DataContract serialization can resolve them.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PropertyCollection))]
    [KnownType(typeof(EntityBaseSetting))]
    [KnownType(typeof(RowAuthInfoCollection))]
    [KnownType(typeof(List<SecDevItem>))]
    public class Entity : IXmlFormatter
    {
        /// <summary>
        /// Gives the private _baseSetting field the data member name "BaseSetting", because the
        /// public BaseSetting property has no DataMember attribute.
        /// </summary>
        private const string BaseSettingName = "BaseSetting";

        private string _metaID;
        private string _subNo;
        private string _name;
        private string _description;
        private string _descriptionCN;
        private string _descriptionTW;
        private string _descriptionUS;
        private string _dependedBOID;
        private string _catagoryID;
        private string _voucherType;
        private PropertyCollection _properties;
        [DataMember(Name = BaseSettingName)]
        private EntityBaseSetting _baseSetting;
        private RowAuthInfoCollection _rowAuthInfos;

        private string _xpath;
        private List<SecDevItem> _secDevItems;
        /// <summary>
        /// Backs both the public ProjectNo property and IXmlFormatter.SecDevProjectNo. ProjectNo
        /// returns the raw value, while the interface getter falls back to the owner.
        /// </summary>
        private string _secDevProjectNo;
        /// <summary>
        /// Set to true by the constructor. Deserialize copies it into each child formatter, and
        /// Serialize uses it to decide whether secondary development items are written inline.
        /// </summary>
        private bool _includeSecDevInfo;
        /// <summary>
        /// Assigned only through IXmlFormatter.Owner in this class. SecDevProjectNo reads it when
        /// this entity has no project number of its own.
        /// </summary>
        private IXmlFormatter _owner;

        /// <summary>
        /// These fields store the subscribers of the custom event accessors below. They stay null
        /// while nobody is subscribed, which is why every On* method checks for null before
        /// invoking.
        /// </summary>
        CollectionChangeEventHandler _tableRemoveHandler;
        CollectionChangeEventHandler _tableAddHandler;
        CollectionChangeEventHandler _relationRemoveHandler;
        CollectionChangeEventHandler _relationAddHandler;
        EventHandler _propertyInsertedHandler;
        EventHandler _propertyRemovedHandler;
        #region 绑定事件
        public event CollectionChangeEventHandler TableRemove
        {
            add
            {
                // Delegate.Combine returns value itself when the current field is null.
                // Delegate.Remove returns null once the last subscriber is gone.
                _tableRemoveHandler = (CollectionChangeEventHandler)Delegate.Combine(_tableRemoveHandler, value);
            }
            remove
            {
                _tableRemoveHandler = (CollectionChangeEventHandler)Delegate.Remove(_tableRemoveHandler, value);
            }
        }
        public event CollectionChangeEventHandler TableAdd
        {
            add
            {
                _tableAddHandler = (CollectionChangeEventHandler)Delegate.Combine(_tableAddHandler, value);
            }
            remove
            {
                _tableAddHandler = (CollectionChangeEventHandler)Delegate.Remove(_tableAddHandler, value);
            }
        }
        public event CollectionChangeEventHandler RelationRemove
        {
            add
            {
                _relationRemoveHandler = (CollectionChangeEventHandler)Delegate.Combine(_relationRemoveHandler, value);
            }
            remove
            {
                _relationRemoveHandler = (CollectionChangeEventHandler)Delegate.Remove(_relationRemoveHandler, value);
            }
        }
        public event CollectionChangeEventHandler RelationAdd
        {
            add
            {
                _relationAddHandler = (CollectionChangeEventHandler)Delegate.Combine(_relationAddHandler, value);
            }
            remove
            {
                _relationAddHandler = (CollectionChangeEventHandler)Delegate.Remove(_relationAddHandler, value);
            }
        }

        public event EventHandler PropertyInserted
        {
            add
            {
                _propertyInsertedHandler = (EventHandler)Delegate.Combine(_propertyInsertedHandler, value);
            }
            remove
            {
                _propertyInsertedHandler = (EventHandler)Delegate.Remove(_propertyInsertedHandler, value);
            }
        }
        public event EventHandler PropertyRemoved
        {
            add
            {
                _propertyRemovedHandler = (EventHandler)Delegate.Combine(_propertyRemovedHandler, value);
            }
            remove
            {
                _propertyRemovedHandler = (EventHandler)Delegate.Remove(_propertyRemovedHandler, value);
            }
        }
        #endregion

        #region DataMember
        [DataMember]
		public string Name
		{
			get { return _name; }
			set { _name = value;}
		}
        [DataMember]
        public PropertyCollection Properties
		{
			get { return _properties; }
		}
		/// <summary>
		/// This property has no DataMember attribute; the field carries it instead, under the name
		/// BaseSettingName.
		/// </summary>
		public EntityBaseSetting BaseSetting
		{
			get { return _baseSetting; }
		}
        [DataMember]
        public string Description
		{
			get { return _description; }
			set { _description = value; }
		}
        [DataMember]
        public string DescriptionCN
        {
            get
            {
                // Falls back to Description when the Chinese text is null or empty. For example,
                // _descriptionCN = null and _description = "Order" returns "Order". If
                // _description is "", the empty or null _descriptionCN is returned. A null
                // _description also passes the != "" test, so it returns null.
                if (_descriptionCN == null || _descriptionCN == "")
                {
                    if (_description != "")
                    {
                        return _description;
                    }
                }
                return _descriptionCN;
            }
            set { _descriptionCN = value; }
        }
        [DataMember]
        public string DescriptionTW
        {
            get { return _descriptionTW; }
            set { _descriptionTW = value; }
        }
        [DataMember]
        public string DescriptionUS
        {
            get { return _descriptionUS; }
            set { _descriptionUS = value; }
        }
        [DataMember]
        public string MetaID
		{
			get { return _metaID; }
			set { _metaID = value; }
		}

        /// <summary>
        /// Shares _secDevProjectNo with IXmlFormatter.SecDevProjectNo, but has no fallback to the
        /// owner.
        /// </summary>
        [DataMember]
        public string ProjectNo
		{
            get { return _secDevProjectNo; }
            set { _secDevProjectNo = value; }
		}
        [DataMember]
		public string SubNo
		{
			get { return _subNo; }
			set { _subNo = value; }
		}
        [DataMember]
		public string DependedBOID
		{
			get { return _dependedBOID; }
			set { _dependedBOID = value; }
		}

       
        [DataMember]
        public string CatagoryID
        {
            get { return _catagoryID; }
            set { _catagoryID = value;}
        }
        [DataMember]
        public string VoucherType
        {
            get { return _voucherType; }
            set { _voucherType = value; }
        } 
        [DataMember]
        public RowAuthInfoCollection RowAuthInfos
        {
            get { return _rowAuthInfos; }
        }

        [DataMember]
        string IXmlFormatter.XPath
        {
            get
            {
                return _xpath;
            }
            set
            {
                _xpath = value;
            }
        }

        [DataMember]
        List<SecDevItem> IXmlFormatter.SecDevItems
        {
            get
            {
                return _secDevItems;
            }
            set
            {
                _secDevItems = value;
            }
        }

        [DataMember]
        string IXmlFormatter.SecDevProjectNo
        {
            get
            {
                // A null or whitespace-only project number inherits the owner's SecDevProjectNo,
                // or "" when there is no owner. For example, "  " with an owner holding "P1"
                // returns "P1".
                if (_secDevProjectNo == null || _secDevProjectNo.Trim() == "")
                {
                    if (((IXmlFormatter)this).Owner != null)
                        return ((IXmlFormatter)this).Owner.SecDevProjectNo;
                    else
                        return "";
                }
                return _secDevProjectNo;
            }
            set
            {
                _secDevProjectNo = value;
            }
        }

        [DataMember]
        bool IXmlFormatter.IncludeSecDevInfo
        {
            get
            {
                return _includeSecDevInfo;
            }
            set
            {
                _includeSecDevInfo = value;
            }
        }

        IXmlFormatter IXmlFormatter.Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }
        #endregion

        #region 构造
        /// <summary>
        /// Every shorter constructor chains into the five-argument one, passing "" for each value
        /// it omits.
        /// </summary>
        public Entity()
            : this("", "", "","","")
        {
        }

        public Entity(string name, string description)
            : this("", "", "",name,description)
        {
        }

        public Entity(string metaID, string projectNo, string subNo)
            : this(metaID,projectNo,subNo, "", "")
        {
        }

        public Entity(string metaID, string projectNo, string subNo, string name, string description)
        {
            this.MetaID = metaID;
            this.ProjectNo = projectNo;
            this.SubNo = subNo;
            this.Name = name;
            this.Description = description;
            // DependedBOID is not a constructor parameter, so it always starts as "".
            this.DependedBOID = "";
            // The three child containers receive this entity as their parent.
            _properties = new PropertyCollection(this);
			_baseSetting = new EntityBaseSetting(this);
            _rowAuthInfos = new RowAuthInfoCollection(this);

			// Ensures a new entity has a non-null secondary development list, because Serialize
			// calls Clear on it without a null check.
			_includeSecDevInfo = true;
			_secDevItems = new List<SecDevItem>();
			_xpath = "";
        }
        #endregion

        #region 实现IXmlFormatter
        public void Deserialize(string xml)
        {
            // Malformed XML throws from XDocument.Parse before any field is touched.
            XDocument xdoc = XDocument.Parse(xml);
            this.Deserialize(xdoc.Root);
        }
        public void Deserialize(XElement node)
        {
            IXmlFormatter thisIXmlFormatter = this;
            // The items are read from the node before the child elements, so the property and row
            // authorization deserializers below can be handed the same list.
            thisIXmlFormatter.SecDevItems = SecDevUtil.GetSecDevItemFromXml(node);
            string propertyXPath = GetPropertyXPath();
            string rowAuthXPath = GetRowAuthXPath();
            // Only attributes that are present overwrite fields; absent ones keep their current or
            // constructor-default values.
            if (node.Attribute("name") != null)
            {
                this.Name = node.Attribute("name").Value;
            }
            if (node.Attribute("description") != null)
            {
                this.Description = node.Attribute("description").Value;
            }
            if (node.Attribute("descriptionCN") != null)
            {
                this.DescriptionCN = node.Attribute("descriptionCN").Value;
            }
            if (node.Attribute("descriptionTW") != null)
            {
                this.DescriptionTW = node.Attribute("descriptionTW").Value;
            }
            if (node.Attribute("descriptionUS") != null)
            {
                this.DescriptionUS = node.Attribute("descriptionUS").Value;
            }

            thisIXmlFormatter.SecDevItems = SecDevUtil.GetSecDevItemFromXml(node);

            // Children are dispatched by element name, and unrecognized elements are ignored.
            // Parsed items are added to the existing collections, so deserializing into an already
            // populated entity adds to its contents.
            foreach (XElement subNode in node.Elements())
			{
                if (null != subNode)
                {
                    if (subNode.Name == "Properties")
                    {
                        foreach (XElement prop in subNode.Elements())
                        {
                            if (null != prop && prop.Name == "Property")
                            {
                                this.Properties.Add(DeserializeProperty(prop, GetPropertyXPath()));
                            }
                        }
                        // The sort runs before the secondary development properties are added
                        // further down.
                        this.Properties.Sort();
                    }
                    else if (subNode.Name == "BaseSetting")
                    {
                        this.BaseSetting.Deserialize(subNode);
                    }
                    else if (subNode.Name == "RowAuthInfos")
                    {
                        foreach (XElement rowauth in subNode.Elements())
                        {
                            if (null != rowauth && rowauth.Name == "RowAuthInfo")
                            {
                                // Each row authorization receives the entity's IncludeSecDevInfo
                                // flag, its secondary development list and the row authorization
                                // XPath before it parses its own element.
                                RowAuthInfo newRowAuthInfo = new RowAuthInfo();
                                IXmlFormatter thisFromatter = newRowAuthInfo;
                                thisFromatter.IncludeSecDevInfo = thisIXmlFormatter.IncludeSecDevInfo;
                                thisFromatter.SecDevItems = thisIXmlFormatter.SecDevItems;
                                thisFromatter.XPath = rowAuthXPath;
                                thisFromatter.Deserialize(rowauth);
                                this.RowAuthInfos.Add(newRowAuthInfo);
                            }
                        }
                    }
                }
                
			}
            // After the inline elements, items whose XPath matches the property path are parsed
            // from their ContentXml and added together with their own ProjectNo.
            SecDevItem[] secDevItemsOfProperty = SecDevUtil.FindByXPath(thisIXmlFormatter.SecDevItems, propertyXPath);
            foreach (SecDevItem secDevItem in secDevItemsOfProperty)
            {
                XDocument xdoc = XDocument.Parse(secDevItem.ContentXml);
                this.Properties.Add(DeserializeProperty(xdoc.Root, GetPropertyXPath()),secDevItem.ProjectNo);
            }

            // Same step for row authorizations. Here ContentXml goes to the string overload of
            // Deserialize, which parses it itself.
            SecDevItem[] secDevItemsOfRowAuth = SecDevUtil.FindByXPath(thisIXmlFormatter.SecDevItems, rowAuthXPath);
            foreach (SecDevItem secDevItem in secDevItemsOfRowAuth)
            {
                RowAuthInfo newRowAuthInfo = new RowAuthInfo();
                IXmlFormatter thisFromatter = newRowAuthInfo;
                thisFromatter.IncludeSecDevInfo = thisIXmlFormatter.IncludeSecDevInfo;
                thisFromatter.SecDevItems = thisIXmlFormatter.SecDevItems;
                thisFromatter.XPath = rowAuthXPath;
                thisFromatter.Deserialize(secDevItem.ContentXml);
                this.RowAuthInfos.Add(newRowAuthInfo,secDevItem.ProjectNo);
            }
        }
        /// <summary>
        /// Picks the concrete class from the "type" attribute, parsed case-insensitively. For
        /// example, type="calcproperty" gives a CalcProperty. An enum value other than CalcProperty
        /// or EnumProperty gives a ColumnProperty. A missing attribute fails when Value is read on
        /// null, and an unknown name makes Enum.Parse throw.
        /// </summary>
        private Property DeserializeProperty(XElement propNode,string xpath)
        {
            PropertyTypeEnum ptenum = (PropertyTypeEnum)Enum.Parse(typeof(PropertyTypeEnum), propNode.Attribute("type").Value, true);
            Property result = null;
            if (ptenum == PropertyTypeEnum.CalcProperty)
            {
                result = new CalcProperty();
            }
            else if (ptenum == PropertyTypeEnum.EnumProperty)
            {
                result = new EnumProperty();
            }
            else
            {
                result = new ColumnProperty();
            }
            IXmlFormatter thisIXmlFormatter = this;
            IXmlFormatter propFormatter = result;
            // The child inherits the entity's flag and list, so it can look up its own secondary
            // development items under the given XPath.
            propFormatter.IncludeSecDevInfo = thisIXmlFormatter.IncludeSecDevInfo;
            propFormatter.SecDevItems = thisIXmlFormatter.SecDevItems;
            propFormatter.XPath = xpath;
            propFormatter.Deserialize(propNode);
            return result;
        }
        public string Serialize()
        {
            IXmlFormatter thisIXmlFormatter = this;
            // The shared list is emptied before any child is serialized. SecDevUtil.Serialize then
            // receives this entity as the parent formatter for each item.
            thisIXmlFormatter.SecDevItems.Clear();

            #region 序列化属性
            string propertiesBody = "";
            if (this.Properties.Count > 0)
            {
                string xpath = GetPropertyXPath();
                foreach (Property prop in this.Properties)
                {
                    IXmlFormatter propFormatter = prop;
                    bool isSecDevItem = false;
                    string propertyXml = SecDevUtil.Serialize(propFormatter, thisIXmlFormatter, xpath,ref isSecDevItem);
                    // Plain items are always written. Secondary development items are written
                    // inline only when IncludeSecDevInfo is true; for example, isSecDevItem = true
                    // with the flag false leaves the item out of propertiesBody.
                    if (isSecDevItem && thisIXmlFormatter.IncludeSecDevInfo || !isSecDevItem)
                    {
                        propertiesBody += propertyXml;
                    }
                }
            }
            #endregion

            #region 序列化特殊行权限
            string rowAuthsBody = "";
            if (this.RowAuthInfos.Count > 0)
            {
                string xpath = GetRowAuthXPath();
                foreach (RowAuthInfo prop in this.RowAuthInfos)
                {
                    IXmlFormatter propFormatter = prop;
                    bool isSecDevItem = false;
                    string propertyXml = SecDevUtil.Serialize(propFormatter, thisIXmlFormatter, xpath,ref isSecDevItem);
                    if (isSecDevItem && thisIXmlFormatter.IncludeSecDevInfo || !isSecDevItem)
                    {
                        rowAuthsBody += propertyXml;
                    }
                }
            }
            #endregion
            #region 序列化其他
            // The base setting writes its own element, which fills placeholder {7} after
            // RowAuthInfos.
            string baseSettingXml = this.BaseSetting.Serialize();
            #endregion

            // The element names match what Deserialize reads back. The four descriptions are
            // passed through XmlEncodingUtil.Encode, while Name and the child fragments are
            // inserted as they are. DescriptionCN goes through its getter, so Description may be
            // written in its place.
            string format = "<Entity name=\"{0}\" description=\"{1}\" descriptionCN=\"{2}\" descriptionTW=\"{3}\" descriptionUS=\"{4}\">" +
                "\r\n<Properties>{5}</Properties>" +
                "\r\n<RowAuthInfos>{6}</RowAuthInfos>" +
                "\r\n{7}</Entity>";

            return string.Format(format,
                this.Name,
                XmlEncodingUtil.Encode(this.Description),
                XmlEncodingUtil.Encode(this.DescriptionCN),
                XmlEncodingUtil.Encode(this.DescriptionTW),
                XmlEncodingUtil.Encode(this.DescriptionUS),
                propertiesBody,
                rowAuthsBody,
                baseSettingXml
                );
        }
        #endregion

        #region 获取节点XPATH
        /// <summary>
        /// These paths are the strings used to tag and look up secondary development items.
        /// Serialize and Deserialize call the same methods, so writes and lookups use identical
        /// paths.
        /// </summary>
        internal string GetBaseSettingXPath()
		{
			return "//Entity/BaseSetting";
        }

        /// <summary>
        /// This string is handed to each property formatter and also to FindByXPath. Changing it
        /// changes which stored items Deserialize matches as properties.
        /// </summary>
        private string GetPropertyXPath()
		{
			return "//Entity/Properties/Property";
        }

        private string GetRowAuthXPath()
        {
            return "//Entity/RowAuthInfos/RowAuthInfo";
        }

		#endregion

		#region 预修改事件


		/// <summary>
		/// Runs before a table alias changes. It casts the arguments to PropertyChangingArgs, which
		/// throws for other argument types, and throws to block the rename when the base setting
		/// already contains the proposed alias.
		/// </summary>
		public void Table_AiasChanging(object sender, CancelEventArgs args1)
		{
			PropertyChangingArgs args = (PropertyChangingArgs)args1;
			if (this.BaseSetting.ContainsTable((string)args.ProposedValue))
				throw new Exception(string.Format("the PhysicsTableRef of alias is '{0}' is exist,can'nt Change!", args.ProposedValue));

		}

		/// <summary>
		/// Runs after a table alias has changed and rewrites every reference to the old alias. The
		/// dictionary maps old alias to new alias for RegexUtil.ReplaceOwner.
		/// </summary>
		public void Table_AiasChanged(object sender, EventArgs args1)
		{
			PropertyChangedArgs args = (PropertyChangedArgs)args1;
			PhysicsTableRef table = (PhysicsTableRef)args.ChangedObject;
			string previousTableName = (string)args.PreviousValue;	//修改前的表名

			RegexUtil util = new RegexUtil();
			Dictionary<string, string> replaceTableNames = new Dictionary<string, string>();
			replaceTableNames[previousTableName] = table.Alias;
			//实例中所有引用该表的类
			foreach (Property prop in this.Properties)
			{
				// Column and enum references are compared to the old alias exactly, including
				// case.
				if (prop is ColumnProperty)
				{
                    ColumnProperty colProp = (ColumnProperty)prop;
					if (colProp.TableName == previousTableName)
					{
						colProp.TableName = table.Alias;
					}
				}
				else if (prop is CalcProperty)
				{
					CalcProperty calcProp = (CalcProperty)prop;
					// Formula owners are extracted by RegexUtil. The formula is rewritten only
					// when the old alias is among them.
					List<string> tableNames = util.MatchOwner(calcProp.CalcFormula);
					if (tableNames.Contains(previousTableName))
					{
						calcProp.CalcFormula = util.ReplaceOwner(calcProp.CalcFormula, replaceTableNames);
					}
				}
				else if (prop is EnumProperty)
				{
					EnumProperty enumProp=(EnumProperty)prop;
					if (enumProp.EnumValueTable == previousTableName)
					{
						enumProp.EnumValueTable = table.Alias;
					}
				}
			}
			//和该表关联的关系类
			PhysicsTableRelation[] relations=this.BaseSetting.GetRelationByTableAlias(previousTableName);
			// A null result from GetRelationByTableAlias means no relation needs updating.
			if (relations != null)
			{
				foreach (PhysicsTableRelation relation in relations)
				{
					// A relation may name the table on either side, so both ends are checked
					// independently.
					if (relation.TableName == previousTableName)
					{
						relation.TableName = table.Alias;
					}
					if (relation.ReferenceTableName == previousTableName)
					{
						relation.ReferenceTableName = table.Alias;
					}
                    //方法替换掉该表
                    RelationCustomSetting setting= relation.CustomSetting;
                    // OnExpression is rewritten the same way as calculated formulas, and only when
                    // it is non-blank.
                    if (setting.OnExpression != null && setting.OnExpression.Trim() != "")
                    {
                        List<string> tableNames = util.MatchOwner(setting.OnExpression);
                        if (tableNames.Contains(previousTableName))
                        {
                            setting.OnExpression = util.ReplaceOwner(setting.OnExpression, replaceTableNames);
                        }
                    }
                    if (setting.JoinObjectName != null && setting.JoinObjectName.Trim() != "")
                    {

                        // Unlike the other comparisons, this one trims and ignores case. For
                        // example, JoinObjectName " Orders " matches a previous alias of "orders"
                        // and is replaced.
                        if (setting.JoinObjectName.Trim().ToLower() == previousTableName.Trim().ToLower())
                        {
                            setting.JoinObjectName = table.Alias;
                        }
                    }
				}
			}
		}
		/// <summary>
		/// Blocks a property rename when the name indexer already returns a property for the
		/// proposed name, by throwing.
		/// </summary>
		public void Property_NameChanging(object sender, CancelEventArgs args1)
		{
			PropertyChangingArgs args = (PropertyChangingArgs)args1;
			if (this.Properties[(string)args.ProposedValue] != null)
				throw new Exception(string.Format("The Property of name is '{0}' is exist , can't Change!", args.ProposedValue));

		}
		#endregion

		#region internal方法
		/// <summary>
		/// Matches are collected first and removed afterwards, so Properties is not modified while
		/// it is being enumerated. Relations naming the alias are then dropped, and the TableRemove
		/// event is raised last.
		/// </summary>
		protected internal virtual void OnTableRemove(PhysicsTableRef table)
		{
            List<Property> removeProps = new List<Property>();
            foreach (Property prop in this.Properties)
            {
                ColumnProperty colProp = prop as ColumnProperty;
                // A column property whose table differs is not checked again as an enum property;
                // the else branch applies only to properties that are not ColumnProperty.
                if (colProp != null
                    && colProp.TableName == table.Alias)
                {
                    removeProps.Add(colProp);
                }
                else
                {
                    EnumProperty enumProp = prop as EnumProperty;
                    if (enumProp != null
                        && enumProp.EnumValueTable == table.Alias)
                    {
                        removeProps.Add(enumProp);
                    }
                }
            }
            foreach (Property prop in removeProps)
            {
                this.Properties.Remove(prop);
            }
            this.BaseSetting.RemoveRelation(table.Alias);
			if (_tableRemoveHandler != null)
				_tableRemoveHandler(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, table));
		}
		/// <summary>
		/// OnTableAdd and the two relation methods only forward to subscribers; they change no
		/// entity state.
		/// </summary>
		protected internal virtual void OnTableAdd(PhysicsTableRef table)
		{
			if (_tableAddHandler != null)
				_tableAddHandler(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, table));
		}
		protected internal virtual void OnRelationAdd(PhysicsTableRelation relation)
		{
			if (_relationAddHandler != null)
				_relationAddHandler(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, relation));
		}
		protected internal virtual void OnRelationRemove(PhysicsTableRelation relation)
		{
			if (_relationRemoveHandler != null)
				_relationRemoveHandler(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, relation));
		}

        /// <summary>
        /// Removing a column property also removes every row authorization returned by the name
        /// indexer for that column. The loop walks the returned array rather than the collection
        /// itself, and the event is raised afterwards with the same arguments.
        /// </summary>
        protected internal virtual void OnPropertyRemoved(ContainerChangeArgs args)
        {
            ColumnProperty colProp = args.Item as ColumnProperty;
            if (colProp != null)
            {
                RowAuthInfo[] rowAuthInfos = this.RowAuthInfos[colProp.Name];

                foreach (RowAuthInfo rowAuthInfo in rowAuthInfos)
                {
                    this.RowAuthInfos.Remove(rowAuthInfo);
                }
            }
            if (_propertyRemovedHandler != null)
            {
                _propertyRemovedHandler(this, args);
            }
        }

		/// <summary>
		/// Unlike the other On* methods, this one is not virtual and only forwards the insertion to
		/// subscribers.
		/// </summary>
		protected internal void OnPropertyInserted(ContainerChangeArgs args)
		{
			if (_propertyInsertedHandler != null)
			{
				_propertyInsertedHandler(this, args);
			}
		}
		#endregion
    }
}
