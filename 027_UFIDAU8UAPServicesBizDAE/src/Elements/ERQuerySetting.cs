/*
 * Holds a query definition: sort, group, condition, group-condition, row-permission and
 * child-query collections, a base setting of data sources and relations, and a row limit. It is
 * filled from XML in two ways. Deserialize appends second-development items found by XPath, tagged
 * with their project number, while DeserializeContent reads child elements by name.
 * SerializeContent writes the collections back as wrapped fragments, followed by the row limit,
 * the base setting and the inherited content. The data-source handlers keep every collection in
 * step when a source is removed or its alias changes, and ERChildQuerySetting adds a runtime SQL
 * script with two temp-table flags.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// Each collection is created once in the constructor with this setting as its owner, so the
    /// data-source handlers below can edit all of them in place.
    /// </summary>
    [KnownType(typeof(GroupItem))]
    [KnownType(typeof(RowAuthInfo))]
    [KnownType(typeof(ERQuerySettingTypeEnum))]
    [DataContract]
    [KnownType(typeof(SortItemCollection))]
    [KnownType(typeof(GroupItemCollection))]
    [KnownType(typeof(ConditionCollection))]
    [KnownType(typeof(ChildQueryCollection))]
    [KnownType(typeof(ERQueryBaseSetting))]
    [KnownType(typeof(RowAuthInfoCollection))]
    [KnownType(typeof(SortItem))]
    [KnownType(typeof(Condition))]
    public class ERQuerySetting : QuerySetting
    {
        /// <summary>
        /// -1 is set by the constructor and also stored when a TopNum attribute fails to parse;
        /// SerializeContent writes the element only for values above -1.
        /// </summary>
        private int _topNum;
        /// <summary>
        /// These fields are assigned only in the constructor and exposed through get-only
        /// properties, so callers change their contents but never replace the collections.
        /// </summary>
        private SortItemCollection _sorts;
        private GroupItemCollection _groups;
        private ConditionCollection _conditions;
        private ConditionCollection _groupConditions;
        private ChildQueryCollection _childQueries;
        private ERQueryBaseSetting _baseSetting;
        [DataMember]
        public SortItemCollection Sorts
        {
            get
            {
                return _sorts;
            }
        }

        [DataMember]
        public GroupItemCollection Groups
        {
            get
            {
                return _groups;
            }
        }

        [DataMember]
        public ConditionCollection Conditions
        {
            get
            {
                return _conditions;
            }
        }

        [DataMember]
        public ConditionCollection GroupConditions
        {
            get
            {
                return _groupConditions;
            }
        }
        [DataMember]
        public ChildQueryCollection ChildQueries
        {
            get
            {
                return _childQueries;
            }
        }

        [DataMember]
        public ERQueryBaseSetting BaseSetting
        {
            get
            {
                return _baseSetting;
            }

        }

        [DataMember]
        public int TopNum
        {
            get
            {
                return _topNum;
            }
            set
            {
                _topNum = value;
            }
        }
        /// <summary>
        /// Row-permission entries are tied to a data source through EntityAlias, not
        /// DataSourceAlias, which is the property the removal and rename handlers compare.
        /// </summary>
        private RowAuthInfoCollection _usedRowAuthInfos;
        [DataMember]
        public RowAuthInfoCollection UsedRowAuthInfos
        {
            get { return _usedRowAuthInfos; }
        }

        /// <summary>
        /// The result is decided by the first EntityRef among the data sources: CompoundQuery if
        /// its bChildQuery is true, otherwise SimpleQuery. Later EntityRefs are not looked at. For
        /// example, sources [SQL source, entity with bChildQuery=false, entity with
        /// bChildQuery=true] give SimpleQuery. With no EntityRef at all, the result is also
        /// SimpleQuery.
        /// </summary>
        [DataMember]
        public ERQuerySettingTypeEnum QuerySettingType
        {
            get
            {
                DataSourceRef[] sources = _baseSetting.GetAllDataSource();
                foreach (DataSourceRef source in sources)
                {
                    if (source is EntityRef)
                    {
                        EntityRef entityRef = source as EntityRef;
                        if (entityRef.bChildQuery == true)
                            return ERQuerySettingTypeEnum.CompoundQuery;
                        else
                            return ERQuerySettingTypeEnum.SimpleQuery;
                    }
                }
                return ERQuerySettingTypeEnum.SimpleQuery;
            }
        }

        /// <summary>
        /// Chains to the two-argument constructor, so a default instance gets the same empty
        /// collections, a TopNum of -1 and the QUERIST tag.
        /// </summary>
        public ERQuerySetting()
            : this("", "")
        { }

        /// <summary>
        /// The base receives an empty string as its middle argument. QUERIST is the same tag the
        /// child-query readers match to decide when to build an ERChildQuerySetting.
        /// </summary>
        public ERQuerySetting(string name, string description)
            : base(name, "", description)
        {
            _sorts = new SortItemCollection(this);
            _groups = new GroupItemCollection(this);
            _conditions = new ConditionCollection(this);
            _groupConditions = new ConditionCollection(this);
            _childQueries = new ChildQueryCollection(this);
            _baseSetting = new ERQueryBaseSetting(this);
            _queristName = QUERIST;
            _topNum = -1;
            // OnDataSourceRemove and DataSource_AliasChanged enumerate QueryResultTable.Columns as
            // ERQueryResultColumn, so their foreach casts rely on this result table type.
            _resultTable = new ERQueryResultTable(this);

            _usedRowAuthInfos = new RowAuthInfoCollection(this);
        }

        #region Other Override

        /// <summary>
        /// After base.Deserialize runs, each collection is filled from the second-development items
        /// whose path matches that collection's XPath. Each item's ContentXml is read into a new
        /// element, which is added together with its ProjectNo. The paths embed Name and the
        /// formatter XPath as they stand once the base call returns. Items are appended to whatever
        /// the collections already hold.
        /// </summary>
        public override void Deserialize(XElement node)
        {
            base.Deserialize(node);
            string sortXPath = this.GetSortXPath();
            string groupXPath = this.GetGroupXPath();
            string conditionXPath = this.GetConditionXPath();
            string groupConditionXPath = this.GetGroupConditionXPath();
            string authXPath = this.GetAuthXPath();
            string childQueryXPath = this.GetChildQueryXPath();

            // The collections are processed in the same order SerializeContent writes them: sorts,
            // groups, conditions, group conditions, row permissions, then child queries.
            SecDevItem[] items = SecDevUtil.FindByXPath(((IXmlFormatter)this).SecDevItems, sortXPath);
            foreach (SecDevItem item in items)
            {
                SortItem sortItem = new SortItem();
                SecDevUtil.Deserialize(sortItem, this, sortXPath, item.ContentXml);
                Sorts.Add(sortItem, item.ProjectNo);
            }
            items = SecDevUtil.FindByXPath(((IXmlFormatter)this).SecDevItems, groupXPath);
            foreach (SecDevItem item in items)
            {
                GroupItem groupItem = new GroupItem();
                SecDevUtil.Deserialize(groupItem, this, groupXPath, item.ContentXml);
                Groups.Add(groupItem, item.ProjectNo);
            }

            items = SecDevUtil.FindByXPath(((IXmlFormatter)this).SecDevItems, conditionXPath);
            foreach (SecDevItem item in items)
            {
                Condition condition = new Condition();
                SecDevUtil.Deserialize(condition, this, conditionXPath, item.ContentXml);
                Conditions.Add(condition, item.ProjectNo);
            }
            items = SecDevUtil.FindByXPath(((IXmlFormatter)this).SecDevItems, groupConditionXPath);
            foreach (SecDevItem item in items)
            {
                GroupCondition groupCondition = new GroupCondition();
                SecDevUtil.Deserialize(groupCondition, this, groupConditionXPath, item.ContentXml);
                GroupConditions.Add(groupCondition, item.ProjectNo);
            }

            items = SecDevUtil.FindByXPath(((IXmlFormatter)this).SecDevItems, authXPath);
            foreach (SecDevItem item in items)
            {
                RowAuthInfo rowAuth = new RowAuthInfo();
                SecDevUtil.Deserialize(rowAuth, this, authXPath, item.ContentXml);
                UsedRowAuthInfos.Add(rowAuth, item.ProjectNo);
            }

            items = SecDevUtil.FindByXPath(((IXmlFormatter)this).SecDevItems, childQueryXPath);
            foreach (SecDevItem item in items)
            {
                // A child query's content is parsed first so that its root querist attribute can
                // pick the concrete type. A missing attribute becomes "", which matches neither
                // known tag.
                XDocument chiildDoc = XDocument.Parse(item.ContentXml);
                string querist = "";
                if (chiildDoc.Root.Attribute(XName.Get("querist")) != null)
                    querist = chiildDoc.Root.Attribute(XName.Get("querist")).Value;
                IChildQuerySetting childSetting=null;
                // Both sides are trimmed and lowercased, so " erquerist " selects
                // ERChildQuerySetting. Any item whose querist matches neither tag is skipped
                // without an error.
                if (querist.Trim().ToLower() == ERQuerySetting.QUERIST.Trim().ToLower())
                    childSetting = new ERChildQuerySetting();
                else if (querist.Trim().ToLower() == SQLQuerySetting.QUERIST.Trim().ToLower())
                    childSetting = new SQLChildQuery();
                if (childSetting != null)
                {
                    // Unlike the other collections, child queries are read from the parsed root
                    // element rather than from the raw ContentXml string.
                    SecDevUtil.Deserialize(childSetting, this, childQueryXPath, chiildDoc.Root);
                    this.ChildQueries.Add((QuerySetting)childSetting, item.ProjectNo);
                }
            }
        }

        /// <summary>
        /// Dispatches on the exact, case-sensitive element name. Elements with any other name are
        /// ignored here. ERChildQuerySetting routes every non-Runtime element to this method.
        /// </summary>
        protected override void DeserializeContent(XElement node)
        {
            if (node == null)
                return;
            if (node.Name == XName.Get("Sorts"))
            {
                DeserializeSorts(node, this.GetSortXPath());
            }
            else if (node.Name == XName.Get("Groups"))
            {
                DeserializeGroups(node, this.GetGroupXPath());
            }
            else if (node.Name == XName.Get("Conditions"))
            {
                DeserializeConditions(node, this.GetConditionXPath());
            }
            else if (node.Name == XName.Get("GroupConditions"))
            {
                DeserializeGroupConditions(node, this.GetGroupConditionXPath());
            }
            else if (node.Name == XName.Get("RowAuthInfos"))
            {
                DeserializeRowAuthInfos(node, this.GetAuthXPath());
            }
            else if (node.Name == XName.Get("BaseSetting"))
            {
                // The base setting reads its own element directly, without the second-development
                // XPath handling used for the collections.
                this.BaseSetting.Deserialize(node);
            }
            else if (node.Name == XName.Get("ChildQueries"))
            {
                DeserializeChildQuery(node, this.GetChildQueryXPath());
            }
            else if (node.Name == XName.Get("TopNum"))
            {
                // If the value attribute is missing, TopNum keeps its current value. "10" sets 10,
                // while "abc" or a number beyond int range makes int.Parse throw, and TopNum falls
                // back to -1.
                if (node.Attribute(XName.Get("value")) != null)
                {
                    try
                    {
                        this.TopNum = int.Parse(node.Attribute(XName.Get("value")).Value);
                    }
                    catch
                    {
                        this.TopNum = -1;
                    }
                }
            }
        }
        /// <summary>
        /// Only RowAuthInfo children are read, and any other child is skipped. Entries are added
        /// without a project number, unlike the ones added in Deserialize.
        /// </summary>
        protected void DeserializeRowAuthInfos(XElement node, string xpath)
        {
            foreach (XElement _node in node.Elements())
            {
                if (_node == null)
                    continue;
                if (_node.Name != XName.Get("RowAuthInfo"))
                    continue;
                RowAuthInfo info = new RowAuthInfo();
                SecDevUtil.Deserialize(info, this, xpath, _node);
                this.UsedRowAuthInfos.Add(info);
            }
        }
        /// <summary>
        /// Reads Sort children into SortItem objects and appends them. Other element names are
        /// skipped.
        /// </summary>
        protected void DeserializeSorts(XElement node, string xpath)
        {
            foreach (XElement _node in node.Elements())
            {
                if (_node == null)
                    continue;
                if (_node.Name != XName.Get("Sort"))
                    continue;
                SortItem sort = new SortItem();
                SecDevUtil.Deserialize(sort, this, xpath, _node);
                this.Sorts.Add(sort);
            }
        }
        /// <summary>
        /// Reads Group children into GroupItem objects and appends them. Other element names are
        /// skipped.
        /// </summary>
        protected void DeserializeGroups(XElement node, string xpath)
        {
            foreach (XElement _node in node.Elements())
            {
                if (_node == null)
                    continue;
                if (_node.Name != XName.Get("Group"))
                    continue;
                GroupItem group = new GroupItem();
                SecDevUtil.Deserialize(group, this, xpath, _node);
                this.Groups.Add(group);
            }
        }
        /// <summary>
        /// Reads Condition children into Condition objects and appends them. Other element names
        /// are skipped.
        /// </summary>
        protected void DeserializeConditions(XElement node, string xpath)
        {
            foreach (XElement _node in node.Elements())
            {
                if (_node == null)
                    continue;
                if (_node.Name != XName.Get("Condition"))
                    continue;
                Condition condition = new Condition();
                SecDevUtil.Deserialize(condition, this, xpath, _node);
                this.Conditions.Add(condition);
            }
        }
        /// <summary>
        /// GroupCondition children become GroupCondition objects, which are stored in the
        /// GroupConditions ConditionCollection, separate from Conditions.
        /// </summary>
        protected void DeserializeGroupConditions(XElement node, string xpath)
        {
            foreach (XElement _node in node.Elements())
            {
                if (_node == null)
                    continue;
                if (_node.Name != XName.Get("GroupCondition"))
                    continue;
                GroupCondition condition = new GroupCondition();
                SecDevUtil.Deserialize(condition, this, xpath, _node);
                this.GroupConditions.Add(condition);
            }
        }
        /// <summary>
        /// Unlike the other readers, this one does not filter children by element name. Any child
        /// whose querist attribute matches a known tag is read, and the rest are dropped.
        /// </summary>
        protected void DeserializeChildQuery(XElement node, string xpath)
        {
            foreach (XElement _node in node.Elements())
            {
                string querist = "";
                if (_node.Attribute(XName.Get("querist")) != null)
                    querist = _node.Attribute(XName.Get("querist")).Value;
                IChildQuerySetting childSetting = null;
                if (querist.Trim().ToLower() == ERQuerySetting.QUERIST.Trim().ToLower())
                    childSetting = new ERChildQuerySetting();
                else if (querist.Trim().ToLower() == SQLQuerySetting.QUERIST.Trim().ToLower())
                    childSetting = new SQLChildQuery();
                if (childSetting != null)
                {
                    SecDevUtil.Deserialize(childSetting, this, xpath, _node);
                    this.ChildQueries.Add(childSetting);
                }
            }
        }

        private string GetChildQueryXPath()
        {
            return string.Format("{0}[@name='{1}']/ChildQueries/ChildQuery", ((IXmlFormatter)this).XPath, this.Name);
        }
        private string GetGroupConditionXPath()
        {
            return string.Format("{0}[@name='{1}']/GroupConditions/GroupCondition", ((IXmlFormatter)this).XPath, this.Name);
        }
        private string GetConditionXPath()
        {
            return string.Format("{0}[@name='{1}']/Conditions/Condition", ((IXmlFormatter)this).XPath, this.Name);
        }
        private string GetGroupXPath()
        {
            return string.Format("{0}[@name='{1}']/Groups/Group", ((IXmlFormatter)this).XPath, this.Name);
        }
        private string GetSortXPath()
        {
            return string.Format("{0}[@name='{1}']/Sorts/Sort", ((IXmlFormatter)this).XPath, this.Name);
        }
        /// <summary>
        /// This is the only path helper visible outside the class. It points at the BaseSetting
        /// element rather than at a collection item.
        /// </summary>
        internal protected string GetBaseSettingXPath()
        {
            return string.Format("{0}[@name='{1}']/BaseSetting", ((IXmlFormatter)this).XPath, this.Name);
        }
        private string GetAuthXPath()
        {
            return string.Format("{0}[@name='{1}']/RowAuthInfos/RowAuthInfo", ((IXmlFormatter)this).XPath, this.Name);
        }
        /// <summary>
        /// Each non-empty collection is serialized item by item against its own XPath, and the
        /// results are joined inside a wrapper element. An empty collection contributes nothing,
        /// not even a wrapper. If every item in a non-empty collection is filtered out, an empty
        /// wrapper such as "&lt;Sorts&gt;&lt;/Sorts&gt;" is still written.
        /// </summary>
        protected override string SerializeContent()
        {
            IXmlFormatter owner = this;
            string sortXPath = this.GetSortXPath();
            string groupXPath = this.GetGroupXPath();
            string conditionXPath = this.GetConditionXPath();
            string groupConditionXPath = this.GetGroupConditionXPath();
            string authXPath = this.GetAuthXPath();
            string childQueryXPath = this.GetChildQueryXPath();
            string baseSettingPath = this.GetBaseSettingXPath();

            string sortConent = "";
            if (Sorts.Count > 0)
            {
                foreach (SortItem sortItem in Sorts)
                {
                    IXmlFormatter formatItem = sortItem;
                    bool isDefSecDevItem = false;
                    string sorts = SecDevUtil.Serialize(formatItem, owner, sortXPath, ref isDefSecDevItem);
                    // An item is kept unless it is a second-development item and the owner has
                    // IncludeSecDevInfo off. This is the same as (not isDefSecDevItem) or
                    // IncludeSecDevInfo.
                    if ((isDefSecDevItem && owner.IncludeSecDevInfo) || !isDefSecDevItem)
                    {
                        sortConent += sorts;
                    }
                }
                sortConent = string.Format("<Sorts>{0}</Sorts>", sortConent);
            }
            string groupContent = "";
            if (Groups.Count > 0)
            {
                foreach (GroupItem groupItem in Groups)
                {
                    IXmlFormatter formatItem = groupItem;
                    bool isDefSecDevItem = false;
                    string groups = SecDevUtil.Serialize(formatItem, owner, groupXPath, ref isDefSecDevItem);
                    if ((isDefSecDevItem && owner.IncludeSecDevInfo) || !isDefSecDevItem)
                    {
                        groupContent += groups;
                    }
                }
                groupContent = string.Format("<Groups>{0}</Groups>", groupContent);
            }
            string conditionContent = "";
            if (Conditions.Count > 0)
            {
                foreach (Condition condition in Conditions)
                {
                    IXmlFormatter formatItem = condition;
                    bool isDefSecDevItem = false;
                    string conditions = SecDevUtil.Serialize(formatItem, owner, conditionXPath, ref isDefSecDevItem);
                    if ((isDefSecDevItem && owner.IncludeSecDevInfo) || !isDefSecDevItem)
                    {
                        conditionContent += conditions;
                    }
                }
                conditionContent = string.Format("<Conditions>{0}</Conditions>", conditionContent);
            }
            string groupConditionContent = "";
            if (GroupConditions.Count > 0)
            {
                foreach (GroupCondition condition in GroupConditions)
                {
                    IXmlFormatter formatItem = condition;
                    bool isDefSecDevItem = false;
                    string conditions = SecDevUtil.Serialize(formatItem, owner, groupConditionXPath, ref isDefSecDevItem);
                    if ((isDefSecDevItem && owner.IncludeSecDevInfo) || !isDefSecDevItem)
                    {
                        groupConditionContent += conditions;
                    }
                }
                groupConditionContent = string.Format("<GroupConditions>{0}</GroupConditions>", groupConditionContent);
            }
            string authContent = "";
            if (UsedRowAuthInfos.Count > 0)
            {
                foreach (RowAuthInfo rowauth in UsedRowAuthInfos)
                {
                    IXmlFormatter formatItem = rowauth;
                    bool isDefSecDevItem = false;
                    string auths = SecDevUtil.Serialize(formatItem, owner, authXPath, ref isDefSecDevItem);
                    if ((isDefSecDevItem && owner.IncludeSecDevInfo) || !isDefSecDevItem)
                    {
                        authContent += auths;
                    }
                }
                authContent = string.Format("<RowAuthInfos>{0}</RowAuthInfos>", authContent);
            }
            string childQueryContent = "";
            if (ChildQueries.Count > 0)
            {
                foreach (QuerySetting childQuery in ChildQueries)
                {
                    IXmlFormatter formatItem = childQuery;
                    bool isDefSecDevItem = false;
                    string auths = SecDevUtil.Serialize(formatItem, owner, childQueryXPath, ref isDefSecDevItem);
                    if ((isDefSecDevItem && owner.IncludeSecDevInfo) || !isDefSecDevItem)
                    {
                        childQueryContent += auths;
                    }
                }
                childQueryContent = string.Format("<ChildQueries>{0}</ChildQueries>", childQueryContent);
            }
            string topNum = "";
            // A limit of 0 is written as <TopNum value='0'/>, while -1 or below is omitted. On
            // reading back, a missing element leaves TopNum at the -1 set by the constructor.
            if (TopNum > -1)
            {
                topNum = string.Format("<TopNum value='{0}'/>",TopNum);
            }
            // The base setting and the inherited content come after all collection wrappers.
            // Changing this order changes the XML layout that readers receive.
            string baseSetting = BaseSetting.Serialize();

            return sortConent
                + groupContent
                + conditionContent
                + groupConditionContent
                + authContent
                + childQueryContent
                + topNum
                + baseSetting
                + base.SerializeContent();
        }


        #endregion Other Override
        #region Data source Operator
        /// <summary>
        /// This tag is compared, after trimming and lowercasing, with a child query's querist
        /// attribute to decide when to build an ERChildQuerySetting.
        /// </summary>
        public static string QUERIST = "ERQuerist";
        /// <summary>
        /// Raises DataSourceAdd with the added source as the event element. When no handler is
        /// attached, nothing happens.
        /// </summary>
        protected internal virtual void OnDataSourceAdd(DataSourceRef dataSource)
        {
            if (DataSourceAdd != null)
            {
                DataSourceAdd(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, (dataSource)));
            }
        }
        public event CollectionChangeEventHandler DataSourceAdd;

        /// <summary>
        /// Cascades a removal through the setting. It drops Property-type result columns, sorts and
        /// groups with the removed alias, and row permissions whose EntityAlias matches. Relations
        /// are then dropped through BaseSetting, and the event is raised last so handlers see the
        /// cleaned-up state. Alias matching is exact and case-sensitive, and columns of any other
        /// source type are kept.
        /// </summary>
        protected internal virtual void OnDataSourceRemove(DataSourceRef dataSource)
        {
            // Matches are collected before anything is removed, because removing from a collection
            // while a foreach walks it would disturb the enumeration.
            List<object> removeCols = new List<object>();
            foreach (ERQueryResultColumn qrCol in QueryResultTable.Columns)
            {
                if (qrCol.SourceType == ERColumnSourceTypeEnum.Property && qrCol.DataSourceAlias == dataSource.Alias)
                    removeCols.Add(qrCol);
            }
            foreach(ERQueryResultColumn col in removeCols)
                this.QueryResultTable.Columns.Remove(col);
            // The same list is reused for each collection. Clearing it between passes stops items
            // from one pass being removed from the next collection.
            removeCols.Clear();

            foreach (SortItem sortItem in Sorts)
            {
                if (sortItem.DataSourceAlias == dataSource.Alias)
                    removeCols.Add(sortItem);
            }
            foreach (SortItem col in removeCols)
                this.Sorts.Remove(col);
            removeCols.Clear();


            foreach (GroupItem groupItem in Groups)
            {
                if (groupItem.DataSourceAlias == dataSource.Alias)
                    removeCols.Add(groupItem);
            }
            foreach (GroupItem col in removeCols)
                this.Groups.Remove(col);
            removeCols.Clear();

            foreach (RowAuthInfo auth in this.UsedRowAuthInfos)
            {
                if (auth.EntityAlias == dataSource.Alias)
                    removeCols.Add(auth);
            }
            foreach (RowAuthInfo  auth in removeCols)
                this.UsedRowAuthInfos.Remove(auth);
            removeCols.Clear();

            this.BaseSetting.RemoveRelation(dataSource.Alias);

            if (DataSourceRemove != null)
            {
                DataSourceRemove(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, (dataSource)));
            }
        }
        public event CollectionChangeEventHandler DataSourceRemove;

        /// <summary>
        /// Raises RelationAdd with the relation as the event element. When no handler is attached,
        /// nothing happens.
        /// </summary>
        protected internal virtual void OnRelationAdd(DataSourceRelation relation)
        {
            if (RelationAdd != null)
            {
                RelationAdd(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, relation));
            }
        }
        public event CollectionChangeEventHandler RelationAdd;

        /// <summary>
        /// Raises RelationRemove with the relation as the event element. When no handler is
        /// attached, nothing happens.
        /// </summary>
        protected internal virtual void OnRelationRemove(DataSourceRelation relation)
        {
            if (RelationRemove != null)
            {
                RelationRemove(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, relation));
            }
        }
        public event CollectionChangeEventHandler RelationRemove;
        //数据源别名改变事件，改变查询中保持的引用
        public virtual void DataSource_AliasChanged(object sender, EventArgs args1)
        {
            // The args must be PropertyChangedArgs carrying a DataSourceRef and a string
            // PreviousValue. Otherwise the as-casts give null and the following lines throw
            // NullReferenceException.
            PropertyChangedArgs pargs = args1 as PropertyChangedArgs;
            DataSourceRef dataSourceRef = pargs.ChangedObject as DataSourceRef;
            string pre = pargs.PreviousValue as string;

            // This single-entry old-to-new map drives ReplaceOwner, which rewrites alias
            // references inside formula and condition text. Plain alias fields are compared
            // directly instead.
            Dictionary<string, string> names = new Dictionary<string, string>();
            names[pre] = dataSourceRef.Alias;
            RegexUtil regexUtil = new RegexUtil();
            // Property-type columns change their alias field only when it equals the old alias
            // exactly. Every other column instead has its CalcFormula passed through ReplaceOwner.
            foreach (ERQueryResultColumn resultColumn in this.QueryResultTable.Columns)
            {
                if (resultColumn.SourceType == ERColumnSourceTypeEnum.Property)
                {
                    if (pre == resultColumn.DataSourceAlias)
                        resultColumn.DataSourceAlias = dataSourceRef.Alias;
                }
                else
                {
                    resultColumn.CalcFormula = regexUtil.ReplaceOwner(resultColumn.CalcFormula, names);
                }
            }
            // Condition and group-condition text is always passed through ReplaceOwner, whichever
            // alias it refers to.
            foreach (Condition condition in this.Conditions)
            {
                condition.Content = regexUtil.ReplaceOwner(condition.Content, names);
            }
            foreach (GroupCondition condition in this.GroupConditions)
            {
                condition.Content = regexUtil.ReplaceOwner(condition.Content, names);
            }
            // Renaming "a" to "b" updates each sort, group and row-permission entry that holds
            // exactly "a". Entries with other aliases are left as they are.
            foreach (SortItem sortItem in Sorts)
            {
                if (sortItem.DataSourceAlias == pre)
                    sortItem.DataSourceAlias = dataSourceRef.Alias;
            }

            foreach (GroupItem groupItem in Groups)
            {
                if (groupItem.DataSourceAlias == pre)
                    groupItem.DataSourceAlias = dataSourceRef.Alias;
            }
            foreach (RowAuthInfo auth in this.UsedRowAuthInfos)
            {
                if (auth.EntityAlias == pre)
                    auth.EntityAlias = dataSourceRef.Alias;
            }

            // Only relations found under the old alias are visited, and both ends of each one are
            // checked. A null result skips this step entirely.
            DataSourceRelation[] relations = this.BaseSetting.GetRelationByDataSourceAlias(pre);
            if (relations != null)
            {
                foreach (DataSourceRelation relation in relations)
                {
                    if (relation.DataSourceAlias == pre)
                        relation.DataSourceAlias = dataSourceRef.Alias;
                    if (relation.ReferenceDataSourceAlias == pre)
                        relation.ReferenceDataSourceAlias = dataSourceRef.Alias;

                    // The ON expression is rewritten only when MatchOwner finds the old alias in
                    // it. JoinObjectName is compared trimmed and case-insensitively, and when it
                    // matches it is replaced whole by the new alias.
                    RelationCustomSetting rcs = relation.CustomSetting;
                    if (rcs.OnExpression != null && rcs.OnExpression.Trim() != "")
                    {
                        List<string> owners = regexUtil.MatchOwner(rcs.OnExpression);
                        if (owners.Contains(pre))
                        {
                            rcs.OnExpression = regexUtil.ReplaceOwner(rcs.OnExpression, names);
                        }
                    }
                    if (rcs.JoinObjectName != null && rcs.JoinObjectName.Trim() != "" && rcs.JoinObjectName.Trim().ToLower() == pre.Trim().ToLower())
                    {
                        rcs.JoinObjectName = dataSourceRef.Alias;
                    }
                }
            }
        }

        //数据源别名改变之前事件，如果存在重复别名，则不能改变
        public virtual void DataSource_AliasChanging(object sender, System.ComponentModel.CancelEventArgs args1)
        {
            // Vetoes a rename by throwing instead of setting Cancel on the args, so the exception
            // reaches the code that tried to change the alias.
            PropertyChangingArgs pargs = args1 as PropertyChangingArgs;
            string proposedValue = pargs.ProposedValue as string;

            if (this.BaseSetting.ContainsDataSource(proposedValue))
                throw new Exception(string.Format("the DataSourceRef of alias is '{0}' is exist , can't change!", proposedValue));
        }

        public void DataSource_Remove(object sender, CollectionChangeEventArgs args)
        {
            DataSourceRef source = (DataSourceRef)args.Element;
        }
        #endregion Data source Operator

    }

    /// <summary>
    /// A child query built on the ER query model. It adds a SQL script and two temp-table flags,
    /// which are stored in a Runtime element after the inherited content.
    /// </summary>
    [DataContract]
    public class ERChildQuerySetting : ERQuerySetting, IChildQuerySetting, IQuerySetting, IXmlFormatter
    {
        private string _sqlScript;
        [DataMember]
        public string SQLScript
        {
            get 
            {
                return _sqlScript; 
            }
            set 
            {
                _sqlScript = value; 
            }
        }
        public ERChildQuerySetting()
            : this("", "")
        {
        }
        /// <summary>
        /// The base constructor builds all ER collections first. This constructor then defaults the
        /// script to "" and both temp-table flags to false.
        /// </summary>
        public ERChildQuerySetting(string name, string description)
            : base(name, description)
        {
            this.SQLScript = "";
            UseTempTable = false;
            TempTableShared = false;
        }
        private bool _useTempTable;
        [DataMember]
        public bool UseTempTable
        {
            get { return _useTempTable; }
            set { _useTempTable = value; }
        }
        private bool _tempTableShared;
        [DataMember]
        public bool TempTableShared
        {
            get { return _tempTableShared; }
            set { _tempTableShared = value; }
        }
        /// <summary>
        /// Only the Runtime element is handled here, and every other element goes to
        /// ERQuerySetting. Convert.ToBoolean accepts "True" or "false" in any case and throws
        /// FormatException for other text; unlike TopNum, that exception is not caught. The script
        /// becomes the element's concatenated text, which is "" for an empty element.
        /// </summary>
        protected override void DeserializeContent(XElement node)
        {
            if (node == null)
                return;
            if (node.Name == XName.Get("Runtime"))
            {
                if (node.Attribute(XName.Get("useTempTable")) != null)
                {
                    this.UseTempTable = Convert.ToBoolean(node.Attribute(XName.Get("useTempTable")).Value);
                }
                if (node.Attribute(XName.Get("tempTableShared")) != null)
                {
                    this.TempTableShared = Convert.ToBoolean(node.Attribute(XName.Get("tempTableShared")).Value);
                }
                if (node.Value != null)
                {
                    this.SQLScript = node.Value;
                }
            }
            else
                base.DeserializeContent(node);
        }
        /// <summary>
        /// Runtime is appended after everything ERQuerySetting writes, so it is the last element of
        /// a child query's content.
        /// </summary>
        protected override string SerializeContent()
        {
            // The script is placed as XML-escaped element text, and the flags are written
            // with bool.ToString, as "True" or "False", which Convert.ToBoolean reads back.
            return base.SerializeContent() +
                string.Format(" <Runtime useTempTable=\"{0}\" tempTableShared=\"{1}\">{2}</Runtime>", this.UseTempTable,this.TempTableShared,XmlEncodingUtil.Encode(this.SQLScript));
        }

        #region IXmlFormatter 成员
        /// <summary>
        /// Because the class lists IXmlFormatter again, these explicit members replace the
        /// inherited interface mapping for calls made through IXmlFormatter on a child query.
        /// </summary>
        private IXmlFormatter _owner;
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
        private string _secDevProjectNo;
        [DataMember]
        string IXmlFormatter.SecDevProjectNo
        {
            // A null or blank value falls back to the owner's project number, and to "" when there
            // is no owner. For example, an own value of "  " under an owner reporting "P1" gives
            // "P1". Because the owner's getter is called, the lookup can climb through several
            // levels.
            get
            {
                if (_secDevProjectNo == null || _secDevProjectNo.Trim() == "")
                {
                    if (((IXmlFormatter)this).Owner != null)
                        return ((IXmlFormatter)this).Owner.SecDevProjectNo;
                    else
                        return "";
                }
                else
                    return _secDevProjectNo;
            }
            set
            {
                _secDevProjectNo = value;
            }
        }

        #endregion
    }
}
