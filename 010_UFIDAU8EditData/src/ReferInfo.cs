namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 参照单元格业务信息。
    /// </summary>
    public class ReferInfo : BusinessInfo
    {
        #region 属性
        /// <summary>
        /// 参照的Id
        /// </summary>
        public string ReferenceId { get; set; }

        /// <summary>
        /// 参照参数
        /// </summary>
        public string ReferenceParameter { get; set; }

        /// <summary>
        /// 是否多选
        /// </summary>
        public bool MultiSelect { get; set; }

        /// <summary>
        /// 值字段
        /// </summary>
        public string ValueField { get; set; }

        /// <summary>
        /// 显示字段
        /// </summary>
        public string DisplayField { get; set; }

        /// <summary>
        /// 返回字段
        /// </summary>
        public string ReturnFields { get; set; }

        /// <summary>
        /// 参照元数据。
        /// </summary>
        public string ReferMetaXml { get; set; }

        /// <summary>
        /// 是否用户自定义参照
        /// </summary>
        public bool IsUserDefineData { get; set; }

        /// <summary>
        /// 是否进行自由项采集
        /// </summary>
        public bool AutoCheck { get; set; }

        /// <summary>
        /// 是否需要权限控制
        /// </summary>
        public bool CheckAuth { get; set; }

        /// <summary>
        /// 是否允许录入
        /// </summary>
        public bool AllowInput
        {
            // Manual input is allowed by default.
            get { return _allowInput; }
            set { _allowInput = value; }
        }
        private bool _allowInput = true;
        #endregion
    }
}
