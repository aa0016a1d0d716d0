using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Policies
{
    /// <summary>
    /// Collection of <see cref="IMapViewPolicy"/> extensions.
    /// </summary>
    public static class MapViewPolicyExtensions
    {
        #region Reconnect

        /// <summary>
        /// Executes the given task action with <see cref="IMapViewPolicy.ReconnectPolicy"/> applied.
        /// </summary>
        /// <typeparam name="TResult">The task result type.</typeparam>
        /// <param name="policy">The applicable MapView policy.</param>
        /// <param name="action">The <see cref="Task"/> action to execute.</param>
        /// <param name="userFriendlyMessage">The user friendly message in case of retried failure.</param>
        /// <param name="cancellationToken">The optional cancellation token.</param>
        /// <returns>Returns the task result.</returns>
        /// <exception cref="ArgumentNullException">When the policy is null.</exception>
        /// <exception cref="Exception">When exception pass through or retry policy has given up.</exception>
        public static Task<TResult> ReconnectAsync<TResult>(this IMapViewPolicy policy, Func<Task<TResult>> action, string userFriendlyMessage, CancellationToken cancellationToken = default)
        {
            // These helpers check only the policy. A null action fails only when the policy
            // actually invokes it.
            if (policy == null)
            {
                throw new ArgumentNullException(nameof(policy));
            }

            // The message is stored both in the Polly context under "UserFriendlyMessage" and
            // passed to the policy factory, so handlers can read it from either place.
            var context = new Dictionary<string, object> { { "UserFriendlyMessage", userFriendlyMessage } };
            // A typed policy is built on every call, using the message. The cancellation token is
            // forwarded so the retries can be stopped.
            return policy.CreateReconnectPolicy<TResult>(userFriendlyMessage).ExecuteAsync((_, __) => action(), context, cancellationToken);
        }

        /// <summary>
        /// Executes the given task action with <see cref="IMapViewPolicy.ReconnectPolicy"/> applied.
        /// </summary>
        /// <param name="policy">The applicable MapView policy.</param>
        /// <param name="action">The <see cref="Task"/> action to execute.</param>
        /// <param name="userFriendlyMessage">The user friendly message in case of retried failure.</param>
        /// <param name="cancellationToken">The optional cancellation token.</param>
        /// <returns>Returns the task.</returns>
        /// <exception cref="ArgumentNullException">When the policy is null.</exception>
        /// <exception cref="Exception">When exception pass through or retry policy has given up.</exception>
        public static Task ReconnectAsync(this IMapViewPolicy policy, Func<Task> action, string userFriendlyMessage, CancellationToken cancellationToken = default)
        {
            if (policy == null)
            {
                throw new ArgumentNullException(nameof(policy));
            }

            var context = new Dictionary<string, object> { { "UserFriendlyMessage", userFriendlyMessage } };
            // The untyped overload reuses the shared ReconnectPolicy rather than creating one per
            // call. The message reaches it only through the context.
            return policy.ReconnectPolicy.ExecuteAsync((_, __) => action(), context, cancellationToken);
        }

        #endregion

        #region Execution

        /// <summary>
        /// Executes the given task action with <see cref="IMapViewPolicy.ExecutionPolicy"/> applied.
        /// </summary>
        /// <typeparam name="TResult">The task result type.</typeparam>
        /// <param name="policy">The applicable MapView policy.</param>
        /// <param name="action">The <see cref="Task"/> action to execute.</param>
        /// <param name="userFriendlyMessage">The user friendly message in case of retried failure.</param>
        /// <returns>Returns the task result.</returns>
        /// <exception cref="ArgumentNullException">When the policy is null.</exception>
        /// <exception cref="Exception">When exception pass through or retry policy has given up.</exception>
        public static Task<TResult> ExecuteAsync<TResult>(this IMapViewPolicy policy, Func<Task<TResult>> action, string userFriendlyMessage)
        {
            if (policy == null)
            {
                throw new ArgumentNullException(nameof(policy));
            }

            var context = new Dictionary<string, object> { { "UserFriendlyMessage", userFriendlyMessage } };
            // The execution policy gets no cancellation token, so a running retry sequence cannot
            // be cancelled from here.
            return policy.CreateExecutionPolicy<TResult>(userFriendlyMessage).ExecuteAsync(_ => action(), context);
        }

        /// <summary>
        /// Executes the given task action with <see cref="IMapViewPolicy.ExecutionPolicy"/> applied.
        /// </summary>
        /// <param name="policy">The applicable MapView policy.</param>
        /// <param name="action">The <see cref="Task"/> action to execute.</param>
        /// <param name="userFriendlyMessage">The user friendly message in case of retried failure.</param>
        /// <returns>Returns the task.</returns>
        /// <exception cref="ArgumentNullException">When the policy is null.</exception>
        /// <exception cref="Exception">When exception pass through or retry policy has given up.</exception>
        public static Task ExecuteAsync(this IMapViewPolicy policy, Func<Task> action, string userFriendlyMessage)
        {
            if (policy == null)
            {
                throw new ArgumentNullException(nameof(policy));
            }

            var context = new Dictionary<string, object> { { "UserFriendlyMessage", userFriendlyMessage } };
            // This uses the shared ExecutionPolicy, and the message travels only in the context
            // dictionary.
            return policy.ExecutionPolicy.ExecuteAsync(_ => action(), context);
        }

        #endregion

        #region Exception

        /// <summary>
        /// Handles the given exception with  <see cref="IMapViewPolicy.ExceptionPolicy"/> applied.
        /// </summary>
        /// <param name="policy">The applicable MapView policy.</param>
        /// <param name="exception">The exception to handle.</param>
        /// <param name="userFriendlyMessage">The user friendly message in case of retried failure.</param>
        /// <returns>Returns the void task.</returns>
        /// <exception cref="ArgumentNullException">When the policy is null.</exception>
        public static Task HandleAsync(this IMapViewPolicy policy, Exception exception, string userFriendlyMessage)
        {
            if (policy == null)
            {
                throw new ArgumentNullException(nameof(policy));
            }

            // The exception is passed through unchecked, so any null handling is left to the
            // exception policy.
            return policy.ExceptionPolicy.HandleAsync(exception, userFriendlyMessage);
        }

        #endregion
    }
}
