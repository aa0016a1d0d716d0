using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core
{
    /// <summary>
    /// Contains a set of disposables which will be invoked when this is called.
    /// </summary>
    public class CompositeAsyncDisposable : IAsyncDisposable
    {
        private readonly IAsyncDisposable[] _disposables;
        private readonly bool _throwOnFirstError;

        /// <summary>
        /// Initializes a new <see cref="CompositeAsyncDisposable"/> with the given async disposables set.
        /// </summary>
        /// <param name="disposables">The set of async disables.</param>
        /// <param name="throwOnFirstError">When true throws the first occurred exception.</param>
        /// <exception cref="ArgumentNullException">when <see cref="disposables"/> is null</exception>
        public CompositeAsyncDisposable(IReadOnlyList<IAsyncDisposable> disposables, bool throwOnFirstError = false)
        {
            if (disposables == null)
            {
                throw new ArgumentNullException(nameof(disposables));
            }

            // The list is copied into an array so later changes to the caller's list do not affect
            // what gets disposed.
            _disposables = disposables.ToArray();
            _throwOnFirstError = throwOnFirstError;
        }

        /// <summary>
        /// Disposables run one after another in list order. Each is awaited before the next starts.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            var exceptions = new List<Exception>();

            foreach (var disposable in _disposables)
            {
                try
                {
                    await disposable.DisposeAsync();
                }
                catch (Exception e)
                {
                    // In this mode the remaining disposables are skipped once one fails. The bare
                    // rethrow keeps the original stack trace.
                    if (_throwOnFirstError)
                    {
                        // transfer stack trace
                        throw;
                    }

                    exceptions.Add(e);
                }
            }

            // Otherwise every disposable is attempted. For example, two failures out of three come
            // back together in one AggregateException once the loop ends.
            if (exceptions.Any())
            {
                throw new AggregateException(exceptions);
            }
        }
    }
}
