/*
 * Defines ProductContext's COM interface, which exposes only the calledContext property and not
 * the key indexer.
 */
namespace SelsaRo.U8.Framework.LoginContext
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("1D7B9998-FEAC-3473-9526-B80EF61474FE")]
    public interface _ProductContext
    {
        CalledContext calledContext
        {
            get;
            set;
        }
    }
}
