/*
 * Delivers state notifications by opening a states subscription on the current session's map view
 * client. The inherited OnNotificationAsync and OnClosedAsync handlers are passed as its
 * callbacks.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.MapView.Client.Models;
using Ixdalin.MapView.Core.Authorization;
using Ixdalin.MapView.Core.Policies;
using Serilog;

namespace Ixdalin.MapView.Core.Notifications
{
    public class StatesNotification : NotificationService<State>, IStatesNotification, IModuleService
    {
        private readonly ISessionProvider _sessionProvider;

        public StatesNotification(IMapViewPolicy policy, ISessionProvider sessionProvider)
            : base(policy)
        {
            _sessionProvider = sessionProvider;
        }

        /// <summary>
        /// The session is read on each call, so a new subscription binds to whichever session is
        /// current; the base class receives the returned handle.
        /// </summary>
        protected override async Task<IAsyncDisposable> CreateSubscriptionAsync(CancellationToken cancellationToken)
        {
            var session = _sessionProvider.GetCurrentSession();
            return await session.MapViewClient.SubscribeStatesAsync(OnNotificationAsync, OnClosedAsync, cancellationToken);
        }

        private static readonly ILogger _logger = Log.ForContext<StatesNotification>();
    }
}
