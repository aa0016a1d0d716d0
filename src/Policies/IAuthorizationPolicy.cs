/*
 * Decides authorization for one policy type from a claims identity.
 */
using System.Security.Claims;

namespace Ixdalin.MapView.Core.Policies {
  public interface IAuthorizationPolicy {

    AuthorizationPolicyType PolicyType { get; }
    bool IsAuthorized(ClaimsIdentity identity);
  }
}
