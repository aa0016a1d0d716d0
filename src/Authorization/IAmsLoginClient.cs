/*
 * Two asynchronous logins against an authority, both yielding AmsLoginResult: an
 * authorization-code flow driven through an IdentityModel IBrowser and redirect URI, and a
 * resource-owner password flow.
 */
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Authorization {
  public interface IAmsLoginClient {
    Task<AmsLoginResult> AuthCodeLoginAsync(string authority, string clientId, string clientSecret, string[] requestedScopes, IBrowser browser, string redirectUri);
    Task<AmsLoginResult> ResourceOwnerLoginAsync(string authority, string clientId, string clientSecret, string username, string password, string[] requestedScopes);
  }
}
