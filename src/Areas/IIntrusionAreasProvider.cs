/*
 * Fetches all intrusion areas asynchronously and subscribes to arming-state and ready-to-arm
 * changes, returning an IAsyncDisposable handle.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Areas {
  public interface IIntrusionAreasProvider {
    Task<IEnumerable<IIntrusionArea>> GetAllAsync();

    /// <summary>
    /// Both callbacks are asynchronous and each takes a string plus the changed value.
    /// </summary>
    Task<IAsyncDisposable> SubscribeAsync(
        Func<string, AreaArmingStates, Task> onArmingStateChanged,
        Func<string, bool, Task> onIsReadyToArmChanged);
  }
}
