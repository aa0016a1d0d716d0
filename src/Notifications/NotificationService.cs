using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.MapView.Core.Annotations;
using Ixdalin.MapView.Core.Policies;
using Serilog;

namespace Ixdalin.MapView.Core.Notifications
{
    /// <summary>
    /// A base notification service.
    /// </summary>
    /// <typeparam name="TModel">The notification model type.</typeparam>
    public abstract class NotificationService<TModel> : IModuleService where TModel : class
    {
        /// <summary>
        /// The logger is static per closed generic type, so each model type logs under its own
        /// context.
        /// </summary>
        private static readonly ILogger _logger = Log.ForContext<NotificationService<TModel>>();

        private readonly IMapViewPolicy _policy;
        private readonly IRetryPolicy _retryPolicy;

        private IAsyncDisposable _subscription;
        private bool _isTerminated;
        private ReconnectTask _reconnectTask;

        /// <summary>
        /// Initializes an instance of <see cref="NotificationService{TModel}"/>.
        /// </summary>
        /// <param name="policy">The policy for running alarms API calls.</param>
        protected NotificationService(IMapViewPolicy policy)
        {
            _policy = policy ?? throw new ArgumentNullException(nameof(policy));
            // A single retry policy is shared across all reconnects. Any subscriber's connected
            // callback resets it.
            _retryPolicy = _policy.CreateRetryPolicy();
        }

        /// <summary>
        /// Collection of subscriptions.
        /// </summary>
        protected Dictionary<string, NotificationSubscription<TModel>> Subscriptions { get; } =
            new Dictionary<string, NotificationSubscription<TModel>>();

        /// <inheritdoc/>
        public virtual Task InitializeAsync()
        {
            // The first connection is made without the reconnect policy, so an initial failure
            // propagates to the caller and is not retried.
            _isTerminated = false;
            return StartStreamAsync(false, CancellationToken.None);
        }

        /// <inheritdoc/>
        public virtual async Task TerminateAsync()
        {
            // The flag is set first so that streams closing during shutdown do not schedule a
            // reconnect.
            _isTerminated = true;

            lock (Subscriptions)
            {
                if (Subscriptions.Count != 0)
                {
                    _logger.Warning($"Notification Service subscriptions not empty on terminate: {Subscriptions.Count}");
                }

                Subscriptions.Clear();
            }

            // The pending reconnect is cancelled before the stream is disposed. In the other
            // order, the reconnect could open a new stream after the disposal.
            await StopReconnectAsync();
            await StopStreamAsync();
        }

        /// <summary>
        /// Creates subscription.
        /// </summary>
        /// <param name="onModel">Invoked on model notification.</param>
        /// <param name="onConnected">Invoked when connection has established.</param>
        /// <param name="onClosed">Invoked when connection is closed.</param>
        /// <returns>The subscription disposable.</returns>
        public Task<IAsyncDisposable> SubscribeAsync(Func<TModel, Task> onModel, Func<Task> onConnected, Func<Exception, Task> onClosed)
        {
            if (onModel is null)
            {
                throw new ArgumentNullException(nameof(onModel));
            }

            var subscription = new NotificationSubscription<TModel>(
                onModel,
                () =>
                {
                    // Every successful connection resets the retry state, so backoff starts over
                    // after the next failure.
                    _retryPolicy.Reset();
                    return onConnected == null ? Task.CompletedTask : onConnected();
                },
                onClosed);

            lock (Subscriptions)
            {
                // The key is a fresh GUID, so Add cannot collide. Adding and removing are guarded
                // by the same lock used for fan-out snapshots.
                Subscriptions.Add(subscription.Id, subscription);
            }

            return Task.FromResult((IAsyncDisposable)new AsyncDisposable(() =>
            {
                lock (Subscriptions)
                {
                    // Disposing twice, or disposing after terminate has cleared the list, only
                    // logs a warning.
                    if (!Subscriptions.Remove(subscription.Id))
                    {
                        _logger.Warning("Failed to remove subscription, it may already been removed.");
                    }
                }

                return Task.CompletedTask;
            }));
        }

        /// <summary>
        /// Creates a notification subscription for <see cref="TModel"/>.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The async subscription.</returns>
        [SuppressMessage("Design", "CA1004:Generic methods should provide type parameter", Justification = "Not suitable.")]
        protected abstract Task<IAsyncDisposable> CreateSubscriptionAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Invoked on notification event.
        /// </summary>
        /// <param name="model">The notification model.</param>
        protected virtual async Task OnNotificationAsync(TModel model)
        {
            if (model is null)
            {
                _logger.Warning("Received empty null notification, ignoring...");
                return;
            }

            await NotifyModelAsync(model);
        }

        /// <summary>
        /// Invoked on subscription disposed.
        /// </summary>
        /// <param name="exception">Exception is set if the subscription is disposed due to an exception.</param>
        protected virtual async Task OnClosedAsync(Exception exception)
        {
            if (exception is null)
            {
                _logger.Debug($"{typeof(TModel).Name} subscription was closed ");
            }
            else
            {
                _logger.Warning($"{typeof(TModel).Name} stream closed due to: {exception}");
            }

            await NotifyClosedAsync(exception);

            // Reconnect is only attempted while the service is running. Subscribers are told about
            // the close either way.
            if (!_isTerminated)
            {
                _logger.Warning(exception, $"{typeof(TModel).Name} stream closed, reconnect is scheduled...");
                _retryPolicy.HandleException(exception);

                // This only schedules the reconnect task and does not wait for the stream to come
                // back.
                await _retryPolicy.ExecuteAsync(ScheduleReconnect);
            }
        }

