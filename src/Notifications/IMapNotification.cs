/*
 * Map change notification service with the module lifecycle; SubscribeAsync takes a change
 * callback plus optional connected and closed callbacks.
 */
using Ixdalin.MapView.Client;
using System;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Notifications {
    public interface IMapNotification : IModuleService {
        Task<IAsyncDisposable> SubscribeAsync(Func<MapChangeNotification, Task> onMapChange, Func<Task> onConnected = null, Func<Exception, Task> onClosed = null);
    }
}
