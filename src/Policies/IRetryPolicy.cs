/*
 * Runs synchronous or asynchronous actions under a retry policy, accepts exceptions to handle, and
 * can be reset.
 */
using System;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Policies {
  public interface IRetryPolicy {

    Task ExecuteAsync(Action action);

    Task ExecuteAsync(Func<Task> action);

    void HandleException(Exception exception);

    void Reset();
  }
}
