/*
 * Stores and returns version strings keyed by topic and component.
 */
namespace Ixdalin.MapView.Core
{
    public interface IVersionRepository
    {
        void AddVersion(string topic, string component, string version);
        string GetVersion(string topic, string component);
    }
}
