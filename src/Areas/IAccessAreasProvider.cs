/*
 * Loads all access areas asynchronously and subscribes to counter and armed-state changes,
 * returning an IAsyncDisposable handle for the subscription.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Areas {

  public interface IAccessAreasProvider {
    Task<IEnumerable<IAccessArea>> GetAllAsync();

    /// <summary>
    /// onCounterChanged receives a string and an int, and onAreaArmed receives a string and a bool;
    /// both callbacks return Tasks.
    /// </summary>
    Task<IAsyncDisposable> SubscribeAsync(
        Func<string, int, Task> onCounterChanged,
        Func<string, bool, Task> onAreaArmed);
  }
}
