/*
 * Keeps an entity's physical table references and the join relations between them, and reads and
 * writes them as a BaseSetting XML block. AddTable and AddRelation set the owning entity as each
 * item's Owner and then report the addition through OnTableAdd or OnRelationAdd. Tables also get
 * their alias-change events wired to the entity's handlers. The XPath, the secondary-development
 * item list, the project number and the include flag are not stored here; they are read from and
 * written to the entity. Deserialize fills the lists first from the XML children and then from the
 * entity's secondary-development items that match the Tables/Table and Relations/Relation paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [KnownType(typeof(List<SecDevItem>))]
    [KnownType(typeof(PhysicsTableRef))]
    [KnownType(typeof(PhysicsTableRelation))]
    [DataContract()]
    public class EntityBaseSetting : IXmlFormatter
    {
        /// <summary>
        /// Table references in insertion order. Aliases are kept unique (trimmed, case-insensitive)
        /// by AddTable, not by the list itself.
        /// </summary>
        private List<PhysicsTableRef> _alTables;
        /// <summary>
        /// Relations in insertion order. AddRelation keeps them unique in either direction.
        /// </summary>
        private List<PhysicsTableRelation> _alRelations;
        /// <summary>
        /// The owning entity, fixed at construction. It supplies the XPath and
        /// secondary-development values and receives every add and remove notification.
        /// </summary>
        private Entity _owner;

        [DataMember()]
        public List<PhysicsTableRef> Tables
        {
            // Returns the live list. Entries added through it directly do not get the Owner, the
            // alias event wiring or the OnTableAdd call that AddTable performs.
            get { return _alTables; }
        }
        [DataMember()]
        public List<PhysicsTableRelation> Relations
        {
            // Live list as well; direct additions skip the Owner assignment and OnRelationAdd done
            // by AddRelation.
            get { return _alRelations; }
        }
        #region IXmlFormatter 成员

        /// <summary>
        /// Reports the entity as owner. The setter throws because the owner is fixed by the
        /// constructor.
        /// </summary>
        IXmlFormatter IXmlFormatter.Owner
        {//只允许get
            get { return _owner; }
            set { throw new NotSupportedException("Error EntityBaseSetting Owner.Set invoke!"); }
        }
        [DataMember()]
        string IXmlFormatter.XPath
        {
            // The path is fetched from the entity on every read, so the table and relation paths
            // built below always follow the entity's current base-setting path.
            get { return _owner.GetBaseSettingXPath(); }
            set { throw new NotSupportedException("EntityBaseSetting::IXmlFormatter.XPath.Set"); }
        }
        [DataMember()]
        List<SecDevItem> IXmlFormatter.SecDevItems
        {
            get
            {
                // Delegates to the entity, so the base setting and the entity share one item list;
                // Deserialize searches this list for table and relation items.
                return (_owner as IXmlFormatter).SecDevItems;
            }
            set
            {
                (_owner as IXmlFormatter).SecDevItems = value;
            }
        }
        [DataMember()]
        string IXmlFormatter.SecDevProjectNo
        {
            get
            {
                return (_owner as IXmlFormatter).SecDevProjectNo;
            }
            set
            {
                (_owner as IXmlFormatter).SecDevProjectNo = value;
            }
        }


        [DataMember()]
        bool IXmlFormatter.IncludeSecDevInfo
        {
            get
            {
                // Serialize reads this flag, so whether secondary-development tables and relations
                // are written is decided by the entity's setting.
                return (_owner as IXmlFormatter).IncludeSecDevInfo;
            }
            set
            {
                (_owner as IXmlFormatter).IncludeSecDevInfo = value;
            }
        }


        #endregion
        /// <summary>
        /// Internal, so only the entity's assembly creates it; both lists start empty.
        /// </summary>
        internal EntityBaseSetting(Entity owner)
        {
            _alTables = new List<PhysicsTableRef>();
            _alRelations = new List<PhysicsTableRelation>();
            _owner = owner;
        }
        #region Table管理
        /// <summary>
        /// 添加表(该方法可以添加系统内部的表，也可以添加通过ObjMetaUtil.LoadOtherPhysicsTable添加的外部表)
        /// </summary>
        /// <param name="table"></param>
        public void AddTable(PhysicsTableRef table)
        {
            // Passes an empty project number. PhysicsTableRef treats a blank value as unset, so
            // once Owner is assigned its project number reads through to the entity's.
            this.AddTable(table, "");
        }
        /// <summary>
        /// 添加表(该方法可以添加系统内部的表，也可以添加通过ObjMetaUtil.LoadOtherPhysicsTable添加的外部表)
        /// </summary>
        /// <param name="table"></param>
        public void AddTable(PhysicsTableRef table, string curProjectNo)
        {
            // Aliases are compared trimmed and case-insensitively. For example, adding " main "
            // when "Main" exists throws before anything changes.
            if (this.ContainsTable(table.Alias)) throw new Exception(string.Format("the PhysicsTableRef of alias is '{0}' is exist!", table.Alias));
            // A null project number leaves the table's own value untouched, while "" overwrites it
            // with a blank that falls back to the owner.
            if (curProjectNo != null)
                (table as IXmlFormatter).SecDevProjectNo = curProjectNo;
            _alTables.Add(table);
            (table as IXmlFormatter).Owner = _owner;
            // Lets the entity veto or react to a later alias rename. RemoveTable unhooks these
            // same handlers.
            table.AliasChanging += _owner.Table_AiasChanging;
            table.AliasChanged += _owner.Table_AiasChanged;
            // The entity is notified only after the table is in the list and fully attached.
            _owner.OnTableAdd(table);
        }
        /// <summary>
        /// 添加表（此方法可以添加新的系统内部的表，可以直接为BaseSetting添加新的自定义表，而不需要调用ObjMetaUtil.LoadOtherPhysicsTable来预先导入）
        /// </summary>
        public void AddTable(string alias, string tableId, string tableName, TableTypeEnum type)
        {
            this.AddTable(alias, tableId, tableName, type, "");
        }
        /// <summary>
        /// 添加表
        /// </summary>
        /// <param name="alias"></param>
        /// <param name="tableId"></param>
        /// <param name="tableName"></param>
        /// <param name="type"></param>
        public void AddTable(string alias, string tableId, string tableName, TableTypeEnum type, string curProjectNo)
        {
            // Builds a new reference and goes through the checked overload, so a duplicate alias
            // throws before the table is created in the list.
            this.AddTable(new PhysicsTableRef(alias, tableId, tableName, type), curProjectNo);
        }
        /// <summary>
        /// 按指定别名移除表
        /// </summary>
        /// <param name="alias"></param>
        public void RemoveTable(string alias)
        {
            // When no table has the alias, null is passed on to the overload below.
            PhysicsTableRef tableForRemove = this.GetTableByAlias(alias);
            this.RemoveTable(tableForRemove);
        }
        public void RemoveTable(PhysicsTableRef table)
        {
            // A null table skips the unhooking, but the lines below still run: removing null
            // changes nothing and OnTableRemove still receives null.
            if (table != null)
            {
                table.AliasChanging -= _owner.Table_AiasChanging;
                table.AliasChanged -= _owner.Table_AiasChanged;
                (table as IXmlFormatter).Owner = null;
            }
            _alTables.Remove(table);
            _owner.OnTableRemove(table);
        }
        /// <summary>
        /// 按指定别名查找表
        /// </summary>
        /// <param name="alias"></param>
        /// <returns></returns>
        public PhysicsTableRef GetTableByAlias(string alias)
        {
            if (alias == null) return null;
            // Both the query and the stored aliases are lowered and trimmed, so "Main " and "main"
            // find the same table; a null alias finds nothing.
            alias = alias.ToLower().Trim();
            foreach (PhysicsTableRef table in _alTables)
            {
                if (table.Alias.ToLower().Trim() == alias.Trim()) return table;
            }
            return null;
        }
        public PhysicsTableRef GetMainTable()
        {
            foreach (PhysicsTableRef table in _alTables)
            {
                // Returns the first MainTable in insertion order, or null when there is none.
                if (table.Type == TableTypeEnum.MainTable) return table;
            }
            return null;
        }
        /// <summary>
        /// Matches the physical table name rather than the alias, so several aliased references to
        /// one table can come back. A null name gives an empty array.
        /// </summary>
        public PhysicsTableRef[] GetTablesByTableName(string tableName)
        {
            if (tableName == null) return new PhysicsTableRef[0];
            tableName = tableName.ToLower().Trim();
            List<object> al = new List<object>();
            foreach (PhysicsTableRef table in _alTables)
            {
                if (table.TableName.ToLower().Trim() == tableName)
                {
                    al.Add(table);
                }
            }
            PhysicsTableRef[] result = new PhysicsTableRef[al.Count];
            // Copying the object list into a PhysicsTableRef array works through array covariance,
            // because every element added is a PhysicsTableRef.
            al.CopyTo(result);
            return result;
        }
        public PhysicsTableRef[] GetAllTable()
        {
            // Returns a snapshot; changing the array does not change the stored list.
            PhysicsTableRef[] result = new PhysicsTableRef[_alTables.Count];
            _alTables.CopyTo(result);
            return result;
        }
        public bool ContainsTable(string alias)
        {
            return this.GetTableByAlias(alias) != null;
        }
        public bool ContainsTable(PhysicsTableRef table)
        {
            // Uses PhysicsTableRef.Equals, which compares Alias and TableID exactly. This is
            // stricter than the trimmed, case-insensitive alias check above.
            return _alTables.Contains(table);
        }
        #endregion
        #region Relation管理
        public void AddRelation(PhysicsTableRelation relation)
        {
            this.AddRelation(relation, "");
        }
        public void AddRelation(PhysicsTableRelation relation, string curProjectNo)
        {
            // ContainsRelation also matches the reversed direction, so adding B.y→A.x when A.x→B.y
            // exists throws.
            if (this.ContainsRelation(relation)) throw new Exception("the relation is exist!");
            if (curProjectNo != null)
                (relation as IXmlFormatter).SecDevProjectNo = curProjectNo;
            (relation as IXmlFormatter).Owner = _owner;
            _alRelations.Add(relation);
            // The entity is notified after the relation has its Owner and is in the list.
            _owner.OnRelationAdd(relation);
        }
        public void RemoveRelation(PhysicsTableRelation relation)
        {
            _alRelations.Remove(relation);
            (relation as IXmlFormatter).Owner = null;
            // The entity is told of the removal after the Owner link is cleared.
            _owner.OnRelationRemove(relation);
        }
        public void RemoveRelation(string tableAlias, string columnName, string referenceTableAlias, string referenceColumnName)
        {
            // If any of the four names is null, the call does nothing.
            if (tableAlias == null || columnName == null || referenceTableAlias == null || referenceColumnName == null) return;
            tableAlias = tableAlias.Trim().ToLower();
            columnName = columnName.Trim().ToLower();
            referenceTableAlias = referenceTableAlias.Trim().ToLower();
            referenceColumnName = referenceColumnName.Trim().ToLower();
            // Matches are collected first, because removing from _alRelations inside its own
            // foreach would invalidate the enumerator.
            List<PhysicsTableRelation> alForRemove = new List<PhysicsTableRelation>();
            foreach (PhysicsTableRelation r in _alRelations)
            {
                // Only the forward direction matches here, using trimmed, case-insensitive names.
                // A relation stored as B.y→A.x is not removed by asking for A.x→B.y.
                if (r.TableName.Trim().ToLower() == tableAlias
                    && r.ColumnName.Trim().ToLower() == columnName
                    && r.ReferenceTableName.Trim().ToLower() == referenceTableAlias
                    && r.ReferenceColumnName.Trim().ToLower() == referenceColumnName)
                {
                    alForRemove.Add(r);
                }
            }
            foreach (PhysicsTableRelation r in alForRemove)
            {
                // Entries removed here keep their Owner and are not reported through
                // OnRelationRemove, unlike RemoveRelation(relation).
                _alRelations.Remove(r);
            }
        }
        public void RemoveRelation(string tableAlias)
        {
            // The lookup returns a fresh array, empty for a null alias, so removing each relation
            // does not disturb this loop, and every removal notifies the entity.
            PhysicsTableRelation[] rels = this.GetRelationByTableAlias(tableAlias);
            if (rels != null)
            {
                foreach (PhysicsTableRelation rel in rels)
                {
                    this.RemoveRelation(rel);
                }
            }
        }
        public PhysicsTableRelation[] GetRelationByColumnName(string tableAlias, string colName)
        {
            if (tableAlias == null || colName == null) return new PhysicsTableRelation[0];
            tableAlias = tableAlias.Trim().ToLower(); colName = colName.Trim().ToLower();
            List<PhysicsTableRelation> al = new List<PhysicsTableRelation>();
            foreach (PhysicsTableRelation r in _alRelations)
            {
                // Either end of a relation can match. For example, A.id→B.aid is found by ("b",
                // "AID") through its reference side.
                if ((r.TableName.Trim().ToLower() == tableAlias && r.ColumnName.Trim().ToLower() == colName)
                    || (r.ReferenceTableName.Trim().ToLower() == tableAlias && r.ReferenceColumnName.Trim().ToLower() == colName))
                {//两个方向都检查
                    al.Add(r);
                }
            }
            PhysicsTableRelation[] result = new PhysicsTableRelation[al.Count];
            al.CopyTo(result);
            return result;
        }
        public PhysicsTableRelation[] GetRelationByTableAlias(string alias)
        {
            if (alias == null) return new PhysicsTableRelation[0];
            alias = alias.Trim().ToLower();
            List<PhysicsTableRelation> al = new List<PhysicsTableRelation>();
            foreach (PhysicsTableRelation r in _alRelations)
            {
                // Returns every relation where the alias is on either side, compared trimmed and
                // case-insensitively.
                if (r.TableName.Trim().ToLower() == alias
                    || r.ReferenceTableName.Trim().ToLower() == alias)
                {//双向
                    al.Add(r);
                }
            }
            PhysicsTableRelation[] result = new PhysicsTableRelation[al.Count];
            al.CopyTo(result);
            return result;
        }
        public PhysicsTableRelation[] GetAllRelations()
        {
            PhysicsTableRelation[] result = new PhysicsTableRelation[_alRelations.Count];
            _alRelations.CopyTo(result);
            return result;
        }
        public PhysicsTableRelation GetRelation(string tableName, string colName, string refTableName, string refColName)
        {
            // All four arguments must be non-null, since each one is trimmed without a guard.
            tableName = tableName.Trim().ToLower();
            colName = colName.Trim().ToLower();
            refTableName = refTableName.Trim().ToLower();
            refColName = refColName.Trim().ToLower();
            foreach (PhysicsTableRelation t in _alRelations)
            {
                if (t.TableName.Trim().ToLower() == tableName
                    && t.ColumnName.Trim().ToLower() == colName
                    && t.ReferenceTableName.Trim().ToLower() == refTableName
                    && t.ReferenceColumnName.Trim().ToLower() == refColName)
                {
                    return t;
                }
                // Also accepts the relation stored in the opposite direction; the first match in
                // list order is returned.
                if (t.TableName.Trim().ToLower() == refTableName
                    && t.ColumnName.Trim().ToLower() == refColName
                    && t.ReferenceTableName.Trim().ToLower() == tableName
                    && t.ReferenceColumnName.Trim().ToLower() == colName)
                {
                    return t;
                }
            }
            return null;
        }
        public bool ContainsRelation(PhysicsTableRelation relation)
        {
            foreach (PhysicsTableRelation r in _alRelations)
            {
                // Names are compared exactly, with no trimming or case folding. A.x→B.y and
                // B.y→A.x count as the same relation, but "a".x→B.y does not match A.x→B.y.
                if ((relation.TableName == r.TableName
                    && relation.ColumnName == r.ColumnName
                    && relation.ReferenceTableName == r.ReferenceTableName
                    && relation.ReferenceColumnName == r.ReferenceColumnName)
                    || (relation.TableName == r.ReferenceTableName
                        && relation.ColumnName == r.ReferenceColumnName
                        && relation.ReferenceTableName == r.TableName
                        && relation.ReferenceColumnName == r.ColumnName))//两个方向都需判断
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
            // Only the root element is passed on, and its name is not checked; Deserialize reads
            // the Tables and Relations children of whatever root it receives.
            XDocument xdoc = XDocument.Parse(xml);
            this.Deserialize(xdoc.Root);
        }
        public void Deserialize(XElement node)
        {
            // The base setting itself is the owner context given to SecDevUtil, so paths and items
            // resolve through the entity.
            IXmlFormatter owner = this;
            string tablesXPath = GetTableRefXPath();
            string relationsXPath = GetRelationXPath();

            // The existing lists are not cleared, so reading into a non-empty setting throws as
            // soon as an alias repeats.
            foreach (XElement n in node.Elements())
            {
                if (n == null) continue;
                if (n.Name == "Tables")
                {
                    foreach (XElement nChild in n.Elements())
                    {
                        if (nChild.Name != "Table") continue;
                        PhysicsTableRef r = new PhysicsTableRef();
                        IXmlFormatter t_undev = r;
                        SecDevUtil.Deserialize(t_undev, owner, tablesXPath, nChild);
                        // Added with an empty project number, so the table's project number falls
                        // back to the entity's.
                        this.AddTable(r);
                    }
                }
                else if (n.Name == "Relations")
                {
                    foreach (XElement nChild in n.Elements())
                    {
                        if (nChild.Name != "Relation") continue;
                        PhysicsTableRelation r = new PhysicsTableRelation();
                        IXmlFormatter t_undev = r;
                        SecDevUtil.Deserialize(t_undev, owner, relationsXPath, nChild);
                        this.AddRelation(r);
                    }
                }
            }

            // After the XML entries, secondary-development items at the table path are added with
            // their own project number. An item whose alias duplicates an XML table makes AddTable
            // throw.
            SecDevItem[] itemTables = SecDevUtil.FindByXPath(owner.SecDevItems, tablesXPath);
            foreach (SecDevItem items in itemTables)
            {
                PhysicsTableRef r = new PhysicsTableRef();
                IXmlFormatter t_undev = r;
                SecDevUtil.Deserialize(t_undev, owner, tablesXPath, items.ContentXml);
                this.AddTable(r, items.ProjectNo);
            }

            SecDevItem[] itemRelas = SecDevUtil.FindByXPath(owner.SecDevItems, relationsXPath);
            foreach (SecDevItem items in itemRelas)
            {
                PhysicsTableRelation r = new PhysicsTableRelation();
                IXmlFormatter t_undev = r;
                SecDevUtil.Deserialize(t_undev, owner, relationsXPath, items.ContentXml);
                // Relations from secondary-development items keep the item's project number; a
                // relation duplicating an existing one in either direction throws.
                this.AddRelation(r, items.ProjectNo);
            }
        }
        public string Serialize()
        {
            IXmlFormatter owner = this;
            string xmlTables = "";
            string tablesXPath = GetTableRefXPath();
            foreach (PhysicsTableRef r in _alTables)
            {
                bool isSecDev = false;
                string curXml = SecDevUtil.Serialize(r, owner, tablesXPath, ref isSecDev);
                // Non-secondary-development entries are always written; secondary-development ones
                // are written only when the entity's IncludeSecDevInfo is true.
                if ((isSecDev && owner.IncludeSecDevInfo) || !isSecDev)
                {
                    xmlTables += curXml;
                }
            }
            string xmlRelations = "";
            string relationsXPath = GetRelationXPath();
            foreach (PhysicsTableRelation r in _alRelations)
            {
                bool isSecDev = false;
                string curXml = SecDevUtil.Serialize(r, owner, relationsXPath, ref isSecDev);
                if ((isSecDev && owner.IncludeSecDevInfo) || !isSecDev)
                {
                    xmlRelations += curXml;
                }
            }

            // The block's element names are the ones Deserialize looks for, so
            // Deserialize(Serialize()) reads the same structure back.
            return string.Format(@"<BaseSetting><Tables>
{0}</Tables><Relations>
{1}</Relations></BaseSetting>", xmlTables, xmlRelations);
        }


        private string GetTableRefXPath()
        {
            // For example, if the entity's base-setting path is "X", tables are addressed as
            // "X/Tables/Table".
            return (this as IXmlFormatter).XPath + "/Tables/Table";
        }

        private string GetRelationXPath()
        {
            return (this as IXmlFormatter).XPath + "/Relations/Relation";
        }
        #endregion
    }
}
