/*
 * Alarm notifications in two forms: per-alarm change callbacks through SubscribeAsync, and bulk
 * changes through the BulkAlarmsChanged event.
 */
using Ixdalin.Alarms.Client.Models;
using System;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Notifications {
    /// <summary>
    /// This is a synchronous handler that takes one bulk notification, unlike the Task-returning
    /// subscription callbacks.
    /// </summary>
    public delegate void BulkAlarmsChangedEventHandler(BulkAlarmsChangedNotification notification);

    public interface IAlarmsNotification : IModuleService {
        Task<IAsyncDisposable> SubscribeAsync(Func<AlarmChangeNotification, Task> onAlarm, Func<Task> onConnected = null, Func<Exception, Task> onClosed = null);
        event BulkAlarmsChangedEventHandler BulkAlarmsChanged;
    }
}
