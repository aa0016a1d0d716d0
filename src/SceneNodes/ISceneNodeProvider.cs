/*
 * Asynchronously returns all scene nodes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.SceneNodes {
  public interface ISceneNodeProvider {
    Task<IEnumerable<ISceneNode>> GetAllAsync();
  }
}
