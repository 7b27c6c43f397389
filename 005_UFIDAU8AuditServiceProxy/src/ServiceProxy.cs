/*
 * Opens the BatchAudit form with the options chosen from AuditUIItemFlags. When the form closes,
 * its action, interaction flag, opinion and dialog result are packed into a ServiceProxyEventArgs
 * and raised through AfterBatchAudit, which is how callers learn the outcome. A second group of
 * methods forwards single audit, batch audit and abandon requests to the audit service clients,
 * passing the fixed "DP" argument, and hands back the result text. The event's backing delegate is
 * the class's one field and is shared by every form this proxy opens.
 */
using System;
using UFIDA.U8.Audit.BusinessInfo;
using UFIDA.U8.Audit.WorkList;
using UFIDA.U8.Audit.WorkListHandler;
using UFIDA.U8.Controls;
using System.Windows.Threading;
using System.Collections.Generic;

namespace UFIDA.U8.Audit.ServiceProxy
{
    /// <summary>
    /// Handlers receive the proxy as sender and a ServiceProxyEventArgs whose ReturnValues holds
    /// the closed form's results.
    /// </summary>
    public delegate void ServiceProxyEventHandler(object sender, ServiceProxyEventArgs e);
    
    public class ServiceProxy
    {
        #region 字段
        /// <summary>
        /// Backing list for AfterBatchAudit; it is null while nobody subscribes and is replaced
        /// atomically by the add and remove accessors.
        /// </summary>
        private ServiceProxyEventHandler _afterBatchAudit;
        #endregion

        #region 方法
        /// <summary>
        /// 弃审界面
        /// </summary>
        /// <param name="taskId">弃审记录ID</param>
	    public void ShowAuditAbandonUI(string taskId)
	    {
		    // Abandon button plus the interaction option: 4 | 16 = 20 reaches ShowAuditUI.
		    ShowAuditUI(AuditUIItemFlags.AbandonButton | AuditUIItemFlags.CheckedInteraction, taskId);
	    }

        /// <summary>
        /// 审核界面
        /// </summary>
        /// <param name="taskId">审核记录ID</param>
        public void ShowAuditSimpleUI(string taskId)
	    {
		    // Agree button plus the interaction option: 1 | 16 = 17.
		    ShowAuditUI(AuditUIItemFlags.AgreeButton | AuditUIItemFlags.CheckedInteraction, taskId);
	    }

        /// <summary>
        /// 自定义审核界面
        /// </summary>
        /// <param name="flags">AuditUIItemFlags对象</param>
        public void ShowAuditUI(AuditUIItemFlags flags, string taskId)
        {
            // The batch option is cleared before styling, so the same-opinion option is never
            // shown through this method; e.g. flags 9 (Agree | CheckedBatch) become 9 ^ 8 = 1.
            if ((flags & AuditUIItemFlags.CheckedBatch ) == AuditUIItemFlags.CheckedBatch)
            {
                // XOR clears the bit here only because the test above shows it is set; without
                // that test, XOR would set it instead.
                flags = flags ^ AuditUIItemFlags.CheckedBatch;
            }
		    BatchAudit batAuditForm = new BatchAudit(taskId);
		    // The handler is attached before Show so that closing the form reaches
		    // batAuditForm_Closed, which raises AfterBatchAudit.
		    batAuditForm.Closed += new EventHandler(batAuditForm_Closed);
		    // Options are applied before the form is shown, so it opens with only the chosen
		    // controls turned on.
		    SetBatchFormStyle(ref batAuditForm, flags);
            batAuditForm.Show();
	    }

