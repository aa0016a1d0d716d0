// Stand-in for the Alarms server's client, which can't be had here: one in-memory stream carries
// both single and bulk alarm changes.
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Alarms.Client.Models;
using Ixdalin.MapView.Client;

namespace Ixdalin.Alarms.Client
{
    public interface IAlarmsClient
    {
        Task<IAsyncDisposable> SubscribeAsync(
            Func<AlarmChangeNotification, Task> onAlarmChange,
            Func<BulkAlarmsChangedNotification, Task> onBulkAlarmsChange,
            Func<Exception, Task> onClosed,
            CancellationToken cancellationToken);
    }

    /// <summary>
    /// In-memory alarms client.
    /// </summary>
    public class AlarmsClient : IAlarmsClient
    {
        private readonly InMemoryStream<object> _stream = new InMemoryStream<object>();

        public Task<IAsyncDisposable> SubscribeAsync(
            Func<AlarmChangeNotification, Task> onAlarmChange,
            Func<BulkAlarmsChangedNotification, Task> onBulkAlarmsChange,
            Func<Exception, Task> onClosed,
            CancellationToken cancellationToken)
        {
            return _stream.SubscribeAsync(
                item => item is BulkAlarmsChangedNotification bulk ? onBulkAlarmsChange(bulk) : onAlarmChange((AlarmChangeNotification)item),
                onClosed,
                cancellationToken);
        }

        public Task PublishAsync(AlarmChangeNotification alarmChange) => _stream.PublishAsync(alarmChange);

        public Task PublishAsync(BulkAlarmsChangedNotification bulkAlarmsChange) => _stream.PublishAsync(bulkAlarmsChange);

        public Task CloseAsync(Exception exception) => _stream.CloseAsync(exception);
    }
}
