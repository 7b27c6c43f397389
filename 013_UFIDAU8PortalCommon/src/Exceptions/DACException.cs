/*
 * An exception type with the three usual constructors, each passing its message and inner
 * exception straight to Exception.
 */
using System;

namespace UFIDA.U8.Portal.Common.Exceptions
{
    public class DACException : Exception
    {
        public DACException()
            : base()
        {
        }

        public DACException(String message)
            : base(message)
        {
        }

        public DACException(String message, Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
