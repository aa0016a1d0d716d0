/*
 * String names of options for the user name and for the authority, map view API, alarms API and
 * discovery service addresses; the literal values, not the constant names, are the keys.
 */
namespace Ixdalin.MapView.Core.Constants
{
  public static class OptionConstants
  {
    public const string UserNameOptionName = "UserName";
    public const string AuthorityUriOptionName = "AuthorityUriAddress";
    public const string MapViewApiUriOptionName = "MapViewApiUrAddress";
    public const string AlarmsApiUriOptionName = "AlarmsApiAddress";
    public const string DiscoveryUriOptionName = "DiscoveryServiceAddress";
  }
}
