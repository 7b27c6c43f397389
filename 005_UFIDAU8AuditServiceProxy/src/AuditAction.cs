namespace UFIDA.U8.Audit.BusinessInfo
{
    /// <summary>
    /// What the auditor decided; the batch-audit dialog's agree, disagree and abandon buttons set
    /// it, and the proxy reports it as the "action" value (Int16).
    /// </summary>
    public enum AuditAction : short
    {
        AuditAgree = 1,
        AuditDisagree = 2,
        AuditAbandon = 3,
    }
}
