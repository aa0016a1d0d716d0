/*
 * Read-only description of an access area: its identity, parent, name, type, reader ids, two
 * integer counters and an armed flag.
 */
using System.Collections.Generic;

namespace Ixdalin.MapView.Core.Areas {

  public interface IAccessArea {
    string Id { get; }
    string ParentId { get; }
    string Name { get; }
    string TypeName { get; }
    IEnumerable<string> ReaderIds { get; }
    int MaxNo { get; }
    int Count { get; }
    bool IsArmed { get; }
  }
}
