/*
 * Module identifiers: a fixed internal name and a GUID-formatted id.
 */
namespace Ixdalin.MapView.Core.Constants
{
    public static class ModuleConstants
    {
        public const string InternalModuleId = "Internal";
        public static string AccessModuleId { get; } = "7999AFFD-E03F-46A9-9F7E-AF743ED7AB9C";
    }
}
