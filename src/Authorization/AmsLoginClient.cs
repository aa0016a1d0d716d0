/*
 * Signs users in against an OpenID Connect authority and renews their tokens. Results are wrapped
 * in AmsLoginResult or AmsRefreshResult. Interactive sign-in runs OidcClient with a browser and
 * the authorization-code flow. Password sign-in and refresh each fetch the discovery document with
 * a fresh HttpClient, then post to the token endpoint it names. Both result constructors throw
 * ArgumentNullException when a token is missing, so a result that lacks tokens never reaches
 * callers as an object.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Threading.Tasks;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Serilog;

namespace Ixdalin.MapView.Core.Authorization
{
    public class AmsLoginClient : IAmsLoginClient, IAmsRefreshClient
    {
        private readonly ILogger _logger = Log.ForContext<AmsLoginClient>();

        public async Task<AmsLoginResult> AuthCodeLoginAsync(string authority,
            string clientId, string clientSecret, string[] requestedScopes,
            IBrowser browser, string redirectUri)
        {
            // Scopes go out space-separated, e.g. {"openid","profile"} becomes "openid profile";
            // an empty array gives an empty string.
            var scopes = string.Join(" ", requestedScopes);

            // LoadProfile adds userinfo claims to the user. FilterClaims false keeps every claim,
            // including protocol ones.
            var loginOptions =
                new OidcClientOptions
                {
                    Authority = authority,
                    ClientId = clientId,
                    Scope = scopes,
                    RedirectUri = redirectUri,
                    ResponseMode = OidcClientOptions.AuthorizeResponseMode.Redirect,
                    Flow = OidcClientOptions.AuthenticationFlow.AuthorizationCode,
                    LoadProfile = true,
                    FilterClaims = false,
                    Browser = browser,
                };

            // A null secret leaves the option unset, so no secret is sent for clients that have
            // none.
            if (clientSecret != null)
            {
                loginOptions.ClientSecret = clientSecret;
            }

            // A failed sign-in is returned, not thrown. The AmsLoginResult constructor still
            // throws when the result lacks a user, access token or refresh token.
            var login = await LoginAsync(loginOptions);
            return new AmsLoginResult(login);
        }

        public async Task<AmsLoginResult> ResourceOwnerLoginAsync(
            string authority, string clientId, string clientSecret, string username, string password, string[] requestedScopes)
        {
            var scopes = string.Join(" ", requestedScopes);
            // The client lives only for this call and is disposed when the using block ends.
            using (var client = new HttpClient())
            {
                // new Uri(...).AbsoluteUri normalizes the authority and throws UriFormatException
                // if it is not a valid absolute URI.
                var disco = await client
                    .GetDiscoveryDocumentAsync(new DiscoveryDocumentRequest {  Address = new Uri(authority).AbsoluteUri })
                    .ConfigureAwait(false);

                if (disco.IsError)
                {
                    // Discovery failures become a SecurityException carrying the discovery error
                    // text and its inner exception.
                    throw new SecurityException(disco.Error, disco.Exception);
                }

                var tokenResponse = await client.RequestPasswordTokenAsync(new PasswordTokenRequest
                {
                    Address = disco.TokenEndpoint,
                    ClientId = clientId,
                    ClientSecret = clientSecret,
                    UserName = username,
                    Password = password,
                    Scope = scopes,
                }).ConfigureAwait(false);

                if (tokenResponse.IsError)
                {
                    // Only the HTTP status code reaches the message. The error text from the token
                    // response is not included.
                    throw new SecurityException($"Login failed: {tokenResponse.HttpStatusCode}");
                }

                // This constructor decodes the access token to build the user, because a password
                // grant returns no profile.
                return new AmsLoginResult(tokenResponse);
            }
        }

        /// <summary>
        /// Refreshes the tokens against the token endpoint of a freshly fetched discovery document,
        /// using the same pattern as the password sign-in.
        /// </summary>
        public async Task<AmsRefreshResult> RefreshTokenAsync(string authority, string clientId, string clientSecret, string refreshToken)
        {
            using (var client = new HttpClient())
            {
                var disco = await client
                    .GetDiscoveryDocumentAsync(new DiscoveryDocumentRequest {  Address = new Uri(authority).AbsoluteUri })
                    .ConfigureAwait(false);

                if (disco.IsError)
                {
                    throw new SecurityException(disco.Error, disco.Exception);
                }


                var refreshResponse = await client
                    .RequestRefreshTokenAsync(new RefreshTokenRequest
                    {
                        Address = disco.TokenEndpoint,
                        ClientId = clientId,
                        ClientSecret = clientSecret,
                        RefreshToken = refreshToken
                    });

                // AmsRefreshResult throws when the response lacks an access or refresh token, so a
                // response without both never becomes a result.
                return new AmsRefreshResult(refreshResponse);
            }
        }

        /// <summary>
        /// Exceptions from OidcClient are logged, then rethrown with their original stack. Error
        /// results are only logged and returned to the caller.
        /// </summary>
        private async Task<LoginResult> LoginAsync(OidcClientOptions options)
        {
            var oidcClient = new OidcClient(options);
            LoginResult result;
            try
            {
                result = await oidcClient.LoginAsync(new LoginRequest());
            }
            catch (Exception e)
            {
                _logger.Warning(e, "Exception on login: {Message}", e.Message);
                throw;
            }

            if (result.IsError)
            {
                // The friendlier cancel text goes to the log only; result.Error stays unchanged
                // for the caller.
                var error = result.Error == "UserCancel" ? "The sign-in window was closed before authorization was completed." : result.Error;
                _logger.Warning("Error on login: {Error}", error);
            }

            return result;
        }
    }

    public class AmsLoginResult
    {
        /// <summary>
        /// Copies the expiration from the login result as is and rejects a missing user or token.
        /// </summary>
        public AmsLoginResult(LoginResult login)
        {
            if (login == null)
            {
                throw new ArgumentNullException(nameof(login));
            }

            User = login.User ?? throw new ArgumentNullException(nameof(User));
            AccessToken = login.AccessToken ?? throw new ArgumentNullException(nameof(AccessToken));
            RefreshToken = login.RefreshToken ?? throw new ArgumentNullException(nameof(RefreshToken));
            AccessTokenExpiration = login.AccessTokenExpiration;
            IsError = login.IsError;
            Error = login.Error;
        }

        /// <summary>
        /// Expiry is computed from the local clock, e.g. ExpiresIn 3600 received at 10:00 gives
        /// 11:00.
        /// </summary>
        public AmsLoginResult(TokenResponse tokenResponse)
        {
            if (tokenResponse == null)
            {
                throw new ArgumentNullException(nameof(tokenResponse));
            }

            User = CreateClaimsPrincipal(tokenResponse.AccessToken);
            AccessToken = tokenResponse.AccessToken ?? throw new ArgumentNullException(nameof(AccessToken));
            RefreshToken = tokenResponse.RefreshToken ?? throw new ArgumentNullException(nameof(RefreshToken));
            AccessTokenExpiration = DateTime.Now.AddSeconds(tokenResponse.ExpiresIn);
            IsError = tokenResponse.IsError;
            Error = tokenResponse.Error;
        }

        public System.Security.Claims.ClaimsPrincipal User { get; }

        public string AccessToken { get; }

        public string RefreshToken { get; }

        public DateTime AccessTokenExpiration { get; }

        public bool IsError { get; }

        public string Error { get; }

        /// <summary>
        /// ReadJwtToken parses the token without validating it, and the identity holds the payload
        /// claims as found.
        /// </summary>
        private static System.Security.Claims.ClaimsPrincipal CreateClaimsPrincipal(string accessToken)
        {
            var tokenHandler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
            var jsonToken = tokenHandler.ReadJwtToken(accessToken);
            var identity = new System.Security.Claims.ClaimsIdentity(jsonToken.Claims);
            return new System.Security.Claims.ClaimsPrincipal(identity);
        }
    }

    /// <summary>
    /// Narrows either a token response or an initial login result to the access token, refresh
    /// token and expiry a token cache needs.
    /// </summary>
    public class AmsRefreshResult
    {
        public AmsRefreshResult(TokenResponse tokenResponse)
        {
            if (tokenResponse == null)
            {
                throw new ArgumentNullException(nameof(tokenResponse));
            }

            AccessToken = tokenResponse.AccessToken ?? throw new ArgumentNullException(tokenResponse.AccessToken);
            RefreshToken = tokenResponse.RefreshToken ?? throw new ArgumentNullException(tokenResponse.RefreshToken);
            AccessTokenExpiration = DateTime.Now.AddSeconds(tokenResponse.ExpiresIn);
        }

        /// <summary>
        /// Lets a fresh sign-in seed the same type that later refreshes produce, keeping its tokens
        /// and expiration.
        /// </summary>
        public AmsRefreshResult(AmsLoginResult loginResult)
        {
            if (loginResult == null)
            {
                throw new ArgumentNullException(nameof(loginResult));
            }

            AccessToken = loginResult.AccessToken ?? throw new ArgumentNullException(loginResult.AccessToken);
            RefreshToken = loginResult.RefreshToken ?? throw new ArgumentNullException(loginResult.RefreshToken);
            AccessTokenExpiration = loginResult.AccessTokenExpiration;
        }

        public string AccessToken { get; }

        public string RefreshToken { get; }

        public DateTime AccessTokenExpiration { get; }
    }
}
