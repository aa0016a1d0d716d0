/*
 * Asynchronous initialize and terminate steps for a module service.
 */
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core
{
    public interface IModuleService
    {
        Task InitializeAsync();
        Task TerminateAsync();
    }
}
