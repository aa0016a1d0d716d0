/*
 * Groups the map, access events, states and alarms notification services behind one proxy and
 * starts or stops them together. Each InitializeAsync or TerminateAsync call reads the four public
 * properties at that moment, so a service swapped in through a setter is the one started or
 * stopped.
 */
using System;
using System.Threading.Tasks;
using Serilog;

namespace Ixdalin.MapView.Core.Notifications
{
    /// <inheritdoc/>
    public class NotificationManager : INotificationProxy
    {
        private static readonly ILogger _logger = Log.ForContext<NotificationManager>();

        /// <summary>
        /// Initializes an instance of <see cref="NotificationManager"/>.
        /// </summary>
        /// <param name="states">The states notification service.</param>
        /// <param name="map">The map notification service.</param>
        /// <param name="alarms">The alarms notification service.</param>
        /// <param name="accessEvents">The access events notification service.</param>
        public NotificationManager(IMapNotification map, IStatesNotification states, IAlarmsNotification alarms, IAccessEventsNotification accessEvents)
        {
            Map = map ?? throw new ArgumentNullException(nameof(map));
            States = states ?? throw new ArgumentNullException(nameof(states));
            Alarms = alarms ?? throw new ArgumentNullException(nameof(alarms));
            AccessEvents = accessEvents??throw new ArgumentNullException(nameof(accessEvents));
        }

        /// <inheritdoc/>
        public Task InitializeAsync()
        {
            _logger.Debug("Initializing Notification Manager...");
            
            // All four start at once, each creating its own stream, and none waits for another.
            var mapTask = Map.InitializeAsync();
            var accessEventTask = AccessEvents.InitializeAsync();
            var stateTask = States.InitializeAsync();
            var alarmsTask = Alarms.InitializeAsync();

            // The combined task completes when all four finish, and it faults if any of them
            // faults while the others still run to their end.
            return Task.WhenAll(mapTask, accessEventTask,stateTask,alarmsTask);
        }

        /// <inheritdoc/>
        public Task TerminateAsync()
        {
            _logger.Debug("Terminating Notification Manager...");

            // Stopping also runs in parallel, and the returned task reports a fault from any of
            // the four.
            var mapTask = Map.TerminateAsync();
            var accessEventTask = AccessEvents.TerminateAsync();
            var stateTask = States.TerminateAsync();
            var alarmsTask = Alarms.TerminateAsync();

            return Task.WhenAll(mapTask, accessEventTask, stateTask, alarmsTask);
        }

        /// <inheritdoc/>
        public IMapNotification Map { get; set; }

        /// <inheritdoc/>
        public IAccessEventsNotification AccessEvents { get; set; }

        /// <inheritdoc/>
        public IStatesNotification States { get; set; }

        /// <inheritdoc/>

        public IAlarmsNotification Alarms { get; set; }
    }
}
