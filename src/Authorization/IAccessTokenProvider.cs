/*
 * Supplies access tokens asynchronously, and implementations are disposable.
 */
using System;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Authorization
{
    public interface IAccessTokenProvider : IDisposable
    {
        Task<string> GetAccessTokenAsync();
    }
}
