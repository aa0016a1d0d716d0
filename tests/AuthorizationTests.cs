/*
 * Checks the sign-in and token code against a local StandInAuthority with one user, alice, who
 * holds the door-command claim. The tests cover password and browser sign-in,
 * AccessTokenProvider's refresh of an expired token, and the mapping from permission names to
 * claim types. xUnit creates a new instance for each test, so each test gets its own authority on
 * its own free port, and Dispose closes it afterwards.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security;
using System.Security.Claims;
using System.Threading.Tasks;
using Ixdalin.MapView.Core.Authorization;
using Ixdalin.MapView.Core.Constants;
using Ixdalin.Stubs.Authority;
using Xunit;

namespace Ixdalin.MapView.Core.Tests
{
    public class AuthorizationTests : IDisposable
    {
        private const string RedirectUri = "http://localhost/signin-callback";
        private readonly StandInAuthority _authority = new StandInAuthority();
        private readonly AmsLoginClient _loginClient = new AmsLoginClient();

        public AuthorizationTests()
        {
            // The claim set here is what the sign-in tests expect to find again on the signed-in
            // user.
            _authority.AddUser("alice", "secret", new Claim(MapApiClaimTypes.CanIssueDoorCommands, "true"));
            _authority.Start();
        }

        public void Dispose() => _authority.Dispose();

        [Fact]
        public async Task PasswordSignInGivesTheUsersClaimsAndRefusesAWrongPassword()
        {
            var login = await SignInAsync("secret");

            Assert.Equal("alice", login.User.FindFirst("sub")?.Value);
            Assert.True(login.User.HasClaim(MapApiClaimTypes.CanIssueDoorCommands, "true"));
            // A wrong password must give SecurityException whose message begins with "Login
            // failed: "; the rest of the message is not pinned down.
            var error = await Assert.ThrowsAsync<SecurityException>(() => SignInAsync("wrong"));
            Assert.StartsWith("Login failed: ", error.Message);
        }

        [Fact]
        public async Task BrowserSignInGivesUserAndTokensAndFailsWhenTheWindowIsClosed()
        {
            var login = await _loginClient.AuthCodeLoginAsync(_authority.Address, MapViewConstants.ClientId, MapViewConstants.ClientSecret,
                MapViewConstants.RequiredScopes, new StandInBrowser("alice", "secret"), RedirectUri);

            Assert.True(login.User.HasClaim(MapApiClaimTypes.CanIssueDoorCommands, "true"));
            Assert.NotEmpty(login.AccessToken);
            Assert.NotEmpty(login.RefreshToken);
            // A StandInBrowser built without credentials makes the sign-in throw
            // ArgumentNullException, which this test takes as the window being closed.
            await Assert.ThrowsAsync<ArgumentNullException>(() => _loginClient.AuthCodeLoginAsync(_authority.Address, MapViewConstants.ClientId,
                MapViewConstants.ClientSecret, MapViewConstants.RequiredScopes, new StandInBrowser(), RedirectUri));
        }

        [Fact]
        public async Task AccessTokenProviderRefreshesAnExpiredTokenFromTheOptionsAuthority()
        {
            // Two-second tokens make expiry reachable. After the 2.5 s wait the first token has
            // expired, so the next call has to fetch a new one with the refresh token.
            _authority.TokenLifetimeSeconds = 2;
            var login = await SignInAsync("secret");
            // The provider finds the authority through this option, which this test sets to the
            // running authority's address.
            var options = new FakeOptions { [OptionConstants.AuthorityUriOptionName] = _authority.Address };

            using (var provider = new AccessTokenProvider(options, _loginClient, login))
            {
                Assert.Equal(login.AccessToken, await provider.GetAccessTokenAsync());
                await Task.Delay(TimeSpan.FromSeconds(2.5));
                var refreshed = await provider.GetAccessTokenAsync();

                Assert.NotEqual(login.AccessToken, refreshed);
                // Subject reads the sub claim, which the authority sets to the user name.
                Assert.Equal("alice", new JwtSecurityTokenHandler().ReadJwtToken(refreshed).Subject);

                // The timer's refresh one minute after start fails; the process lives on and the next caller sees the failure.
                _authority.Dispose();
                await Task.Delay(TimeSpan.FromSeconds(60));
                await Assert.ThrowsAsync<SecurityException>(() => provider.GetAccessTokenAsync());
            }
        }

        /// <summary>
        /// Each known permission name maps to one claim type. Null, an unknown name such as
        /// "Elevator" and "None" all give null rather than throwing.
        /// </summary>
        [Theory]
        [InlineData("Door", MapApiClaimTypes.CanIssueDoorCommands)]
        [InlineData("Reader", MapApiClaimTypes.CanIssueReaderCommands)]
        [InlineData("Controller", MapApiClaimTypes.CanIssueControllerCommands)]
        [InlineData("System", MapApiClaimTypes.CanIssueSystemCommands)]
        [InlineData("SpecialDoor", MapApiClaimTypes.CanSpecialDoorCommands)]
        [InlineData("DipDop", MapApiClaimTypes.CanIssueDipDopCommands)]
        [InlineData(null, null)]
        [InlineData("Elevator", null)]
        [InlineData("None", null)]
        public void GetClaimByPermissionMapsEachPermission(string permission, string claim)
        {
            Assert.Equal(claim, MapApiClaimTypes.GetClaimByPermission(permission));
        }

        /// <summary>
        /// Signs alice in by the password grant; callers vary only the password.
        /// </summary>
        private Task<AmsLoginResult> SignInAsync(string password)
        {
            return _loginClient.ResourceOwnerLoginAsync(_authority.Address, MapViewConstants.ClientId, MapViewConstants.ClientSecret,
                "alice", password, MapViewConstants.RequiredScopes);
        }
    }
}
