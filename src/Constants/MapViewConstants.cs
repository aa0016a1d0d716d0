namespace Ixdalin.MapView.Core.Constants
{
    /// <summary>
    /// Identity of this desktop client towards the authority, and the scopes it requests at
    /// sign-in.
    /// </summary>
    public static class MapViewConstants
    {
        public const string ClientId = "MapViewDesktopApp";
        public const string ClientSecret = null; // This is a native client, so it has no secret

        /// <summary>
        /// offline_access is what makes the authority return a refresh token, which the login and
        /// refresh results require.
        /// </summary>
        public static string[] RequiredScopes { get; } = { "openid", "profile", "offline_access", "MapViewApi", "AlarmsApi" };
    }
}
