using System;
using System.Collections.Generic;

namespace Ixdalin.MapView.Core.Policies
{
    /// <summary>
    /// Collection of <see cref="System.Exception"/> extension.
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Retrieves the inner exception stack trace as an enumerable.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>Returns the inner exceptions source chain.</returns>
        /// <example>
        /// <code>
        /// var singleString = string.Concat(exception.InnerExceptions().Select(exception => exception.Message));
        /// </code>
        /// </example>
        public static IEnumerable<Exception> InnerExceptions(this Exception exception)
        {
            // This walks only the InnerException chain, starting with the exception itself, so
            // AggregateException siblings are not visited. A null exception yields an empty
            // sequence.
            var currentException = exception;
            while (currentException != null)
            {
                yield return currentException;
                currentException = currentException.InnerException;
            }
        }
    }
}
