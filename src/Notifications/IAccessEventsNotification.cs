/*
 * Access-event notification service with the module lifecycle, where subscribers get each event
 * and a filter can be set.
 */
using System;
using System.Threading.Tasks;
using Ixdalin.MapView.Client.Models;
using Ixdalin.MapView.Core.Authorization;

namespace Ixdalin.MapView.Core.Notifications {
    public interface IAccessEventsNotification : IModuleService {
        /// <summary>
        /// onConnected and onClosed default to null, so a caller may pass only the event handler.
        /// </summary>
        Task<IAsyncDisposable> SubscribeAsync(Func<AccessEvent, Task> onAccessEvent, Func<Task> onConnected = null, Func<Exception, Task> onClosed = null);
        Task SetAccessEventsFilterAsync(AccessEventsFilterRequest filter);
    }
}
