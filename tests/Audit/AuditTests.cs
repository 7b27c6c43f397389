using UFIDA.U8.Audit.ServiceProxy;
using Xunit;

namespace Tests.Audit
{
    // The batch-audit dialog (ShowAuditUI and the Closed report) is WPF and is followed through the
    // code; these reach the audit service through its stand-in.
    public class AuditTests
    {
        [Fact]
        public void AuditAndAbandonReturnTheServiceVerdict()
        {
            ServiceProxy proxy = new ServiceProxy();
            string result = null;
            Assert.True(proxy.Audit("V001", 1, 0, "ok", "T9", ref result));
            Assert.Equal("DP: task T9 audited by V001 (action 1, state 0): ok", result);
            // An empty key fails with the message "No key set". The same ref string is overwritten
            // by every call, so each assertion reads only the latest verdict.
            Assert.False(proxy.Abandon("", "no", 1, "T9", ref result));
            Assert.Equal("No key set", result);
            Assert.True(proxy.Abandon("V001", "undo", 1, "T9", ref result));
            Assert.Equal("DP: task T9 abandoned by V001 (state 1): undo", result);
        }

        [Fact]
        public void BatchAuditReturnsTheResultSetAndSkipsEmptyInput()
        {
            ServiceProxy proxy = new ServiceProxy();
            string xml = "unchanged";
            // Empty key input returns early and leaves the caller's ref XML exactly as it was
            // passed in.
            proxy.BatchAudit("", 1, 0, "ok", "T9", ref xml);
            Assert.Equal("unchanged", xml);
            // Each Key element gets one result carrying auditResult and isSuccess, in the input
            // order.
            proxy.BatchAudit("<Keys><Key id=\"1\" /><Key id=\"2\" /></Keys>", 2, 1, "no", "T9", ref xml);
            Assert.Equal("<ResultSet><Key id=\"1\" auditResult=\"DP: task T9 (action 2, state 1): no\" isSuccess=\"1\" />" +
                "<Key id=\"2\" auditResult=\"DP: task T9 (action 2, state 1): no\" isSuccess=\"1\" /></ResultSet>", xml);
        }
    }
}
