/*
 * Pairs a reconnect task with the token source that cancels it, so a caller can stop a reconnect
 * and then await its end; IsCompleted shows whether it is still running.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core
{
    /// <summary>
    /// Wrapper class for <see cref="Task"/> and its <see cref="CancellationTokenSource"/>.
    /// </summary>
    public class ReconnectTask
    {
        private readonly Task _task;
        private readonly CancellationTokenSource _cts;

        public ReconnectTask(Task task, CancellationTokenSource cts)
        {
            _task = task ?? throw new ArgumentNullException(nameof(task));
            _cts = cts ?? throw new ArgumentNullException(nameof(cts));
        }

        public bool IsCompleted => _task.IsCompleted;

        public Task WaitAsync()
        {
            try
            {
                // Cancellation is requested first, and the original task is returned, so awaiting
                // it surfaces however that task ended.
                _cts.Cancel();
            }
            catch (OperationCanceledException)
            {
            }

            return _task;
        }
    }
}
