/*
 * Tests the map, states, alarms and access event notification services and the manager that groups
 * them, driving fake clients whose publishes reach subscribers directly. Each test subscribes
 * callbacks first, then calls InitializeAsync to open the stream, publishes through a client and
 * checks what reached _received. The shared FakePolicy records the messages handed to its
 * factories and the exceptions its retry policy handled, which the reconnect tests assert. Collect
 * appends under a lock on _received so callbacks arriving from a reconnect do not race the test's
 * own additions.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Alarms.Client;
using Ixdalin.Alarms.Client.Models;
using Ixdalin.MapView.Client;
using Ixdalin.MapView.Client.Models;
using Ixdalin.MapView.Core.Notifications;
using Xunit;

namespace Ixdalin.MapView.Core.Tests
{
    public class NotificationTests
    {
        /// <summary>
        /// Its identifier "self" is what the map service compares with a change's ClientIdentifier
        /// to drop the client's own changes.
        /// </summary>
        private readonly MapViewClient _client = new MapViewClient("self");
        private readonly AlarmsClient _alarmsClient = new AlarmsClient();
        private readonly FakePolicy _policy = new FakePolicy();
        /// <summary>
        /// Assigned in the constructor because a field initializer cannot use the other instance
        /// fields it needs.
        /// </summary>
        private readonly FakeSession _session;
        private readonly List<string> _received = new List<string>();

        public NotificationTests()
        {
            _session = new FakeSession(_client, _alarmsClient);
        }

        [Fact]
        public async Task MapChangesReachSubscriberExceptOwnClients()
        {
            IMapNotification notification = new MapNotification(_policy, _session);
            await notification.SubscribeAsync(Collect<MapChangeNotification>(change => change.Id));
            await notification.InitializeAsync();

            // ClientIdentifier "other" differs from "self", so this change passes while the next
            // one, marked "self", is filtered out.
            await _client.Map.PublishAsync(new MapChangeNotification { Id = "other's", Context = new Dictionary<string, string> { ["ClientIdentifier"] = "other" } });
            await _client.Map.PublishAsync(new MapChangeNotification { Id = "own", Context = new Dictionary<string, string> { ["ClientIdentifier"] = "self" } });

            Assert.Equal(new[] { "other's" }, _received);
        }

        [Fact]
        public async Task StatesReachSubscriberInOrder()
        {
            IStatesNotification notification = new StatesNotification(_policy, _session);
            await notification.SubscribeAsync(Collect<State>(state => state.Id));
            await notification.InitializeAsync();

            await _client.States.PublishAsync(new State { Id = "1" });
            await _client.States.PublishAsync(new State { Id = "2" });

            Assert.Equal(new[] { "1", "2" }, _received);
        }

        [Fact]
        public async Task AccessEventsReachSubscriberAndFilterNarrowsThem()
        {
            IAccessEventsNotification notification = new AccessEventNotification(_policy, _session);
            await notification.SubscribeAsync(Collect<AccessEvent>(accessEvent => accessEvent.EventTypeId));
            await notification.InitializeAsync();

            await _client.AccessEvents.PublishAsync(new AccessEvent { EventTypeId = "forced" });
            // Before the filter every event type passes; afterwards only "granted" does, so the
            // second "forced" is dropped.
            await notification.SetAccessEventsFilterAsync(new AccessEventsFilterRequest { EventTypeIds = new[] { "granted" } });
            await _client.AccessEvents.PublishAsync(new AccessEvent { EventTypeId = "forced" });
            await _client.AccessEvents.PublishAsync(new AccessEvent { EventTypeId = "granted" });

            Assert.Equal(new[] { "forced", "granted" }, _received);
        }

        [Fact]
        public async Task AccessEventsFilterThrowsBeforeAnyStream()
        {
            // The session here is built without clients, and setting a filter without an access
            // events stream throws ArgumentNullException.
            var notification = new AccessEventNotification(_policy, new FakeSession());
            await notification.InitializeAsync();

            await Assert.ThrowsAsync<ArgumentNullException>(() => notification.SetAccessEventsFilterAsync(new AccessEventsFilterRequest()));
        }

        [Fact]
        public async Task AlarmChangesReachSubscriberAndBulkChangeRaisesEvent()
        {
            IAlarmsNotification notification = new AlarmsNotification(_policy, _session);
            // Bulk changes arrive through this event rather than the subscriber callbacks, and the
            // expected order puts them after the single change.
            notification.BulkAlarmsChanged += _ => _received.Add("bulk");
            await notification.SubscribeAsync(Collect<AlarmChangeNotification>(alarm => alarm.Id));
            await notification.InitializeAsync();

            await _alarmsClient.PublishAsync(new AlarmChangeNotification { Id = "fire" });
            await _alarmsClient.PublishAsync(new BulkAlarmsChangedNotification());

            Assert.Equal(new[] { "fire", "bulk" }, _received);
        }

        [Fact]
        public async Task ManagerInitializesAndTerminatesAllFourServices()
        {
            var manager = new NotificationManager(
                new MapNotification(_policy, _session),
                new StatesNotification(_policy, _session),
                new AlarmsNotification(_policy, _session),
                new AccessEventNotification(_policy, _session));

            // Only the first round counts: after TerminateAsync the streams are closed, so the
            // later subscriptions and publishes add nothing, leaving one entry per service.
            await SubscribeAllAsync(manager);
            await manager.InitializeAsync();
            await PublishOneOfEachAsync();
            await manager.TerminateAsync();
            await SubscribeAllAsync(manager);
            await PublishOneOfEachAsync();

            Assert.Equal(new[] { "map", "state", "alarm", "access event" }, _received);
        }

        [Fact]
        public async Task StreamClosedWithExceptionIsReopenedThroughReconnect()
        {
            IStatesNotification notification = new StatesNotification(_policy, _session);
            // Completed by the second connect, letting the test await the reconnect instead of
            // sleeping.
            var reconnected = new TaskCompletionSource<bool>();
            var failure = new InvalidOperationException("lost");
            await notification.SubscribeAsync(
                Collect<State>(state => state.Id),
                () =>
                {
                    _received.Add("connected");
                    // The first connect leaves Count at 1; after "closed: lost" the reconnect
                    // brings it to 3, so only that call completes the source.
                    if (_received.Count > 1)
                    {
                        reconnected.TrySetResult(true);
                    }

                    return Task.CompletedTask;
                },
                exception =>
                {
                    _received.Add("closed: " + exception.Message);
                    return Task.CompletedTask;
                });
            await notification.InitializeAsync();

            // Closing with an exception reports the close and reopens the stream through the
            // policy; the ten-second cap makes a missing reconnect fail instead of hang.
            await _client.States.CloseAsync(failure);
            await reconnected.Task.WaitAsync(TimeSpan.FromSeconds(10));
            await _client.States.PublishAsync(new State { Id = "after" });

            Assert.Equal(new[] { "connected", "closed: lost", "connected", "after" }, _received);
            // The reconnect went through the policy's factory with this message, and the retry
            // policy handled the very exception passed to CloseAsync.
            Assert.Equal(new[] { "Backend connection lost!" }, _policy.FactoryMessages);
            Assert.Equal(new[] { failure }, _policy.RetryPolicy.HandledExceptions);
        }

        [Fact]
        public async Task StreamClosedOnTerminateIsNotReopened()
        {
            var client = new StreamClosingOnDispose();
            var notification = new StatesNotification(_policy, new FakeSession(client));
            await notification.InitializeAsync();

            await notification.TerminateAsync();

            // One subscription, one closing and no handled exception show that a close reported
            // with null is not treated as a lost connection.
            Assert.Equal(1, client.Subscriptions);
            Assert.Equal(1, client.Closings);
            Assert.Empty(_policy.RetryPolicy.HandledExceptions);
        }

        [Fact]
        public async Task SubscriberThatThrowsDoesNotStopTheOthers()
        {
            IStatesNotification notification = new StatesNotification(_policy, _session);
            // This subscriber always throws; the second one still receives "1", so a failing
            // callback does not stop the others.
            await notification.SubscribeAsync(_ => throw new InvalidOperationException());
            await notification.SubscribeAsync(Collect<State>(state => state.Id));
            await notification.InitializeAsync();

            await _client.States.PublishAsync(new State { Id = "1" });

            Assert.Equal(new[] { "1" }, _received);
        }

        /// <summary>
        /// Turns a describing function into an async callback that records one string per item.
        /// </summary>
        private Func<T, Task> Collect<T>(Func<T, string> describe)
        {
            return item =>
            {
                lock (_received)
                {
                    _received.Add(describe(item));
                }

                return Task.CompletedTask;
            };
        }

        /// <summary>
        /// Takes the manager as an INotificationProxy and subscribes one callback per service that
        /// records only the service's name.
        /// </summary>
        private async Task SubscribeAllAsync(INotificationProxy proxy)
        {
            await proxy.Map.SubscribeAsync(Collect<MapChangeNotification>(_ => "map"));
            await proxy.States.SubscribeAsync(Collect<State>(_ => "state"));
            await proxy.Alarms.SubscribeAsync(Collect<AlarmChangeNotification>(_ => "alarm"));
            await proxy.AccessEvents.SubscribeAsync(Collect<AccessEvent>(_ => "access event"));
        }

        /// <summary>
        /// Publishes one item to every stream; alarms go through the separate alarms client.
        /// </summary>
        private async Task PublishOneOfEachAsync()
        {
            await _client.Map.PublishAsync(new MapChangeNotification());
            await _client.States.PublishAsync(new State());
            await _alarmsClient.PublishAsync(new AlarmChangeNotification());
            await _client.AccessEvents.PublishAsync(new AccessEvent());
        }

        /// <summary>
        /// A client whose states stream reports its close when it is disposed.
        /// </summary>
        private sealed class StreamClosingOnDispose : IMapViewClient
        {
            public int Subscriptions { get; private set; }

            public int Closings { get; private set; }

            public string Id => "self";

            public INotificationStream<MapChangeNotification> Map => null;

            public IAccessEventsStream AccessEvents => null;

            /// <summary>
            /// Counts each subscription; the disposable it returns counts a closing and reports
            /// onClosed(null), the path TerminateAsync takes. Map and AccessEvents are null because
            /// only states are used.
            /// </summary>
            public Task<IAsyncDisposable> SubscribeStatesAsync(Func<State, Task> onState, Func<Exception, Task> onClosed, CancellationToken cancellationToken)
            {
                Subscriptions++;
                return Task.FromResult<IAsyncDisposable>(new AsyncDisposable(() =>
                {
                    Closings++;
                    return onClosed(null);
                }));
            }
        }
    }
}
