/*
 * Keeps a list of row authorization rules with lookup by property name, business object, function
 * and entity alias. All lookups trim and lower-case both sides, so " Name " matches "name". An
 * item's identity is the four values together: Insert refuses a second item with the same four,
 * and Contains, Add and AddRange all go through that check. Inserting stamps each item with this
 * collection's owner and a project number, and removing clears the item's owner. These members
 * hide the List methods rather than override them, so calls made through a List<RowAuthInfo>
 * reference skip the duplicate check and the owner handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// RowAuthInfo的泛型集合类。
    /// </summary>
    [KnownType(typeof(RowAuthInfo))]
    public class RowAuthInfoCollection : List<RowAuthInfo>
    {
        /// <summary>
        /// Given to each inserted item as its Owner. It stays null when the parameterless
        /// constructor is used.
        /// </summary>
        private IXmlFormatter _owner;

        /// <summary>
        /// 获得指定位置的RowAuthInfo。
        /// </summary>
        /// <param name="index">RowAuthInfo的索引值。</param>
        /// <returns>根据索引值表示的位置的RowAuthInfo。</returns>
        public new RowAuthInfo this[int index]
        {
            // No setter is declared here, so replacing an item by index through this type does not
            // compile. Items must be removed and inserted instead.
            get
            {
                return base[index];
            }
        }

        /// <summary>
        /// 获得集合内的RowAuthInfo中属性值和传入的属性值相等的数组形式的RowAuthInfo。
        /// </summary>
        /// <param name="propertyName">属性名。</param>
        /// <returns>集合类中RowAuthInfo对象中获得行数组权限信息。</returns>
        public RowAuthInfo[] this[string propertyName]
        {
            // Returns an empty array when nothing matches, and null only when propertyName is
            // null.
            get
            {
                return GetAuthInfos(propertyName);
            }
        }

        /// <summary>
        /// 获得集合内的RowAuthInfo中属性值和权限业务对象类型与传入的相等的行数组形式的RowAuthInfo。
        /// </summary>
        /// <param name="propertyName">属性名。</param>
        /// <param name="authBusObId">权限业务对象。</param>
        /// <returns>集合中组合属性值为属性名和权限业务对象的RowAuthInfo对象的行数组形式。</returns>
        public RowAuthInfo[] this[string propertyName, string authBusObId]
        {
            // authBusObId must not be null, since it is trimmed before the search.
            get
            {
                return GetAuthInfos(propertyName, authBusObId);
            }
        }

        /// <summary>
        /// 获得集合内的RowAuthInfo中属性值，权限业务对象类型和产生权限的操作与传入的属性相等的RowAuthInfo对象。
        /// </summary>
        /// <param name="propertyName">属性名。</param>
        /// <param name="authBusObId">权限业务对象。</param>
        /// <param name="authFunctionId">产生权限的操作。</param>
        /// <returns>集合中组合属性值为属性名，权限业务对象和功能号的RowAuthInfo对象。</returns>
        public RowAuthInfo this[string propertyName, string authBusObId, string authFunctionId]
        {
            // Several items may share these three values and differ only by alias. The first one
            // in list order is returned, or null if none matches.
            get
            {
                return GetAuthInfo(propertyName, authBusObId, authFunctionId);
            }
        }
		
        /// <summary>
        /// 获得集合内的RowAuthInfo中属性值，权限业务对象类型，功能号和实体别名与传入的相等的RowAuthInfo对象。
        /// </summary>
        /// <param name="propertyName">属性名。</param>
        /// <param name="authBusObId">权限业务对象。</param>
        /// <param name="authFunctionId">功能号。</param>
        /// <param name="entityAlias">实体别名。</param>
        /// <returns>集合中组合属性值为属性名，权限业务对象和功能号的RowAuthInfo对象。</returns>
        public RowAuthInfo this[string propertyName, string authBusObId, string authFunctionId,string entityAlias]
        {
            // Items added through Insert are unique on these four values, so at most one can
            // match.
            get
            {
                return GetAuthInfo(propertyName, authBusObId, authFunctionId,entityAlias);
            }
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        internal RowAuthInfoCollection()
        {
            _owner = null;
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="owner">拥有该集合的XML格式化器。</param>
        internal RowAuthInfoCollection(IXmlFormatter owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// 将RowAuthInfo加入到集合中。
        /// </summary>
        /// <param name="authInfo">待加入的RowAuthInfo。</param>
        public new void Add(RowAuthInfo authInfo)
        {
            // The project number is read from the item before its Owner changes. If the item
            // already has an owner, that owner's number is kept as the item's own value. A blank
            // value with no owner stays "".
            Add(authInfo, ((IXmlFormatter)authInfo).SecDevProjectNo);
        }

        /// <summary>
        /// 将RowAuthInfo加入到集合中。
        /// </summary>
        /// <param name="authInfo">待加入的RowAuthInfo。</param>
        /// <param name="curProjectNo">指定二开工程号。</param>
        public void Add(RowAuthInfo authInfo, string curProjectNo)
        {
            // Appending goes through Insert so that the duplicate check and owner stamping still
            // run.
            Insert(this.Count, authInfo, curProjectNo);
        }
		
        /// <summary>
        /// 在集合中添加一个数组类型的RowAuthInfo。
        /// </summary>
        /// <param name="authInfos">RowAuthInfo数组。</param>
        public void AddRange(RowAuthInfo[] authInfos)
        {
            // Unlike Add, every item's project number is overwritten with "", so each item then
            // inherits the number from this collection's owner.
            AddRange(authInfos, "");
        }

        /// <summary>
        /// 在集合中添加一个数组类型的RowAuthInfo。
        /// </summary>
        /// <param name="authInfos">RowAuthInfo数组。</param>
        /// <param name="curProjectNo">指定二开工程号。</param>
        public void AddRange(RowAuthInfo[] authInfos,string curProjectNo)
        {
            // A null array adds nothing. A duplicate part-way through throws and leaves the
            // earlier items already added.
            if (authInfos == null)
                return;
            foreach (RowAuthInfo authInfo in authInfos)
                Add(authInfo, curProjectNo);
        }

        /// <summary>
        /// 将RowAuthInfo插入到集合的指定位置。
        /// </summary>
        /// <param name="index">插入位置的索引值。</param>
        /// <param name="authInfo">待插入的RowAuthInfo。</param>
        public new virtual void Insert(int index, RowAuthInfo authInfo)
        {
            // Keeps the item's current project number, resolved the same way as in Add.
            Insert(index, authInfo, ((IXmlFormatter)authInfo).SecDevProjectNo);
        }

        /// <summary>
        /// 将RowAuthInfo插入到集合的指定位置。
        /// </summary>
        /// <param name="index">插入位置的索引值。</param>
        /// <param name="authInfo">待插入的RowAuthInfo。</param>
        /// <param name="curProjectNo">指定二开工程号。</param>
        public virtual void Insert(int index, RowAuthInfo authInfo, string curProjectNo)
        {
            // Duplicates are judged by the four key values, not by reference, so adding the same
            // object twice also throws.
            if (Contains(authInfo))
                throw (new Exception("the same RowAuthInfo is existed!"));
            ((IXmlFormatter)authInfo).SecDevProjectNo = curProjectNo;
            ((IXmlFormatter)authInfo).Owner = _owner;
            // The project number and Owner are written before the base insert. An out-of-range
            // index therefore throws after the item has already been changed.
            base.Insert(index, authInfo);
        }

        /// <summary>
        /// 从集合中移除指定的RowAuthInfo。
        /// </summary>
        /// <param name="authInfo">将要被移除的RowAuthInfo。</param>
        public new virtual void Remove(RowAuthInfo authInfo)
        {
            ((IXmlFormatter)authInfo).Owner = null;
            // Owner is cleared even when the item is not in the list. RowAuthInfo does not
            // override Equals, so base.Remove matches by reference, and a different object with
            // equal key values is not removed.
            base.Remove(authInfo);
        }

        /// <summary>
        /// 移除指定位置的RowAuthInfo。
        /// </summary>
        /// <param name="index">表示RowAuthInfo位置的索引值。</param>
        public new void RemoveAt(int index)
        {
            // Going through Remove makes sure the item's Owner is reset as well.
            RowAuthInfo authInfo = this[index];
            Remove(authInfo);
        }

        /// <summary>
        /// 移除集合中所有RowAuthInfo。
        /// </summary>
        public new void Clear()
        {
            // Removing from the end one item at a time resets every item's Owner without shifting
            // the remaining elements.
            while (base.Count > 0)
                RemoveAt(base.Count - 1);
        }

        /// <summary>
        /// 集合中是否已包含指定的RowAuthInfo。
        /// </summary>
        /// <param name="authInfo">待查的RowAuthInfo</param>
        /// <returns>RowAuthInfo存在返回true。</returns>
        public new bool Contains(RowAuthInfo authInfo)
        {
            // A null PropertyName makes the lookup return null, so such an item never counts as
            // present. A null business object, function or alias on authInfo throws when trimmed.
            return (this[authInfo.PropertyName, authInfo.AuthBusObId, authInfo.AuthFunctionId,authInfo.EntityAlias] != null);
        }

        /// <summary>
        /// 获得集合内的RowAuthInfo中属性值和传入的属性值相等的数组形式的RowAuthInfo。
        /// </summary>
        /// <param name="propertyName">属性名。</param>
        /// <returns>集合类中RowAuthInfo对象中获得行数组权限信息。</returns>
        private RowAuthInfo[] GetAuthInfos(string propertyName)
        {
            // A null name returns null, while a name with no matches returns an empty array.
            if (propertyName == null)
                return null;
            // Stored items are normalized the same way on every comparison. A stored item with a
            // null PropertyName makes the search throw.
            propertyName = propertyName.Trim().ToLower();
            List<RowAuthInfo> alAuthInfo = new List<RowAuthInfo>();
            foreach (RowAuthInfo authInfo in this)
            {
                if (authInfo.PropertyName.Trim().ToLower() == propertyName)
                    alAuthInfo.Add(authInfo);
            }
            // The result is a new array holding the same item references. Changing the array does
            // not change the collection, but changing an item does.
            RowAuthInfo[] authInfos = new RowAuthInfo[alAuthInfo.Count];
            alAuthInfo.CopyTo(authInfos);
            return authInfos;
        }

        /// <summary>
        /// 获得集合内的RowAuthInfo中属性值和权限业务对象类型与传入的相等的行数组形式的RowAuthInfo。
        /// </summary>
        /// <param name="propertyName">属性名。</param>
        /// <param name="authBusObId">权限业务对象。</param>
        /// <returns>集合中组合属性值为属性名和权限业务对象的RowAuthInfo对象的行数组形式。</returns>
        private RowAuthInfo[] GetAuthInfos(string propertyName, string authBusObId)
        {
            if (propertyName == null)
                return null;
            propertyName = propertyName.Trim().ToLower();
            // A null authBusObId throws here, unlike a null propertyName.
            authBusObId = authBusObId.Trim().ToLower();
            List<RowAuthInfo> alAuthInfo = new List<RowAuthInfo>();
            foreach (RowAuthInfo authInfo in this)
            {
                if (authInfo.PropertyName.Trim().ToLower() == propertyName &&
                    authInfo.AuthBusObId.Trim().ToLower() == authBusObId)
                {
                    alAuthInfo.Add(authInfo);
                }
            }
            RowAuthInfo[] authInfos = new RowAuthInfo[alAuthInfo.Count];
            alAuthInfo.CopyTo(authInfos);
            return authInfos;
        }

        /// <summary>
        /// 获得集合内的RowAuthInfo中属性值，权限业务对象类型和产生权限的操作与传入的属性相等的RowAuthInfo对象。
        /// </summary>
        /// <param name="propertyName">属性名。</param>
        /// <param name="authBusObId">权限业务对象。</param>
        /// <param name="authFunctionId">产生权限的操作。</param>
        /// <returns>集合中组合属性值为属性名，权限业务对象和功能号的RowAuthInfo对象。</returns>
        private RowAuthInfo GetAuthInfo(string propertyName, string authBusObId, string authFunctionId)
        {
            if (propertyName == null)
                return null;
            propertyName = propertyName.Trim().ToLower();
            authBusObId = authBusObId.Trim().ToLower();
            authFunctionId = authFunctionId.Trim().ToLower();
            // Linear scan in list order that stops at the first match.
            foreach (RowAuthInfo authInfo in this)
            {
                if (authInfo.PropertyName.Trim().ToLower() == propertyName &&
                    authInfo.AuthBusObId.Trim().ToLower() == authBusObId &&
                    authInfo.AuthFunctionId.Trim().ToLower() == authFunctionId)
                {
                    return authInfo;
                }
            }
            return null;
        }
		
        /// <summary>
        /// 获得集合内的RowAuthInfo中属性值，权限业务对象类型，功能号和实体别名与传入的相等的RowAuthInfo对象。
        /// </summary>
        /// <param name="propertyName">属性名。</param>
        /// <param name="authBusObId">权限业务对象。</param>
        /// <param name="authFunctionId">功能号。</param>
        /// <param name="entityAlias">实体别名。</param>
        /// <returns>集合中组合属性值为属性名，权限业务对象和功能号的RowAuthInfo对象。</returns>
        private RowAuthInfo GetAuthInfo(string propertyName, string authBusObId, string authFunctionId,string entityAlias)
        {
            if (propertyName == null)
                return null;
            propertyName = propertyName.Trim().ToLower();
            authBusObId = authBusObId.Trim().ToLower();
            authFunctionId = authFunctionId.Trim().ToLower();
            entityAlias = entityAlias.Trim().ToLower();
            // All four arguments must be non-null except propertyName, which returns null instead.
            foreach (RowAuthInfo authInfo in this)
            {
                if (authInfo.PropertyName.Trim().ToLower() == propertyName &&
                    authInfo.AuthBusObId.Trim().ToLower() == authBusObId &&
                    authInfo.AuthFunctionId.Trim().ToLower() == authFunctionId &&
                    authInfo.EntityAlias.Trim().ToLower() == entityAlias)
                {
                    return authInfo;
                }
            }
            return null;
        }
    }
}
