/*
 * Holds the business settings shared by every column cell type and folds column customisation into
 * them. MergeCustomInfo copies the current values into MetaColumnInfo on the first merge, then
 * only tightens them. It raises BusinessChanged through Apply and, when asked, BusinessCustomized.
 * Reset copies the snapshot back and applies again, and subclasses extend both methods and call
 * the base versions.
 */
using System;
using System.ComponentModel;

namespace UFIDA.U8.Edit.Data
{
    public class BusinessInfo
    {
        /// <summary>
        /// 单元格业务信息已修改事件。
        /// </summary>
        public event EventHandler BusinessChanged;

        public event EventHandler BusinessCustomized;

        /// <summary>
        /// 获取是否为空。
        /// </summary>
        public bool NullAble { get; set; }

        /// <summary>
        /// 数据长度。
        /// </summary>
        public int MaxLenght { get; set; }

        /// <summary>
        /// 获取列是否只读。
        /// </summary>
        public bool Readonly { get; set; }

        /// <summary>
        /// 获取列默认值。
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// 获取列显示文本。
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 获取列是否能设置为0
        /// </summary>
        public bool AllowZero { get; set; }

        /// <summary>
        /// 应用改变。
        /// </summary>
        public void Apply()
        {
            // Raised by MergeCustomInfo and Reset, and by any caller that changes the properties
            // directly and wants listeners to re-read them.
            if (this.BusinessChanged != null)
                this.BusinessChanged(this, EventArgs.Empty);
        }

        public void NotifyCustomization()
        {
            if (this.BusinessCustomized != null)
                this.BusinessCustomized(this, EventArgs.Empty);
        }

        public ColumnCustomInfo CustomColumnInfo { get; set; }

        /// <summary>
        /// 元数据信息
        /// </summary>
        public virtual BusinessInfo MetaColumnInfo { get; set; }

        /// <summary>
        /// 合并客户化信息，该方法会将meta信息冗余一份以便最后恢复
        /// </summary>
        /// <param name="customInfo">客户化信息</param>
        /// <param name="notifyUpdate">客户化刷新</param>
        public virtual void MergeCustomInfo(ColumnCustomInfo customInfo, bool notifyUpdate)
        {
            //若客户化信息为空直接返回
            if (customInfo == null)
                return;

            //如果meta信息为空就拷贝一份现有信息
            if (this.MetaColumnInfo == null)
                this.MetaColumnInfo = this.MemberwiseClone() as BusinessInfo;

            //根据客户化信息写入值
            if (!customInfo.AllowNull)
                this.NullAble = customInfo.AllowNull;

            // Length can only shrink the limit: with MaxLenght 50, a Length of 20 gives 20, while
            // 80 or 0 leaves 50. A MaxLenght of 0 is never changed here.
            if (customInfo.Length > 0 && customInfo.Length < this.MaxLenght)
                this.MaxLenght = customInfo.Length;

            // Customisation only turns restrictions on: NoEdit can make the column read-only and
            // AllowNull can make it required, but neither undoes a restriction that came from the
            // metadata.
            if (customInfo.NoEdit)
                this.Readonly = customInfo.NoEdit;

            // Empty strings from the customisation mean not set, so the current default and
            // caption are kept.
            if (!string.IsNullOrEmpty(customInfo.DefaultValue))
                this.DefaultValue = customInfo.DefaultValue;

            if (!string.IsNullOrEmpty(customInfo.Text))
                this.Text = customInfo.Text;

            // This only clears AllowZero; a customisation cannot re-allow zero.
            if (!customInfo.AllowZero)
                this.AllowZero = false;

            //apply修改
            this.Apply();
            // BusinessCustomized follows BusinessChanged, and only when the caller asks for it;
            // subclasses pass false here and raise it themselves after their own fields are set.
            if (notifyUpdate)
                this.NotifyCustomization();
        }

        /// <summary>
        /// 恢复客户化信息信息
        /// </summary>
        public virtual void Reset()
        {
            // Without a snapshot nothing was merged, so nothing is restored and no event is
            // raised. The snapshot is kept, so a later merge still starts from the original
            // values, and BusinessCustomized is not raised by a reset.
            if (this.MetaColumnInfo != null)
            {
                this.NullAble = this.MetaColumnInfo.NullAble;
                this.MaxLenght = this.MetaColumnInfo.MaxLenght;
                this.Readonly = this.MetaColumnInfo.Readonly;
                this.DefaultValue = this.MetaColumnInfo.DefaultValue;
                this.Text = this.MetaColumnInfo.Text;
                this.AllowZero = this.MetaColumnInfo.AllowZero;
                this.Apply();
            }
        }
    }
}
