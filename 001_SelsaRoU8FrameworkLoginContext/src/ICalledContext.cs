/*
 * Declares one read-write property holding a CalledContext instance.
 */
namespace SelsaRo.U8.Framework.LoginContext
{
    public interface ICalledContext
    {
        CalledContext calledContext
        {
            get;
            set;
        }
	}
}