        /// <summary>
	    /// 批量审核处理结束事件
	    /// </summary>
        public event ServiceProxyEventHandler AfterBatchAudit
        {
            // Lock-free add: combine the new handler with the list that was read, and store the
            // result only if the field still holds that list. If another thread changed the field
            // meanwhile, CompareExchange returns the newer list and the loop retries with it.
            add
            {
                ServiceProxyEventHandler expected;
                ServiceProxyEventHandler afterBatchAudit = this._afterBatchAudit;
                do
                {
                    expected = afterBatchAudit;
                    ServiceProxyEventHandler combined = (ServiceProxyEventHandler)Delegate.Combine(expected, value);
                    afterBatchAudit = System.Threading.Interlocked.CompareExchange<ServiceProxyEventHandler>(ref this._afterBatchAudit, combined, expected);
                }
                while (afterBatchAudit != expected);
            
            }
            // Same retry loop as add, using Delegate.Remove. Removing a handler that was never
            // added leaves the list unchanged, and removing the last one leaves null.
            remove
            {
                ServiceProxyEventHandler expected;
                ServiceProxyEventHandler afterBatchAudit = this._afterBatchAudit;
                do
                {
                    expected = afterBatchAudit;
                    ServiceProxyEventHandler reduced = (ServiceProxyEventHandler)Delegate.Remove(expected, value);
                    afterBatchAudit = System.Threading.Interlocked.CompareExchange<ServiceProxyEventHandler>(ref this._afterBatchAudit, reduced, expected);
                }
                while (afterBatchAudit != expected);
            }
        }

        /// <summary>
        /// 批量审核事件处理方法
        /// </summary>
        /// <param name="e"></param>
        private void OnAfterBatchAudit(ServiceProxyEventArgs e) 
        {
            // With no subscribers, the form's results are dropped without error.
            if (null != _afterBatchAudit)
            {
                _afterBatchAudit(this, e);
            }
        }

        /// <summary>
        /// 批量审核回调事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void batAuditForm_Closed(object sender, EventArgs e)
        {
				    // The sender is the form that ShowAuditUI created and wired to this handler.
				    BatchAudit batAuditForm = sender as BatchAudit;
                    ServiceProxyEventArgs serviceProxyEventArgs = new ServiceProxyEventArgs();
                    // The keys are fixed strings: subscribers read "action" and "state" as Int16,
                    // "opinion" as the form's text and "dialogresult" as bool.
                    serviceProxyEventArgs.ReturnValues.Add("action", Convert.ToInt16(batAuditForm.AuditCode));
                    // Interaction is encoded as 1 or 0, the same values as
                    // AuditStateFlags.Interaction and None.
                    serviceProxyEventArgs.ReturnValues.Add("state", batAuditForm.AuditInteraction ? Convert.ToInt16(1) : Convert.ToInt16(0));
                    serviceProxyEventArgs.ReturnValues.Add("opinion", batAuditForm.AuditOpinion);
                    // A form closed with no dialog result (null) is reported as false.
                    serviceProxyEventArgs.ReturnValues.Add("dialogresult", batAuditForm.DialogResult == null ? false : batAuditForm.DialogResult.Value);
				    OnAfterBatchAudit(serviceProxyEventArgs);
        }
        #endregion

	    #region IUAP 3.0支持方法
        
	    /// <summary>
	    /// Sends one audit request and copies the reply's "auditResult" into the ref argument. The
	    /// return value comes from parsing "isSuccess", so the reply must hold both keys and a
	    /// true/false string, or the indexer or bool.Parse throws.
	    /// </summary>
	    public bool Audit(string keySet, short action, short state, string opinion, string taskId, ref string auditResult)
	    {
            Dictionary<string, string> result = AuditServiceClient.Audit(keySet, action, state, opinion, "DP", taskId);
            string formateAuditResult = result["auditResult"];
            auditResult = formateAuditResult;
		    return bool.Parse(result["isSuccess"]);
	    }

