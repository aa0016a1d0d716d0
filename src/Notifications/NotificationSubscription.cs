using System;
using System.Threading.Tasks;
using Ixdalin.MapView.Core.Annotations;
using JetBrains.Annotations;

namespace Ixdalin.MapView.Core.Notifications
{
    /// <summary>
    /// Represents a <see cref="NotificationService{TModel}"/> subscription.
    /// </summary>
    /// <typeparam name="TModel">The notification model type.</typeparam>
    public class NotificationSubscription<TModel>
    {
        /// <summary>
        /// Only onModel is required. The connected and closed callbacks may be null, and the
        /// service skips them when they are.
        /// </summary>
        public NotificationSubscription(
            Func<TModel, Task> onModel,
            Func<Task> onConnected,
            Func<Exception, Task> onClosed)
        {
            // Each subscription gets a fresh GUID string as its key in the service's subscription
            // dictionary.
            Id = Guid.NewGuid().ToString();
            OnModel = onModel ?? throw new ArgumentNullException(nameof(onModel));
            OnConnected = onConnected;
            OnClosed = onClosed;
        }

        /// <summary>
        /// Unique identifier for the subscription.
        /// </summary>
        [NotNull]
        public string Id { get; }

        /// <summary>
        /// Notification model.
        /// </summary>
        [NotNull]
        public Func<TModel, Task> OnModel { get; }

        /// <summary>
        /// Invoked when subscription is connected.
        /// </summary>
        [CanBeNull]
        public Func<Task> OnConnected { get; }

        /// <summary>
        /// Invoked when subscription is closed.
        /// </summary>
        [CanBeNull]
        public Func<Exception, Task> OnClosed { get; }
    }
}
