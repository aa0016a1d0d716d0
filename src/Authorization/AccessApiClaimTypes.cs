/*
 * Holds a claim type constant, built by joining a private base, a slash and a segment.
 */
namespace Ixdalin.MapView.Core.Authorization {
  public static class AccessApiClaimTypes {
    private const string ClaimsBase = "http://boschsecurity.com/claims";

    public const string GrantedDivision = ClaimsBase + "/" + "granteddivision";
  }
}
