/*
 * Scene node categories with explicit values that are not contiguous.
 */
namespace Ixdalin.MapView.Core.SceneNodes
{
    public enum SceneNodeCategory
    {
        Root = 0,
        DMS = 1,
        MAC = 2,
        Controller = 3,
        Entrance = 4,
        IntPanel = 10,
        IntArea = 11,
        IntPoint = 12,
        /// <summary>
        /// Values fall in groups: 0 to 4, then 10 to 12, then Link at 1000 and Unknown at 99999.
        /// </summary>
        Link = 1000,
        Unknown = 99999
    }
}
