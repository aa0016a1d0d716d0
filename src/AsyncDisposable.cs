using System;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core
{
    /// <summary>
    /// Action as an asynchronous <see cref="IAsyncDisposable"/> object.
    /// </summary>
    public class AsyncDisposable : IAsyncDisposable
    {
        private readonly Func<Task> _disposeAction;

        /// <summary>
        /// Initializes a new <see cref="AsyncDisposable"/> with the given async action.
        /// </summary>
        /// <param name="disposeAction">The delegate.</param>
        /// <exception cref="ArgumentNullException">when action is null.</exception>
        public AsyncDisposable(Func<Task> disposeAction)
        {
            // The action is checked here so that a null delegate fails at construction rather than
            // being swallowed later at dispose time.
            _disposeAction = disposeAction ?? throw new ArgumentNullException(nameof(disposeAction));
        }

        /// <summary>
        /// Any exception thrown by the dispose action is swallowed, so callers never see a failing
        /// cleanup and disposing never throws.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            try
            {
                await _disposeAction();
            }
            catch
            {
                // ignored
            }
        }
    }
}
