using System;
using System.Threading.Tasks;
using Ixdalin.MapView.Core.Annotations;
using JetBrains.Annotations;

namespace Ixdalin.MapView.Core
{
    /// <summary>
    /// Representation of subscription with async callback for receive values.
    /// </summary>
    /// <typeparam name="T">The values type.</typeparam>
    public class AsyncSubscription<T>
    {
        /// <summary>
        /// Initializes an instance of <see cref="AsyncSubscription{T}"/>.
        /// </summary>
        /// <param name="callback">An async callback with given values type.</param>
        /// <exception cref="ArgumentNullException">When callback is null.</exception>
        public AsyncSubscription(Func<T, Task> callback)
        {
            // Each instance gets a fresh GUID string, so two subscriptions with the same callback
            // still have distinct identifiers.
            Id = Guid.NewGuid().ToString();
            // A null callback is rejected up front, which is what lets Callback be marked NotNull.
            Callback = callback ?? throw new ArgumentNullException(nameof(callback));
        }

        /// <summary>
        /// The subscription identifier.
        /// </summary>
        [NotNull]
        public string Id { get; }

        /// <summary>
        /// The notification callback.
        /// </summary>
        [NotNull]
        public Func<T, Task> Callback { get; }
    }
}
