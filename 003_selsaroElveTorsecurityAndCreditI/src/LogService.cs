namespace selsaro.ElveTor.securityAndCreditIdentity
{
    /// <summary>
    /// Process-wide switch for the security layer's logging; the portal sets it from its debug
    /// setting.
    /// </summary>
    public static class LogService
    {
        public static bool WriteLog { get; set; }
    }
}
