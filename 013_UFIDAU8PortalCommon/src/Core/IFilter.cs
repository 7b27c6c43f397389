/*
 * Declares a predicate that returns a Boolean for a given BizMenuItem.
 */
using System;

namespace UFIDA.U8.Portal.Common.Core
{
    public interface IFilter
    {
        Boolean Filter(BizMenuItem filterItem);
    }
}
