// Stand-in for the Map View server's client, which can't be had here: its streams live in memory
// and its caller publishes to them and closes them.
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.MapView.Client.Models;

namespace Ixdalin.MapView.Client
{
    public interface IMapViewClient
    {
        string Id { get; }

        INotificationStream<MapChangeNotification> Map { get; }

        IAccessEventsStream AccessEvents { get; }

        Task<IAsyncDisposable> SubscribeStatesAsync(Func<State, Task> onState, Func<Exception, Task> onClosed, CancellationToken cancellationToken);
    }

    public interface IAccessEventsStream
    {
        Task<IEventSubscription> SubscribeAsync(Func<AccessEvent, Task> onAccessEvent, Func<Exception, Task> onClosed, CancellationToken cancellationToken);
    }

    /// <summary>
    /// An access events subscription whose filter can be changed while it is open.
    /// </summary>
    public interface IEventSubscription : IAsyncDisposable
    {
        Task SetFilterAsync(AccessEventsFilterRequest filter);
    }

    /// <summary>
    /// In-memory client with the map, access events and states streams.
    /// </summary>
    public class MapViewClient : IMapViewClient
    {
        public MapViewClient(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public InMemoryStream<MapChangeNotification> Map { get; } = new InMemoryStream<MapChangeNotification>();

        public AccessEventsStream AccessEvents { get; } = new AccessEventsStream();

        public InMemoryStream<State> States { get; } = new InMemoryStream<State>();

        INotificationStream<MapChangeNotification> IMapViewClient.Map => Map;

        IAccessEventsStream IMapViewClient.AccessEvents => AccessEvents;

        public Task<IAsyncDisposable> SubscribeStatesAsync(Func<State, Task> onState, Func<Exception, Task> onClosed, CancellationToken cancellationToken)
        {
            return States.SubscribeAsync(onState, onClosed, cancellationToken);
        }
    }

    /// <summary>
    /// In-memory access events stream; each subscription lets through only the event types of its
    /// filter, or every event while it has none.
    /// </summary>
    public class AccessEventsStream : InMemoryStream<AccessEvent>, IAccessEventsStream
    {
        public new Task<IEventSubscription> SubscribeAsync(Func<AccessEvent, Task> onAccessEvent, Func<Exception, Task> onClosed, CancellationToken cancellationToken)
        {
            return Task.FromResult<IEventSubscription>(Open(new FilteredSubscription(this, onAccessEvent, onClosed)));
        }

        private class FilteredSubscription : Subscription, IEventSubscription
        {
            private AccessEventsFilterRequest _filter;

            public FilteredSubscription(AccessEventsStream stream, Func<AccessEvent, Task> onItem, Func<Exception, Task> onClosed)
                : base(stream, onItem, onClosed)
            {
            }

            public Task SetFilterAsync(AccessEventsFilterRequest filter)
            {
                _filter = filter;
                return Task.CompletedTask;
            }

            public override bool Accepts(AccessEvent item) => _filter?.EventTypeIds == null || _filter.EventTypeIds.Contains(item.EventTypeId);
        }
    }
}
