/*
 * Declares a Boolean-returning delegate type that takes an AuthArgs value.
 */
namespace UFIDA.U8.Portal.Common.Core
{
    public delegate bool LicenceHandleDelegate(AuthArgs args);
}
