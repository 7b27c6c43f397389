/*
 * A List<Property> tied to an owning Entity. Its Add, Insert and Remove paths enforce unique
 * names, compared trimmed and case-insensitively, and link each property to the entity. Every
 * insert goes through Insert(index, property, projectNo), which validates, stores, sets the
 * property's entity, subscribes the owner to NameChanging and notifies the owner. Removal undoes
 * those steps in the same order. The members are declared with new rather than override, so calls
 * made through a List<Property> reference reach the base methods and skip this wiring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [KnownType(typeof(Property))]
    [KnownType(typeof(ColumnProperty))]
    [KnownType(typeof(EnumProperty))]
    [KnownType(typeof(CalcProperty))]
    public class PropertyCollection : List<Property>
    {
        /// <summary>
        /// Only a getter is exposed, so index assignment through this type does not compile.
        /// </summary>
        public Property this[Int32 index]
        {
            get
            {
                return base[index];
            }
        }

        public Property this[string name]
        {
            get
            {
                // Looks up by name, trimmed and case-insensitive. It returns null for a null name
                // or when nothing matches.
                return GetPropertyByName(name);
            }
        }

        /// <summary>
        /// The owner's NameChanging handler and insert/remove notifications are used by Insert and
        /// Remove.
        /// </summary>
        Entity _owner;
        internal PropertyCollection()
        {
            _owner = null;
        }

        internal PropertyCollection(Entity owner)
        {
            this._owner = owner;
        }

        public new void Add(Property property)
        {
            // Passes the property's own project number back to it, so the value it reports is
            // kept.
            Add(property, ((IXmlFormatter)property).SecDevProjectNo);
        }

        /// <summary>
        /// 序列化过程中调用，如果Entity中已经定义了，不再设置新的secDev
        /// </summary>
        /// <param name="property"></param>
        /// <param name="curProjectNo"></param>
        public new void Add(Property property, string curProjectNo)
        {
            Insert(this.Count, property, curProjectNo);
        }

        public new void AddRange(Property[] properties)
        {
            // A null array is a no-op. Otherwise each element goes through the full Insert checks,
            // so a duplicate throws partway and leaves the earlier elements added.
            if (properties == null)
                return;
            foreach (Property p in properties)
            {
                this.Add(p);
            }
        }
        public new void AddRange(Property[] properties, string curProjectNo)
        {
            if (properties == null)
                return;
            foreach (Property p in properties)
            {
                this.Add(p, curProjectNo);
            }
        }

        public new virtual void Insert(Int32 index, Property property)
        {
            Insert(index, property, ((IXmlFormatter)property).SecDevProjectNo);
        }

        /// <summary>
        /// 序列化过程中调用，如果Entity中已经定义了，不再设置新的secDev
        /// </summary>
        /// <param name="index"></param>
        /// <param name="property"></param>
        /// <param name="curProjectNo"></param>
        public new virtual void Insert(Int32 index, Property property, string curProjectNo)
        {
            // All checks come before any change, so a rejected property leaves the list untouched.
            // A property already linked to an entity, or a name that matches an existing one
            // ignoring case and outer spaces, throws.
            if (property == null)
                throw new NullReferenceException("Property is null!");
            if (property.Entity != null)
                throw new Exception("Entity of Property is not null!");

            if (this[property.Name] != null)
                throw new Exception(string.Format("The Property of name is '{0}' is exist!", property.Name));

            // A null project number leaves the property's SecDevProjectNo as it was.
            if (curProjectNo != null)
            {
                ((IXmlFormatter)property).SecDevProjectNo = curProjectNo;
            }

            base.Insert(index, property);
            property._entity = _owner;
            property.NameChanging += new System.ComponentModel.CancelEventHandler(_owner.Property_NameChanging);
            _owner.OnPropertyInserted(new ContainerChangeArgs(this, property, ContainerChangeArgs.ContainerActionEnum.ADD));
        }


        public new virtual void Remove(Property property)
        {
            base.Remove(property);
            property._entity = null;
            // A new delegate for the same target and method compares equal, so this detaches the
            // handler added in Insert.
            property.NameChanging -= new System.ComponentModel.CancelEventHandler(_owner.Property_NameChanging);
            _owner.OnPropertyRemoved(new ContainerChangeArgs(this, property, ContainerChangeArgs.ContainerActionEnum.DELETE));
        }

        public new void RemoveAt(Int32 index)
        {
            // Goes through Remove, so removal by index also unlinks and notifies.
            Property p = this[index];
            this.Remove(p);
        }

        public new void Clear()
        {
            while (this.Count > 0)
            {
                // Works from the end, one Remove per element, so the owner gets a removed
                // notification for each property.
                this.RemoveAt(this.Count - 1);
            }
        }

        public new bool Contains(Property property)
        {
            return base.Contains(property);
        }

        private Property GetPropertyByName(String colname)
        {
            if (colname == null)
                return null;

            colname = colname.Trim().ToLower();

            foreach (Property prop in this)
            {
                if (prop.Name.Trim().ToLower() == colname)
                {
                    return prop;
                }
            }

            return null;
        }

        #region 新代码
        /// <summary>
        /// 排序
        /// </summary>
        public new void Sort()
        {
            // Uses List.Sort with Property's default comparer.
            base.Sort();
        }

        #endregion
    }
}
