/*
 * Bundles the exception policy, the Polly reconnect and execution policies, a retry policy factory
 * and the authorization policies, all resettable together.
 */
using Polly;
using System.Collections.Generic;

namespace Ixdalin.MapView.Core.Policies {
  public interface IMapViewPolicy {

    IExceptionPolicy ExceptionPolicy { get; }

    IAsyncPolicy ReconnectPolicy { get; }

    IRetryPolicy CreateRetryPolicy();

    IAsyncPolicy ExecutionPolicy { get; }

    IReadOnlyList<IAuthorizationPolicy> AuthorizationPolicies { get; }

    /// <summary>
    /// Typed Polly policies for calls that return T, each given a user-friendly message.
    /// </summary>
    IAsyncPolicy<T> CreateReconnectPolicy<T>(string userFriendlyMessage);

    IAsyncPolicy<T> CreateExecutionPolicy<T>(string userFriendlyMessage);

    void Reset();
  }
}
