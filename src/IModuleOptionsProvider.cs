/*
 * Reads and writes string option values that are keyed by option name.
 */
namespace Ixdalin.MapView.Core
{
    public interface IModuleOptionsProvider
    {
        string GetOptionValue(string name);
        void SetOptionValue(string name, string value);
    }
}
