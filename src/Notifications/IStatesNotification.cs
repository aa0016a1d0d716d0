/*
 * State notification service where each State reaches the callback, and the connected and closed
 * callbacks default to null.
 */
using Ixdalin.MapView.Client.Models;
using System;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Notifications {
    public interface IStatesNotification : IModuleService {
        Task<IAsyncDisposable> SubscribeAsync(Func<State, Task> onState, Func<Task> onConnected = null, Func<Exception, Task> onClosed = null);
    }
}
