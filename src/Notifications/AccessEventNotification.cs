/*
 * Supplies access events to the base notification service from the access events stream of the
 * current session's Map View client. It also keeps that stream's handle so a filter can be set
 * afterwards. The base class calls CreateSubscriptionAsync on initialize and on reconnect, and
 * events and closes flow back through OnNotificationAsync and OnClosedAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.MapView.Client;
using Ixdalin.MapView.Client.Models;
using Ixdalin.MapView.Core.Authorization;
using Ixdalin.MapView.Core.Policies;
using Serilog;

namespace Ixdalin.MapView.Core.Notifications
{
    public class AccessEventNotification : NotificationService<AccessEvent>, IAccessEventsNotification
    {
        private static readonly ILogger _logger = Log.ForContext<AccessEventNotification>();
        private readonly ISessionProvider _sessionProvider;

        /// <summary>
        /// Replaced on each successful stream creation and null until the first one, so a filter
        /// can only be applied once a session was found.
        /// </summary>
        private IEventSubscription _subscription;

        /// <summary>
        /// Initializes an instance of <see cref="AccessEventNotification"/>.
        /// </summary>
        /// <param name="policy">The policy for running access events API calls.</param>
        /// <param name="sessionProvider">The applicable session provider.</param>
        public AccessEventNotification(IMapViewPolicy policy, ISessionProvider sessionProvider) : base(policy)
        {
            _sessionProvider = sessionProvider ?? throw new ArgumentNullException(nameof(sessionProvider));
        }

        public Task SetAccessEventsFilterAsync(AccessEventsFilterRequest filter)
        {
            // Throws instead of holding the filter when no stream has been created yet.
            if (_subscription is null)
                throw new ArgumentNullException(nameof(_subscription));

            return _subscription.SetFilterAsync(filter);
        }

        /// <inheritdoc/>        
        protected override async Task<IAsyncDisposable> CreateSubscriptionAsync(CancellationToken cancellationToken)
        {
            var session = _sessionProvider.GetCurrentSession();
            if (session?.MapViewClient == null)
            {
                _logger.Warning("Cannot create Map View subscription, no active session");
                // A null result tells the base service there is no stream, so it skips its
                // connected callbacks.
                return null;
            }

            _subscription = await session.MapViewClient.AccessEvents.SubscribeAsync(OnNotificationAsync, OnClosedAsync, cancellationToken);

            return _subscription;
        }
    }
}
