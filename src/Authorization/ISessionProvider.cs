/*
 * Returns the session that is current for the caller.
 */
namespace Ixdalin.MapView.Core.Authorization
{
    public interface ISessionProvider
    {
        ISession GetCurrentSession();
    }
}
