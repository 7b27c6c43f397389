/*
 * Declares the audit state and audit-window option enums, plus a mutable holder of state, action
 * and opinion that starts as no state, agree and an empty opinion.
 */
using System;
using UFIDA.U8.Audit.BusinessInfo;

namespace UFIDA.U8.Audit.ServiceProxy
{

	/// <summary>
	/// 审核状态常量定义
	/// </summary>
	public enum AuditStateFlags : short 
    {
        None = 0,
        Interaction = 1,
    }

	/// <summary>
	/// 审核界面显示方式常量定义
	/// </summary>
	public enum AuditUIItemFlags : short 
    {
        None = 0,
        /// <summary>
        /// Each value is a separate bit, so options combine with OR and are tested with AND.
        /// </summary>
        AgreeButton = 1,
        DisagreeButton = 2,
        AbandonButton = 4,
        CheckedBatch = 8,
        CheckedInteraction = 16,
    }

    /// <summary>
    /// 审核辅助类
    /// </summary>
    public class AuditAccessory 
    {
        public AuditStateFlags State = AuditStateFlags.None;
	    public UFIDA.U8.Audit.BusinessInfo.AuditAction Action = BusinessInfo.AuditAction.AuditAgree;    
        public string Opinion = string.Empty;

    }
	
}
