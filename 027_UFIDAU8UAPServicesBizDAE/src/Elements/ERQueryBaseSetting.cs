/*
 * Keeps an entity-relation query's data source refs and relations in order and reads and writes
 * them as BaseSetting XML. Each add or remove sets the item's IXmlFormatter.Owner to the owning
 * query (or clears it) and then calls the matching OnDataSourceAdd/Remove or OnRelationAdd/Remove
 * hook on that query. Data sources also have their alias events wired to the query's handlers.
 * XPath and the customisation properties all go to the owner through the explicit interface.
 * Deserialize reads the XML items first and then the owner's SecDevItems found under the same
 * paths. Serialize writes every item but leaves out customised ones unless IncludeSecDevInfo is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// Data sources (entities and child queries) and their relations of one entity-relation
    /// query, the query's counterpart of EntityBaseSetting. Customisation data lives on the
    /// owning query and is only forwarded here. Adding, removing and renaming data sources and
    /// relations is reported to the query, which keeps its columns, conditions, sorts, groups,
    /// row auths and relations in step.
    /// </summary>
    [KnownType(typeof(List<SecDevItem>))]
    [KnownType(typeof(EntityRef))]
    [KnownType(typeof(ChildQueryRef))]
    [KnownType(typeof(DataSourceRelation))]
    [DataContract()]
    public class ERQueryBaseSetting : IXmlFormatter
    {
        /// <summary>
        /// The order items are added in is the order Serialize writes them.
        /// </summary>
        private List<DataSourceRef> _alDataSources;
        private List<DataSourceRelation> _alRelations;
        private ERQuerySetting _owner;

        [DataMember()]
        public List<DataSourceRef> DataSources
        {
            get { return _alDataSources; }
        }
        [DataMember()]
        public List<DataSourceRelation> Relations
        {
            get { return _alRelations; }
        }

        #region IXmlFormatter 成员
        /// <summary>
        /// The owner is fixed by the internal constructor, so setting it through the interface
        /// throws.
        /// </summary>
        IXmlFormatter IXmlFormatter.Owner
        {
            get { return _owner; }
            set { throw new NotSupportedException("Error ERQueryBaseSetting Owner.Set invoke!"); }
        }
        [DataMember()]
        string IXmlFormatter.XPath
        {
            // The child paths come from this one: GetDataSourceXPath and GetRelationXPath append
            // their own segments to it.
            get { return _owner.GetBaseSettingXPath(); }
            set { throw new NotSupportedException("ERQueryBaseSetting::IXmlFormatter.XPath.Set"); }
        }
        [DataMember()]
        List<SecDevItem> IXmlFormatter.SecDevItems
        {
            get { return (_owner as IXmlFormatter).SecDevItems; }
            set { (_owner as IXmlFormatter).SecDevItems = value; }
        }
        [DataMember()]
        string IXmlFormatter.SecDevProjectNo
        {
            get { return (_owner as IXmlFormatter).SecDevProjectNo; }
            set { (_owner as IXmlFormatter).SecDevProjectNo = value; }
        }
        [DataMember()]
        bool IXmlFormatter.IncludeSecDevInfo
        {
            get { return (_owner as IXmlFormatter).IncludeSecDevInfo; }
            set { (_owner as IXmlFormatter).IncludeSecDevInfo = value; }
        }
        #endregion

        /// <summary>
        /// The constructor is internal, so only the owning query's assembly creates it. Both lists
        /// start empty.
        /// </summary>
        internal ERQueryBaseSetting(ERQuerySetting owner)
        {
            _alDataSources = new List<DataSourceRef>();
            _alRelations = new List<DataSourceRelation>();
            _owner = owner;
        }

        #region DataSource管理
        public void AddDataSource(DataSourceRef dataSource)
        {
            // Passes a non-null "", so the source's project number is overwritten; only a null
            // curProjectNo leaves it unchanged.
            this.AddDataSource(dataSource, "");
        }
        /// <summary>
        /// Aliases are unique ignoring case and spaces. The query follows renames of the source
        /// (and may veto them) until it is removed.
        /// </summary>
        public void AddDataSource(DataSourceRef dataSource, string curProjectNo)
        {
            // The duplicate check runs before anything changes, so a clash leaves the lists and
            // the owner untouched. For example, "Inv " clashes with "inv".
            if (this.ContainsDataSource(dataSource.Alias)) throw new Exception(string.Format("the DataSourceRef of alias is '{0}' is exist!", dataSource.Alias));
            if (curProjectNo != null)
                (dataSource as IXmlFormatter).SecDevProjectNo = curProjectNo;
            // Steps run in order: add, set the owner, subscribe the alias events, then notify the
            // query, so the query's hook sees the source already in the list.
            _alDataSources.Add(dataSource);
            (dataSource as IXmlFormatter).Owner = _owner;
            dataSource.AliasChanging += _owner.DataSource_AliasChanging;
            dataSource.AliasChanged += _owner.DataSource_AliasChanged;
            _owner.OnDataSourceAdd(dataSource);
        }
        public void RemoveDataSource(string alias)
        {
            this.RemoveDataSource(this.GetDataSourceByAlias(alias));
        }
        /// <summary>
        /// The query then drops the columns, sorts, groups, row auths and relations that use the
        /// alias. An unknown (null) source removes nothing.
        /// </summary>
        public void RemoveDataSource(DataSourceRef dataSource)
        {
            // A source that isn't in the list returns early, with no unsubscribe and no
            // notification.
            if (dataSource == null || !_alDataSources.Remove(dataSource)) return;
            dataSource.AliasChanging -= _owner.DataSource_AliasChanging;
            dataSource.AliasChanged -= _owner.DataSource_AliasChanged;
            (dataSource as IXmlFormatter).Owner = null;
            _owner.OnDataSourceRemove(dataSource);
        }
        public DataSourceRef GetDataSourceByAlias(string alias)
        {
            if (alias == null) return null;
            // Only leading and trailing spaces are trimmed, and ToLower uses the current culture.
            // For example, " Inv" matches "inv", but "In v" doesn't.
            alias = alias.ToLower().Trim();
            foreach (DataSourceRef dataSource in _alDataSources)
            {
                if (dataSource.Alias.ToLower().Trim() == alias) return dataSource;
            }
            return null;
        }
        public DataSourceRef[] GetAllDataSource()
        {
            // Returns a copied array, so callers can remove sources while iterating it.
            return _alDataSources.ToArray();
        }
        public bool ContainsDataSource(string alias)
        {
            return this.GetDataSourceByAlias(alias) != null;
        }
        #endregion

        #region Relation管理
        public void AddRelation(DataSourceRelation relation)
        {
            this.AddRelation(relation, "");
        }
        public void AddRelation(DataSourceRelation relation, string curProjectNo)
        {
            // Unlike the alias lookups, this check compares strings exactly, so aliases that
            // differ only in case count as different relations.
            if (this.ContainsRelation(relation)) throw new Exception("the relation is exist!");
            if (curProjectNo != null)
                (relation as IXmlFormatter).SecDevProjectNo = curProjectNo;
            (relation as IXmlFormatter).Owner = _owner;
            _alRelations.Add(relation);
            _owner.OnRelationAdd(relation);
        }
        public void RemoveRelation(DataSourceRelation relation)
        {
            // A relation that isn't in the list returns early, so the query isn't notified and
            // Owner is left as it is.
            if (!_alRelations.Remove(relation)) return;
            (relation as IXmlFormatter).Owner = null;
            _owner.OnRelationRemove(relation);
        }
        /// <summary>Removes every relation that has the alias on either side.</summary>
        public void RemoveRelation(string dataSourceAlias)
        {
            // Loops over a copied array, so removing from _alRelations inside the loop doesn't
            // disturb the enumeration.
            foreach (DataSourceRelation rel in this.GetRelationByDataSourceAlias(dataSourceAlias))
            {
                this.RemoveRelation(rel);
            }
        }
        /// <summary>Relations with the alias on either side, compared ignoring case and spaces.</summary>
        public DataSourceRelation[] GetRelationByDataSourceAlias(string alias)
        {
            // A null alias gives an empty array, so RemoveRelation(string) removes nothing.
            if (alias == null) return new DataSourceRelation[0];
            alias = alias.Trim().ToLower();
            List<DataSourceRelation> al = new List<DataSourceRelation>();
            foreach (DataSourceRelation r in _alRelations)
            {
                if (r.DataSourceAlias.Trim().ToLower() == alias
                    || r.ReferenceDataSourceAlias.Trim().ToLower() == alias)
                {
                    al.Add(r);
                }
            }
            return al.ToArray();
        }
        /// <summary>A relation is a duplicate when it joins the same properties in either direction.</summary>
        public bool ContainsRelation(DataSourceRelation relation)
        {
            foreach (DataSourceRelation r in _alRelations)
            {
                // Compares in both directions: A.x→B.y and B.y→A.x count as the same relation,
                // with exact string comparison.
                if ((relation.DataSourceAlias == r.DataSourceAlias
                    && relation.PropertyName == r.PropertyName
                    && relation.ReferenceDataSourceAlias == r.ReferenceDataSourceAlias
                    && relation.ReferencePropertyName == r.ReferencePropertyName)
                    || (relation.DataSourceAlias == r.ReferenceDataSourceAlias
                        && relation.PropertyName == r.ReferencePropertyName
                        && relation.ReferenceDataSourceAlias == r.DataSourceAlias
                        && relation.ReferencePropertyName == r.PropertyName))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 序列化
        public void Deserialize(string xml)
        {
            XDocument xdoc = XDocument.Parse(xml);
            this.Deserialize(xdoc.Root);
        }
        /// <summary>
        /// Reads DataSources (Entity and ChildQuery elements) and Relations; then the items of
        /// other projects kept on the owner under the same paths, each with its project number.
        /// </summary>
        public void Deserialize(XElement node)
        {
            // Viewed through IXmlFormatter, so the SecDevItems read below are the owner's.
            IXmlFormatter owner = this;
            foreach (XElement n in node.Elements())
            {
                // Child elements other than DataSources and Relations are ignored; element names
                // are compared exactly.
                if (n.Name == "DataSources")
                {
                    foreach (XElement nChild in n.Elements())
                    {
                        // NewDataSource returns null for any name except Entity and ChildQuery, so
                        // those elements are skipped.
                        DataSourceRef r = NewDataSource(nChild.Name.LocalName);
                        if (r == null) continue;
                        SecDevUtil.Deserialize(r, owner, GetDataSourceXPath(nChild.Name.LocalName), nChild);
                        // Uses the one-argument AddDataSource, which gives the source project
                        // number "". A duplicate alias throws and stops the rest of the read.
                        this.AddDataSource(r);
                    }
                }
                else if (n.Name == "Relations")
                {
                    foreach (XElement nChild in n.Elements())
                    {
                        if (nChild.Name != "Relation") continue;
                        DataSourceRelation r = new DataSourceRelation();
                        SecDevUtil.Deserialize(r, owner, GetRelationXPath(), nChild);
                        this.AddRelation(r);
                    }
                }
            }

            // Second pass: items kept on the owner under paths such as XPath +
            // "/DataSources/Entity" are added with their own project numbers. These come after the
            // XML items, so an alias clash with them throws.
            foreach (string kind in new string[] { "Entity", "ChildQuery" })
            {
                string xpath = GetDataSourceXPath(kind);
                foreach (SecDevItem item in SecDevUtil.FindByXPath(owner.SecDevItems, xpath))
                {
                    DataSourceRef r = NewDataSource(kind);
                    SecDevUtil.Deserialize(r, owner, xpath, item.ContentXml);
                    this.AddDataSource(r, item.ProjectNo);
                }
            }
            // Relations kept on the owner are added the same way; a relation that joins the same
            // properties as one already read throws.
            foreach (SecDevItem item in SecDevUtil.FindByXPath(owner.SecDevItems, GetRelationXPath()))
            {
                DataSourceRelation r = new DataSourceRelation();
                SecDevUtil.Deserialize(r, owner, GetRelationXPath(), item.ContentXml);
                this.AddRelation(r, item.ProjectNo);
            }
        }
        public string Serialize()
        {
            IXmlFormatter owner = this;
            string xmlDataSources = "";
            foreach (DataSourceRef r in _alDataSources)
            {
                bool isSecDev = false;
                // The path depends on the runtime type: a ChildQueryRef uses "ChildQuery" and any
                // other source uses "Entity", matching the element names NewDataSource accepts.
                string curXml = SecDevUtil.Serialize(r, owner, GetDataSourceXPath(r is ChildQueryRef ? "ChildQuery" : "Entity"), ref isSecDev);
                // Non-customised items are always written; customised ones only when
                // IncludeSecDevInfo is true.
                if ((isSecDev && owner.IncludeSecDevInfo) || !isSecDev)
                {
                    xmlDataSources += curXml;
                }
            }
            string xmlRelations = "";
            foreach (DataSourceRelation r in _alRelations)
            {
                bool isSecDev = false;
                string curXml = SecDevUtil.Serialize(r, owner, GetRelationXPath(), ref isSecDev);
                if ((isSecDev && owner.IncludeSecDevInfo) || !isSecDev)
                {
                    xmlRelations += curXml;
                }
            }
            // The fragments from SecDevUtil are inserted as they are, so an empty list gives empty
            // DataSources or Relations elements.
            return string.Format("<BaseSetting><DataSources>{0}</DataSources><Relations>{1}</Relations></BaseSetting>", xmlDataSources, xmlRelations);
        }

        /// <summary>
        /// Maps an element name to a new empty ref; the caller fills it from XML.
        /// </summary>
        private static DataSourceRef NewDataSource(string elementName)
        {
            if (elementName == "Entity") return new EntityRef();
            if (elementName == "ChildQuery") return new ChildQueryRef();
            return null;
        }

        private string GetDataSourceXPath(string elementName)
        {
            // For example, if the owner's path is "Q", this gives "Q/DataSources/Entity" or
            // "Q/DataSources/ChildQuery".
            return (this as IXmlFormatter).XPath + "/DataSources/" + elementName;
        }

        private string GetRelationXPath()
        {
            // Shares its prefix with the data source paths, which is how Deserialize finds the
            // relations kept on the owner.
            return (this as IXmlFormatter).XPath + "/Relations/Relation";
        }
        #endregion
    }
}
