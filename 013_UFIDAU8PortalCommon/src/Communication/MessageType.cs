/*
 * Message type strings. MessageExchanger matches a message's Type against subscription keys by
 * string value, so publisher and subscriber must use the same value, such as
 * "Group_SelectionChanged".
 */
namespace UFIDA.U8.Portal.Common.Communication
{
    public class MessageType
    {
        public const string MSGTYPE_SampleTreeViewMessageType = "Message type in SampleTreeView";
        public const string MSGTYPE_ASSIGNGROUP = "Assign_Group";
        /// <summary>
        /// 情景
        /// </summary>
        public const string SCENARIO_SELECTIONCHANGED = "Scenario_SelectionChanged";
        public const string SCENARIO_DESELECTED = "Scenario_Deselected";
        public const string GROUP_SELECTIONCHANGED = "Group_SelectionChanged";
        public const string ENTRY_SELECTIONCHANGED = "Entry_SelectionChanged";
    }
}
