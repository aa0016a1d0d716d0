// Stand-in for one live notification stream of the server, which can't be had here: it keeps its
// open subscriptions in memory and hands them what its caller publishes.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Client
{
    /// <summary>
    /// A server stream of <typeparamref name="T"/> items.
    /// </summary>
    public interface INotificationStream<T>
    {
        Task<IAsyncDisposable> SubscribeAsync(Func<T, Task> onItem, Func<Exception, Task> onClosed, CancellationToken cancellationToken);
    }

    /// <summary>
    /// In-memory stream: <see cref="PublishAsync"/> reaches every open subscription that accepts the
    /// item, <see cref="CloseAsync"/> ends them all.
    /// </summary>
    public class InMemoryStream<T> : INotificationStream<T>
    {
        private readonly List<Subscription> _open = new List<Subscription>();

        public Task<IAsyncDisposable> SubscribeAsync(Func<T, Task> onItem, Func<Exception, Task> onClosed, CancellationToken cancellationToken)
        {
            return Task.FromResult<IAsyncDisposable>(Open(new Subscription(this, onItem, onClosed)));
        }

        /// <summary>
        /// Hands the item to every open subscription that accepts it, one after another.
        /// </summary>
        public async Task PublishAsync(T item)
        {
            Subscription[] open;
            lock (_open)
            {
                open = _open.ToArray();
            }

            foreach (var subscription in open)
            {
                if (subscription.Accepts(item))
                {
                    await subscription.OnItem(item);
                }
            }
        }

        /// <summary>
        /// Ends every open subscription and calls its onClosed with the exception.
        /// </summary>
        public async Task CloseAsync(Exception exception)
        {
            Subscription[] closing;
            lock (_open)
            {
                closing = _open.ToArray();
                _open.Clear();
            }

            foreach (var subscription in closing)
            {
                await subscription.OnClosed(exception);
            }
        }

        protected TSubscription Open<TSubscription>(TSubscription subscription) where TSubscription : Subscription
        {
            lock (_open)
            {
                _open.Add(subscription);
            }

            return subscription;
        }

        /// <summary>
        /// One open subscription; disposing it only removes it from the stream.
        /// </summary>
        protected class Subscription : IAsyncDisposable
        {
            private readonly InMemoryStream<T> _stream;

            public Subscription(InMemoryStream<T> stream, Func<T, Task> onItem, Func<Exception, Task> onClosed)
            {
                _stream = stream;
                OnItem = onItem;
                OnClosed = onClosed;
            }

            public Func<T, Task> OnItem { get; }

            public Func<Exception, Task> OnClosed { get; }

            public virtual bool Accepts(T item) => true;

            public ValueTask DisposeAsync()
            {
                lock (_stream._open)
                {
                    _stream._open.Remove(this);
                }

                return default;
            }
        }
    }
}
