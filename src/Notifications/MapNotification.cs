/*
 * Supplies map change notifications to the base notification service from the Map View client's
 * map stream, and drops changes that this same client caused. The base OnNotificationAsync passes
 * each non-null change to the overridden NotifyModelAsync. That method compares the change's
 * context with the current client's Id before handing the change to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.MapView.Client;
using Ixdalin.MapView.Core.Authorization;
using Ixdalin.MapView.Core.Policies;
using Serilog;

namespace Ixdalin.MapView.Core.Notifications
{
    /// <inheritdoc/>
    public class MapNotification : NotificationService<MapChangeNotification>, IMapNotification
    {
        private static readonly ILogger _logger = Log.ForContext<MapNotification>();
        private readonly ISessionProvider _sessionProvider;

        /// <summary>
        /// Initializes an instance of <see cref="MapNotification"/>.
        /// </summary>
        /// <param name="policy">The policy for running map API calls.</param>
        /// <param name="sessionProvider">The applicable session provider.</param>
        public MapNotification(IMapViewPolicy policy, ISessionProvider sessionProvider) : base(policy)
        {
            _sessionProvider = sessionProvider;
        }

        /// <inheritdoc/>
        protected override async Task<IAsyncDisposable> CreateSubscriptionAsync(CancellationToken cancellationToken)
        {
            var session = _sessionProvider.GetCurrentSession();
            if (session?.MapViewClient == null)
            {
                _logger.Warning("Cannot create Map View subscription, no active session");
                return null;
            }

            return await session.MapViewClient.Map.SubscribeAsync(OnNotificationAsync, OnClosedAsync, cancellationToken);
        }

        protected override Task NotifyModelAsync(MapChangeNotification model)
        {
            var session = _sessionProvider.GetCurrentSession();
            if (session?.MapViewClient == null)
            {
                _logger.Warning("Cannot handle map change notification, no active session");
                return Task.CompletedTask;
            }

            // Echoes of this client's own changes are swallowed, so subscribers only see changes
            // made elsewhere.
            if (IsSelf(model.Context, session.MapViewClient.Id))
            {
                return Task.CompletedTask;
            }

            return base.NotifyModelAsync(model);
        }

        /// <summary>
        /// A notification is self only when its context has a ClientIdentifier key equal to selfId.
        /// For example, context {ClientIdentifier: abc} with selfId abc is self, while a null
        /// context, a missing key, or abc against selfId xyz is not, so that change is delivered.
        /// </summary>
        private static bool IsSelf(IDictionary<string, string> context, string selfId)
        {
            // Extract client identifier from notification context.
            if (context is null || !context.TryGetValue("ClientIdentifier", out var clientIdentifier))
            {
                return false;
            }

            return selfId.Equals(clientIdentifier); // Is "self" notification.     
        }
    }
}
