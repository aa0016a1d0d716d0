/*
 * Asynchronously returns descriptors for the available event types.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Events
{
    public interface IEventsProvider
    {
        Task<IEnumerable<EventTypeDescriptor>> GetEventTypes();
    }
}
