/*
 * Defines the COM interface, with a fixed identifier, through which AuditorContext's id and name
 * are read and written.
 */
namespace SelsaRo.U8.Framework.LoginContext
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("11FFD639-B90E-4955-8AB1-A9BD6A5F0294")]
    public interface _AuditorContext
    {
        string AuditorId
        {
            get;
            set;
        }
        string AuditorName
        {
            get;
            set;
        }

    }
}