	    /// <summary>
	    /// Builds a ResultSet XML string of five Key elements by concatenation, inserting the
	    /// values as given; success is written as 1 or 0, e.g. true gives value="1".
	    /// </summary>
	    private string BuildResultSet(string voucherId, string voucherCode, string voucherType, string auditResult, bool boolresult)
	    {
		    string resultSet = "<ResultSet>";
		    resultSet += string.Format("<Key name=\"VoucherId\" value=\"{0}\" />", voucherId);
		    resultSet += string.Format("<Key name=\"VoucherType\" value=\"{0}\" />", voucherType);
		    resultSet += string.Format("<Key name=\"VoucherCode\" value=\"{0}\" />", voucherCode);
		    resultSet += string.Format("<Key name=\"auditResult\" value=\"{0}\" />", auditResult);
		    resultSet += string.Format("<Key name=\"isSuccess\" value=\"{0}\" />", boolresult  ? "1" : "0");
		    resultSet += "</ResultSet>";
		    return resultSet;
	    }

	    /// <summary>
	    /// 批量审核
	    /// </summary>
	    /// <param name="keySetxml">待审核的任务ID集</param>
	    /// <param name="action">审核动作（同意还是不同意）</param>
	    /// <param name="state">交互状态（转审、会签、协审时使用）</param>
	    /// <param name="opinion">审核意见</param>
	    /// <param name="auditResultxml">批量审核的处理结果集（XML格式）</param>
	    public void BatchAudit(string keySetxml, short action, short state, string opinion, string taskId, ref string auditResultxml)
	    {
		    // A null or empty key set returns at once and leaves auditResultxml as the caller
		    // passed it.
		    if (string.IsNullOrEmpty(keySetxml)){
			    return;
		    }
            // Unlike Audit, this goes through AuditClient and returns the service's XML result
            // string directly, with no separate success flag.
            auditResultxml = AuditClient.AuditBatch(keySetxml, action, state, opinion, "DP", taskId);
	    }

	    /// <summary>
        /// 弃审操作
	    /// </summary>
	    /// <param name="keySet">待操作的单据ID</param>
	    /// <param name="opinion">审核意见</param>
	    /// <param name="state">交互状态（转审、会签、协审时使用）</param>
	    /// <param name="taskId">工作任务ID</param>
	    /// <param name="auditResult">处理结果执行结果简要描述</param>
	    /// <returns>是否处理成功</returns>
	    public bool Abandon(string keySet, string opinion, short state, string taskId, ref string auditResult)
	    {
            // Abandon sends no action code; its reply follows the same dictionary contract as
            // Audit, where a missing key or a non-boolean isSuccess throws.
            Dictionary<string, string> result = AuditServiceClient.Abandon(keySet , opinion, state, "DP", taskId);
            auditResult = result["auditResult"];
            return bool.Parse(result["isSuccess"]);
	    }

        #endregion
        #region 私有方法

        /// <summary>
        /// 设置自定义审核界面
        /// </summary>
        /// <param name="form">自定义审核界面BatchAudit对象</param>
        /// <param name="flags">AuditUIItemFlags对象</param>
        private void SetBatchFormStyle(ref UFIDA.U8.Audit.WorkList.BatchAudit form, AuditUIItemFlags flags)
	    {
		    // Each set bit turns on one form option, and clear bits leave the form's own defaults;
		    // e.g. flags 17 sets only IsShowAgreeBtn and IsShowInteraction.
		    if ((flags & AuditUIItemFlags.AgreeButton) == AuditUIItemFlags.AgreeButton)
		    {
			    form.IsShowAgreeBtn = true;
		    }
		    // Not reached from ShowAuditUI, which clears CheckedBatch before calling this.
		    if ((flags & AuditUIItemFlags.CheckedBatch) == AuditUIItemFlags.CheckedBatch)
		    {
			    form.IsShowSameOpinion = true;
		    }
		    if ((flags & AuditUIItemFlags.CheckedInteraction) == AuditUIItemFlags.CheckedInteraction)
		    {
			    form.IsShowInteraction = true;
		    }
		    if ((flags & AuditUIItemFlags.DisagreeButton) == AuditUIItemFlags.DisagreeButton)
		    {
			    form.IsShowDisagreeBtn = true;
		    }
		    if ((flags & AuditUIItemFlags.AbandonButton) == AuditUIItemFlags.AbandonButton)
		    {
			    form.IsShowAbandonBtn = true;
		    }
	    }

	    #endregion
    }
}
