/*
 * Claim type strings for the map view API, built with the same base-slash-segment pattern as the
 * other claim classes.
 */
namespace Ixdalin.MapView.Core.Authorization {
  public static class MapViewApiClaimTypes {

    private const string ClaimsBase = "http://boschsecurity.com/claims";
    public const string ViewOnlineSwipe = ClaimsBase + "/" + "viewonlineswipe";
    public const string IntrusionCmdCtrl = ClaimsBase + "/" + "intrusioncmdctrl";
  }
}
