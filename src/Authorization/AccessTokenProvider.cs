using System;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.MapView.Core.Constants;
using Serilog;

namespace Ixdalin.MapView.Core.Authorization
{
    /// <summary>
    /// Hands out access tokens, refreshing them through the refresh token when the cached one is no
    /// longer valid.
    /// </summary>
    public sealed class AccessTokenProvider : IAccessTokenProvider, IDisposable
    {
        private static readonly ILogger _logger = Log.ForContext<AccessTokenProvider>();
        private readonly CachedToken _cachedToken;
        private readonly IModuleOptionsProvider _optionsProvider;
        private readonly IAmsRefreshClient _refreshClient;
        /// <summary>
        /// Serialises callers and the timer so only one refresh runs at a time and refresh tokens
        /// are not used twice concurrently.
        /// </summary>
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        private readonly Timer _refreshTimer;

        public AccessTokenProvider(
            IModuleOptionsProvider optionsProvider,
            IAmsRefreshClient refreshClient,
            AmsLoginResult loginResult)
        {
            _optionsProvider = optionsProvider ?? throw new ArgumentNullException(nameof(optionsProvider));
            _refreshClient = refreshClient ?? throw new ArgumentNullException(nameof(refreshClient));

            if (loginResult == null)
            {
                throw new ArgumentNullException(nameof(loginResult));
            }

            _cachedToken = new CachedToken(loginResult);

            // HTTP requests only guarantee that the access token is valid at the moment of sending the request,
            // but gRPC requests don't guarantee that, or even resent the request.. So we need to refresh the token
            // more frequently than the access token lifetime.
            _refreshTimer = new Timer(RefreshTimerCallback, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
        }

        /// <summary>
        /// Blocks until the lock is free; if refreshing fails, the exception reaches the caller and
        /// the old token stays cached.
        /// </summary>
        public async Task<string> GetAccessTokenAsync()
        {
            await _lock.WaitAsync();
            try
            {
                if (!_cachedToken.IsValid)
                {
                    var refreshResult = await RefreshTokenAsync();
                    _cachedToken.Refresh(refreshResult);
                }

                return _cachedToken.AccessToken;
            }
            finally
            {
                _lock.Release();
            }
        }

        public void Dispose()
        {
            _refreshTimer.Dispose();
        }

        /// <summary>
        /// Authority address is read on every refresh, so option changes apply to the next refresh.
        /// </summary>
        private Task<AmsRefreshResult> RefreshTokenAsync()
        {
            var authority = _optionsProvider.GetOptionValue(OptionConstants.AuthorityUriOptionName);

            return _refreshClient.RefreshTokenAsync(authority,
                MapViewConstants.ClientId, MapViewConstants.ClientSecret, _cachedToken.RefreshToken);
        }

        /// <summary>
        /// async void: a failed refresh is logged here, as no caller observes it; the next caller
        /// tries again and sees the failure.
        /// </summary>
        private async void RefreshTimerCallback(object state)
        {
            try
            {
                // Ensure that the access token is always sufficient valid to be used by gRPC requests.
                await GetAccessTokenAsync();
            }
            catch (Exception e)
            {
                _logger.Warning(e, "Timed access token refresh failed: {Message}", e.Message);
            }
        }

        /// <summary>
        /// Holds the current token pair and the window in which the access token is treated as
        /// usable.
        /// </summary>
        private class CachedToken
        {
            public CachedToken(AmsLoginResult loginResult)
            {
                if (loginResult == null)
                {
                    throw new ArgumentNullException(nameof(loginResult));
                }

                Refresh(new AmsRefreshResult(loginResult));
            }

            public DateTime ExpirationTime { get; private set; }

            public DateTime NotBeforeTime { get; private set; }

            public string AccessToken { get; private set; }

            public string RefreshToken { get; private set; }

            /// <summary>
            /// Uses local time on both sides, matching how expiration is computed from ExpiresIn.
            /// </summary>
            public bool IsValid => DateTime.Now >= NotBeforeTime && DateTime.Now < ExpirationTime;

            public void Refresh(AmsRefreshResult refreshResult)
            {
                if (refreshResult == null)
                {
                    throw new ArgumentNullException(nameof(refreshResult));
                }

                AccessToken = refreshResult.AccessToken ?? throw new ArgumentNullException(nameof(AccessToken));
                RefreshToken = refreshResult.RefreshToken ?? throw new ArgumentNullException(nameof(RefreshToken));

                NotBeforeTime = DateTime.Now;

                // Here we assume that the server considers the accessToken expired 5 minutes earlier than expected
                // to ensure that gRPC requests using the returned token are never rejected due to an invalid token.
                var expirationTime5MinEarlier = refreshResult.AccessTokenExpiration.AddSeconds(-5 * 60);
                // Keeps the 5-minute margin only when it still leaves a future expiry; e.g. a
                // token issued 3 minutes before expiry keeps its real expiry instead of being
                // invalid at once.
                ExpirationTime = expirationTime5MinEarlier > NotBeforeTime
                    ? expirationTime5MinEarlier
                    : refreshResult.AccessTokenExpiration;
            }
        }
    }
}
