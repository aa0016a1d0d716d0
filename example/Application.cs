/*
 * Supplies the options, the one session and the policies that Program hands to the notification
 * and token code. Options are name and value pairs held in memory. The session serves itself as
 * the current session and carries the two clients it was built with. The policy builds a
 * wait-and-retry reconnect policy and a retry policy that runs work at once. Every other member
 * throws NotImplementedException, so code given these objects can use only the parts named here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Ixdalin.Alarms.Client;
using Ixdalin.MapView.Client;
using Ixdalin.MapView.Core.Authorization;
using Ixdalin.MapView.Core.Policies;
using Polly;

namespace Ixdalin.MapView.Core.Example
{
    /// <summary>
    /// The application's options: plain names and values in memory.
    /// </summary>
    internal class AppOptions : IModuleOptionsProvider
    {
        /// <summary>
        /// Keys use the default ordinal, case-sensitive string comparer, so an option name must
        /// match exactly to be found.
        /// </summary>
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        /// <summary>
        /// An unknown name gives null rather than throwing, but a null name throws
        /// ArgumentNullException from the dictionary.
        /// </summary>
        public string GetOptionValue(string name) => _values.TryGetValue(name, out var value) ? value : null;

        /// <summary>
        /// Setting a name that is already present overwrites its value instead of throwing as Add
        /// would.
        /// </summary>
        public void SetOptionValue(string name, string value) => _values[name] = value;
    }

    /// <summary>
    /// The application's one session, over the stand-in clients.
    /// </summary>
    internal class AppSession : ISessionProvider, ISession
    {
        public AppSession(IMapViewClient mapViewClient, IAlarmsClient alarmsClient)
        {
            MapViewClient = mapViewClient;
            AlarmsClient = alarmsClient;
        }

        /// <summary>
        /// Handlers added here are dropped, so this session never raises a logoff callback.
        /// </summary>
        public event Func<LogoffRequestResult, Task> BeforeLogoffEvent { add { } remove { } }

        public IAlarmsClient AlarmsClient { get; }

        public IMapViewClient MapViewClient { get; }

        public Guid SessionId => throw new NotImplementedException();

        public string UserName => throw new NotImplementedException();

        public string UserId => throw new NotImplementedException();

        public IGrantedDivisionsProvider GrantedDivisionsProvider => throw new NotImplementedException();

        public CultureInfo SessionCulture => throw new NotImplementedException();

        public DateTime? LogonTime => throw new NotImplementedException();

        /// <summary>
        /// The provider is the session itself, so every caller shares this one instance and the
        /// same two clients.
        /// </summary>
        public ISession GetCurrentSession() => this;

        public Task<string> GetAccessTokenAsync() => throw new NotImplementedException();

        public Task<bool> CanLogoffAsync() => throw new NotImplementedException();

        public Task LogonAsync() => throw new NotImplementedException();

        public Task LogoffAsync() => throw new NotImplementedException();

        public Task RefreshAsync() => throw new NotImplementedException();

        public bool IsAuthorized(AuthorizationPolicyType policyType) => throw new NotImplementedException();

        /// <summary>
        /// Disposing the session leaves both clients untouched; they stay with whoever created
        /// them.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The application's policy: a reconnect waits a moment and tries again, three times at most.
    /// </summary>
    internal class AppPolicy : IMapViewPolicy
    {
        public IExceptionPolicy ExceptionPolicy => throw new NotImplementedException();

        public IAsyncPolicy ReconnectPolicy => throw new NotImplementedException();

        public IAsyncPolicy ExecutionPolicy => throw new NotImplementedException();

        public IReadOnlyList<IAuthorizationPolicy> AuthorizationPolicies => throw new NotImplementedException();

        /// <summary>
        /// Each call returns a new AppRetryPolicy; it holds no state, so any instance does the
        /// same.
        /// </summary>
        public IRetryPolicy CreateRetryPolicy() => new AppRetryPolicy();

        public IAsyncPolicy<T> CreateReconnectPolicy<T>(string userFriendlyMessage)
        {
            // Handles any exception and retries three times, waiting 200, 400 and 600 ms (200
            // times attempts 1, 2 and 3). The action therefore runs at most four times, and the
            // last failure is rethrown after about 1.2 s of waiting.
            return Policy<T>.Handle<Exception>().WaitAndRetryAsync(3, attempt => TimeSpan.FromMilliseconds(200 * attempt));
        }

        public IAsyncPolicy<T> CreateExecutionPolicy<T>(string userFriendlyMessage) => throw new NotImplementedException();

        public void Reset() => throw new NotImplementedException();
    }

    /// <summary>
    /// Runs the scheduling of a reconnect at once.
    /// </summary>
    internal class AppRetryPolicy : IRetryPolicy
    {
        /// <summary>
        /// Runs the action on the caller's thread before returning, so an exception from it escapes
        /// this call directly rather than as a faulted task.
        /// </summary>
        public Task ExecuteAsync(Action action)
        {
            action();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns the action's own task, so the caller awaits the work itself and any failure
        /// surfaces when that task is awaited.
        /// </summary>
        public Task ExecuteAsync(Func<Task> action) => action();

        public void HandleException(Exception exception)
        {
        }

        public void Reset()
        {
        }
    }
}
