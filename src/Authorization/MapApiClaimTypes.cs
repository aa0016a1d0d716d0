/*
 * Turns command permission names into claim-type URIs that all share one base prefix, so a
 * permission string can be checked against a user's claims.
 */
using System;

namespace Ixdalin.MapView.Core.Authorization
{
    /// <summary>
    /// Defines custom claim types used with the Map API.
    /// </summary>
    public static class MapApiClaimTypes
    {
        private const string ClaimsBase = "http://boschsecurity.com/claims";
        public const string CanViewMaps = ClaimsBase + "/canviewmaps";
        public const string CanChangeMaps = ClaimsBase + "/canchangemaps";
        public const string CanIssueDoorCommands = ClaimsBase + "/canissuedoorcommands";
        public const string CanIssueReaderCommands = ClaimsBase + "/canissuereadercommands";
        public const string CanIssueControllerCommands = ClaimsBase + "/canissuecontrollercommands";
        public const string CanIssueSystemCommands = ClaimsBase + "/canissuesystemcommands";
        public const string CanSpecialDoorCommands = ClaimsBase + "/canissuespecialdoorcommands";
        public const string CanIssueDipDopCommands = ClaimsBase + "/canissuedipdopcommands";

        /// <summary>
        /// Uses Enum.TryParse, which is case-sensitive here, e.g. "Door" yields
        /// CanIssueDoorCommands, while "door", null or unknown names yield null. Numeric strings
        /// parse even when they match no member, and then fall to default and return null. This
        /// method never returns CanViewMaps or CanChangeMaps.
        /// </summary>
        public static string GetClaimByPermission(string commandPermission)
        {
            if (commandPermission == null)
            {
                return null;
            }

            if (!Enum.TryParse(commandPermission, out EnumCommandPermission commandPermissionEnum))
            {
                return null;
            }

            switch (commandPermissionEnum)
            {
                case EnumCommandPermission.Controller:
                    return CanIssueControllerCommands;
                case EnumCommandPermission.Door:
                    return CanIssueDoorCommands;
                case EnumCommandPermission.Reader:
                    return CanIssueReaderCommands;
                case EnumCommandPermission.SpecialDoor:
                    return CanSpecialDoorCommands;
                case EnumCommandPermission.System:
                    return CanIssueSystemCommands;
                case EnumCommandPermission.DipDop:
                    return CanIssueDipDopCommands;
                default:
                    return null;
            }
        }
    }
}
