/*
 * Defines the fixed-identifier COM interface for CalledContext, so COM callers read and write
 * token, subId and TaskID only through it.
 */
namespace SelsaRo.U8.Framework.LoginContext
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("1EB82D80-C233-373B-A323-79AD055818E2")]
    public interface _CalledContext
    {
        string token
        {
            get;
            set;
        }
        string subId
        {
            get;
            set;
        }
        string TaskID
        {
            get;
            set;
        }

    }
}