        /// <summary>
        /// Invoked to notify all <see cref="Subscriptions"/>.
        /// </summary>
        /// <param name="model">The notification model.</param>
        protected virtual async Task NotifyModelAsync(TModel model)
        {
            // Callbacks run on a snapshot taken under the lock, so subscribers may add or remove
            // themselves from inside a callback without deadlocking.
            var subscriptions = new List<NotificationSubscription<TModel>>();
            lock (Subscriptions)
            {
                subscriptions.AddRange(Subscriptions.Values);
            }

            // Callbacks run one at a time in order, and a failing callback is logged without
            // stopping the others.
            foreach (var subscription in subscriptions)
            {
                try
                {
                    await subscription.OnModel(model);
                }
                catch (Exception exception)
                {
                    _logger.Error("Error on invoking action: {exception}", exception);
                }
            }
        }

        /// <summary>
        /// Invoked to notify all <see cref="Subscriptions"/> about connected state.
        /// </summary>
        protected virtual async Task NotifyConnectedAsync()
        {
            var subscriptions = new List<NotificationSubscription<TModel>>();
            lock (Subscriptions)
            {
                subscriptions.AddRange(Subscriptions.Values);
            }

            foreach (var subscription in subscriptions)
            {
                try
                {
                    if (subscription.OnConnected != null)
                    {
                        await subscription.OnConnected();
                    }
                }
                catch (Exception exception)
                {
                    _logger.Error("Error on invoking action: {exception}", exception);
                }
            }
        }

        /// <summary>
        /// Invoked to notify all <see cref="Subscriptions"/> about closed state.
        /// </summary>
        /// <param name="closedException">The exception that may be the cause of subscription being closed.</param>
        protected virtual async Task NotifyClosedAsync(Exception closedException)
        {
            var subscriptions = new List<NotificationSubscription<TModel>>();
            lock (Subscriptions)
            {
                subscriptions.AddRange(Subscriptions.Values);
            }

            foreach (var subscription in subscriptions)
            {
                try
                {
                    if (subscription.OnClosed != null)
                    {
                        await subscription.OnClosed(closedException);
                    }
                }
                catch (Exception exception)
                {
                    _logger.Error("Error on invoking action: {exception}", exception);
                }
            }
        }

        /// <summary>
        /// Starts the subscription stream.
        /// </summary>
        /// <param name="isReconnect">Indicate if this is a reconnect stream request.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Returns the void task.</returns>
        private async Task StartStreamAsync(bool isReconnect, CancellationToken cancellationToken)
        {
            // Any previous stream is disposed first, so at most one stream is held at a time.
            await StopStreamAsync();

            _logger.Verbose($"Creating notification stream for {typeof(TModel).Name}...");
            _subscription = await CreateStreamAsync(isReconnect, cancellationToken);
            // Subscribers are told about the connection only when a stream was actually created.
            if (_subscription is { })
            {
                await NotifyConnectedAsync();
            }
        }

        /// <summary>
        /// Creates a notification subscription.
        /// </summary>
        /// <param name="useRetry">Indicate if <see cref="IMapViewPolicy.ReconnectAsync(Func{Task})"/> should be executed.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Returns the async subscription.</returns>
        [ItemCanBeNull]
        private async Task<IAsyncDisposable> CreateStreamAsync(bool useRetry, CancellationToken cancellationToken)
        {
            if (useRetry)
            {
                // Reconnects go through the reconnect policy and can be cancelled by the reconnect
                // task's token.
                return await _policy.ReconnectAsync(() => CreateSubscriptionAsync(cancellationToken), "Backend connection lost!", cancellationToken);
            }

            return await CreateSubscriptionAsync(cancellationToken);
        }

        /// <summary>
        /// Stops the notification subscription.
        /// </summary>
        /// <returns>Returns the void task.</returns>
        private async Task StopStreamAsync()
        {
            if (_subscription != null)
            {
                await _subscription.DisposeAsync();
            }

            // The field is cleared after disposing, so a repeated stop does not dispose the same
            // stream twice.
            _subscription = null;
        }

        private async Task StopReconnectAsync()
        {
            if (_reconnectTask == null)
            {
                return;
            }

            await _reconnectTask.WaitAsync();
            _reconnectTask = null;
        }

        /// <summary>
        /// Schedules the reconnect task.
        /// </summary>
        private void ScheduleReconnect()
        {
            ReconnectTask pendingTask = null;
            ReconnectTask reconnectTask = null;

            // If a reconnect is still running, the new one first cancels it and waits for it to
            // finish, so two reconnects never open streams at the same time.
            if (_reconnectTask?.IsCompleted == false)
            {
                _logger.Warning("Reconnect was already scheduled");

                pendingTask = _reconnectTask;
                _reconnectTask = null;
            }

            var cancellationTokenSource = new CancellationTokenSource();
            // The local function starts running at once, synchronously up to its first await, and
            // the ReconnectTask is assigned afterwards.
            _reconnectTask = reconnectTask = new ReconnectTask(ReconnectAsync(pendingTask, cancellationTokenSource.Token), cancellationTokenSource);

            async Task ReconnectAsync(ReconnectTask pendingTask, CancellationToken cancellationToken)
            {
                if (pendingTask != null)
                {
                    _logger.Warning("Waiting for pending reconnect...");
                    await pendingTask.WaitAsync();
                }

                try
                {
                    await StartStreamAsync(true, cancellationToken);
                }
                finally
                {
                    // The field is cleared when the task finishes, even if it fails, so a later
                    // close can schedule a fresh reconnect; a newer reconnect held there stays.
                    if (_reconnectTask == reconnectTask)
                    {
                        _reconnectTask = null;
                    }
                }
            }
        }
    }
}
