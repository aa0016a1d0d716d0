/*
 * Settable data holder for an id, a display name and a description.
 */
namespace Ixdalin.MapView.Core.Augmentations
{
    public class AugmentationDescriptor
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
