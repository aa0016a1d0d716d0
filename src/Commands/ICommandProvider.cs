/*
 * Returns, asynchronously, the command descriptors available for a device id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Commands
{
    public interface ICommandProvider
    {
        Task<IEnumerable<CommandDescriptor>> GetCommandsByDeviceId(string id);
    }
}
