/*
 * Holds the data-processing settings of one Function and keeps each setting's Function link in
 * step with membership. Inserting sets the link to the owning function and refuses a setting that
 * already has one, and removing clears it. Every add path ends in the three-argument Insert. These
 * members hide rather than override the List methods, so the bookkeeping runs only when the
 * collection is used through this type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [KnownType(typeof(DataProcessSetting))]
    public class DataProcessSettingCollection : List<DataProcessSetting>
    {
        #region 成员
        Function _owner;

        #endregion

        #region 属性
        public new DataProcessSetting this[int index]
        {
            get
            {
                return base[index];
            }
        }
        #endregion

        #region 构造
        internal DataProcessSettingCollection(Function owner)
        {
            _owner = owner;
        }

        #endregion

        #region Add

        public void Add(DataProcessSetting setting)
        {
            // Passes the setting's own effective project number, which may be its owner's fallback
            // value, so Insert stores that value on the setting itself.
            this.Add(setting, ((IXmlFormatter)setting).SecDevProjectNo);
        }

        public void AddRange(DataProcessSetting[] settings)
        {
            // Uses an empty project number, which overwrites each setting's own value.
            AddRange(settings, "");
        }
        #endregion

        #region Insert
        public virtual void Insert(int index, DataProcessSetting setting)
        {
            this.Insert(index, setting, ((IXmlFormatter)setting).SecDevProjectNo);
        }

        public void Add(DataProcessSetting setting, string curProjectNo)
        {
            Insert(this.Count, setting, curProjectNo);
        }

        public void AddRange(DataProcessSetting[] settings, string curProjectNo)
        {
            if (settings == null)
            {
                return;
            }
            foreach (DataProcessSetting setting in settings)
            {
                this.Add(setting, curProjectNo);
            }
        }

        public virtual void Insert(int index, DataProcessSetting setting, string curProjectNo)
        {
            if (setting == null)
            {
                throw new NullReferenceException("DataProcessSetting is null!");
            }
            if (setting.Function != null)
            {
                throw new Exception("Function of DataProcessSetting is not null!");
            }

            if (curProjectNo != null)
            {
                ((IXmlFormatter)setting).SecDevProjectNo = curProjectNo;
            }
            // The link is set only after base.Insert succeeds, so an out-of-range index leaves the
            // setting unattached.
            base.Insert(index, setting);
            setting._function = _owner;
        }
        #endregion

        public virtual void Remove(DataProcessSetting setting)
        {
            base.Remove(setting);
            setting._function = null;
        }

        public void RemoveAt(int index)
        {
            DataProcessSetting setting = this[index];
            this.Remove(setting);
        }

        public void Clear()
        {
            // Removes from the end one at a time so that Remove clears each setting's link; with
            // zero items nothing happens.
            while (this.Count > 0)
            {
                this.RemoveAt(this.Count - 1);
            }
        }

        public bool Contains(DataProcessSetting setting)
        {
            return base.Contains(setting);
        }
    }
}
