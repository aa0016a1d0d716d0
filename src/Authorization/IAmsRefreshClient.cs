/*
 * Exchanges a refresh token for a new result at the given authority, using client credentials.
 */
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Authorization
{
    public interface IAmsRefreshClient
    {
        Task<AmsRefreshResult> RefreshTokenAsync(string authority, string clientId, string clientSecret, string refreshToken);
    }
}
