/*
 * Classifies exceptions as handleable, transient or concurrency errors, handles them with a
 * user-facing message, and can be reset.
 */
using System;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Policies {
  public interface IExceptionPolicy {

    bool CanHandle(Exception exception);

    bool IsTransientError(Exception exception);

    bool IsConcurrencyError(Exception exception);

    Task HandleAsync(Exception exception, string userFriendlyMessage);

    void Reset();
  }
}
