// Stand-in for the logging switch of the client's compact WCF message encoder
// (UFIDA.U8.Framework.CompactMessageEncoder), which is not in the repository: the client's tracing
// sets it ("True"/"False") and the encoder reads it to decide whether to log the messages it encodes.
namespace UFIDA.U8.Framework.CompactMessageEncoder
{
    public static class CompactMessageLogFlag
    {
        public static string IsWriteLogFlag { get; set; }
    }
}
