/*
 * Read-only scene node: ids for itself, its parent, module and type, plus display names, device
 * family, description, command descriptors and category.
 */
using Ixdalin.MapView.Core.Commands;

namespace Ixdalin.MapView.Core.SceneNodes {
  public interface ISceneNode {
    string Id { get; }
    string ParentId { get; }
    string ModuleId { get; }
    string Name { get; }
    string TypeId { get; }
    string TypeName { get; }
    string DeviceFamily { get; }
    string Description { get; }
    CommandDescriptor[] Commands { get; }
    SceneNodeCategory Category { get; }
  }
}
