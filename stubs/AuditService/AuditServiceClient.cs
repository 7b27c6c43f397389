// Stand-in for the workflow audit service's client (a remote service not in the repository): it
// answers each call from its input. A call with no key set fails; any other succeeds and
// describes what was done.
using System.Collections.Generic;

namespace UFIDA.U8.Audit.WorkListHandler
{
    public static class AuditServiceClient
    {
        public static Dictionary<string, string> Audit(string keySet, short action, short state, string opinion, string source, string taskId)
        {
            return Reply(keySet, string.Format("{0}: task {1} audited by {2} (action {3}, state {4}): {5}", source, taskId, keySet, action, state, opinion));
        }

        public static Dictionary<string, string> Abandon(string keySet, string opinion, short state, string source, string taskId)
        {
            return Reply(keySet, string.Format("{0}: task {1} abandoned by {2} (state {3}): {4}", source, taskId, keySet, state, opinion));
        }

        private static Dictionary<string, string> Reply(string keySet, string done)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            bool ok = !string.IsNullOrEmpty(keySet);
            result["auditResult"] = ok ? done : "No key set";
            result["isSuccess"] = ok.ToString();
            return result;
        }
    }
}
