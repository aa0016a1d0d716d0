// Test fakes playing the application's part: the session and its provider, the policy and its retry
// policy, with only what the tests reach.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Ixdalin.Alarms.Client;
using Ixdalin.MapView.Client;
using Ixdalin.MapView.Core.Authorization;
using Ixdalin.MapView.Core.Policies;
using Polly;

namespace Ixdalin.MapView.Core.Tests
{
    /// <summary>
    /// Being a Dictionary lets tests fill options with an index initializer. GetOptionValue gives
    /// null for a missing name.
    /// </summary>
    internal sealed class FakeOptions : Dictionary<string, string>, IModuleOptionsProvider
    {
        public string GetOptionValue(string name) => TryGetValue(name, out var value) ? value : null;

        public void SetOptionValue(string name, string value) => this[name] = value;
    }

    /// <summary>
    /// Serves as its own provider, and both clients default to null, so a test that needs a client
    /// must pass it in. Members other than the clients and GetCurrentSession throw
    /// NotImplementedException.
    /// </summary>
    internal sealed class FakeSession : ISessionProvider, ISession
    {
        public FakeSession(IMapViewClient mapViewClient = null, IAlarmsClient alarmsClient = null)
        {
            MapViewClient = mapViewClient;
            AlarmsClient = alarmsClient;
        }

        /// <summary>
        /// Handlers added here are dropped, so no logoff callback is ever raised.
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

        public ISession GetCurrentSession() => this;

        public Task<string> GetAccessTokenAsync() => throw new NotImplementedException();

        public Task<bool> CanLogoffAsync() => throw new NotImplementedException();

        public Task LogonAsync() => throw new NotImplementedException();

        public Task LogoffAsync() => throw new NotImplementedException();

        public Task RefreshAsync() => throw new NotImplementedException();

        public bool IsAuthorized(AuthorizationPolicyType policyType) => throw new NotImplementedException();

        /// <summary>
        /// Does nothing, so the clients stay with whoever created them.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Retries once, noting the messages that reach its factories and its policies' contexts.
    /// </summary>
    internal sealed class FakePolicy : IMapViewPolicy
    {
        /// <summary>
        /// One shared instance, so every CreateRetryPolicy call returns it and a test can read
        /// HandledExceptions afterwards.
        /// </summary>
        public FakeRetryPolicy RetryPolicy { get; } = new FakeRetryPolicy();

        /// <summary>
        /// Gets one entry per call to either factory, in call order, null messages included.
        /// </summary>
        public List<string> FactoryMessages { get; } = new List<string>();

        /// <summary>
        /// Gets the context's "UserFriendlyMessage" entry on each retry, so the executing code must
        /// have put that key in the context.
        /// </summary>
        public List<object> ContextMessages { get; } = new List<object>();

        public IExceptionPolicy ExceptionPolicy => throw new NotImplementedException();

        /// <summary>
        /// Builds a new policy on every read. Each retries once for any exception, so an action
        /// runs at most twice and its second failure is rethrown.
        /// </summary>
        public IAsyncPolicy ReconnectPolicy => Policy.Handle<Exception>().RetryAsync(1, OnRetry);

        public IAsyncPolicy ExecutionPolicy => Policy.Handle<Exception>().RetryAsync(1, OnRetry);

        public IReadOnlyList<IAuthorizationPolicy> AuthorizationPolicies => throw new NotImplementedException();

        public IRetryPolicy CreateRetryPolicy() => RetryPolicy;

        public IAsyncPolicy<T> CreateReconnectPolicy<T>(string userFriendlyMessage) => CreatePolicy<T>(userFriendlyMessage);

        public IAsyncPolicy<T> CreateExecutionPolicy<T>(string userFriendlyMessage) => CreatePolicy<T>(userFriendlyMessage);

        public void Reset() => throw new NotImplementedException();

        private IAsyncPolicy<T> CreatePolicy<T>(string userFriendlyMessage)
        {
            FactoryMessages.Add(userFriendlyMessage);
            // The typed onRetry receives a DelegateResult rather than an exception, so it passes
            // null on to OnRetry, which reads only the context.
            return Policy<T>.Handle<Exception>().RetryAsync(1, (_, retry, context) => OnRetry(null, retry, context));
        }

        /// <summary>
        /// Records the message that the executing code stored in the context, so tests can check
        /// which message reached a retry.
        /// </summary>
        private void OnRetry(Exception exception, int retry, Context context) => ContextMessages.Add(context["UserFriendlyMessage"]);
    }

    internal sealed class FakeRetryPolicy : IRetryPolicy
    {
        public List<Exception> HandledExceptions { get; } = new List<Exception>();

        /// <summary>
        /// Runs on the caller's thread, so an exception escapes this call directly rather than as a
        /// faulted task.
        /// </summary>
        public Task ExecuteAsync(Action action)
        {
            action();
            return Task.CompletedTask;
        }

        public Task ExecuteAsync(Func<Task> action) => action();

        /// <summary>
        /// Records each exception instead of acting on it, so tests can check which exceptions were
        /// handed over and in what order.
        /// </summary>
        public void HandleException(Exception exception) => HandledExceptions.Add(exception);

        public void Reset()
        {
        }
    }
}
