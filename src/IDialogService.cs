/*
 * Shows informational and error messages asynchronously, and error messages carry the exception
 * alongside the text.
 */
using System;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core
{
    public interface IDialogService
    {
        Task DoInfoAsync(string message);
        Task DoErrorAsync(string message, Exception exception);
    }
}
