/*
 * Supplies alarm change notifications to the base notification service from the alarms client of
 * the current session. Single changes go through the base OnNotificationAsync to every subscriber.
 * Bulk changes skip the subscription list and are raised through the BulkAlarmsChanged event
 * instead.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Alarms.Client.Models;
using Ixdalin.MapView.Core.Authorization;
using Ixdalin.MapView.Core.Policies;
using Serilog;

namespace Ixdalin.MapView.Core.Notifications
{
    public class AlarmsNotification : NotificationService<AlarmChangeNotification>, IAlarmsNotification
    {
        private static readonly ILogger _logger = Log.ForContext<AlarmsNotification>();
        private readonly ISessionProvider _sessionProvider;

        public event BulkAlarmsChangedEventHandler BulkAlarmsChanged;

        public AlarmsNotification(IMapViewPolicy policy, ISessionProvider sessionProvider) : base(policy)
        {
            _sessionProvider = sessionProvider;
        }

        /// <inheritdoc/>
        protected override async Task<IAsyncDisposable> CreateSubscriptionAsync(CancellationToken cancellationToken)
        {
            var session = _sessionProvider.GetCurrentSession();
            if (session?.AlarmsClient == null)
            {
                _logger.Warning("Cannot create Alarms subscription, no active session");
                // With a null result the base service has no stream and skips its connected
                // callbacks.
                return null;
            }

            return await session.AlarmsClient.SubscribeAsync(
                OnNotificationAsync,
                OnBulkNotificationAsync,
                OnClosedAsync,
                cancellationToken);
        }

        private Task OnBulkNotificationAsync(BulkAlarmsChangedNotification notification)
        {
            // A null bulk notification is dropped, and the returned task is already complete once
            // the event handlers return.
            if (notification != null)
            {
                BulkAlarmsChanged?.Invoke(notification);
            }

            return Task.CompletedTask;
        }
    }
}
