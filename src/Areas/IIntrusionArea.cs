/*
 * Read-only description of an intrusion area on a panel: its ids, names, area number, arming state
 * and readiness flag.
 */
namespace Ixdalin.MapView.Core.Areas {
  public interface IIntrusionArea {
    string Id { get; }
    string PanelId { get; }
    string PanelName { get; }
    int AreaNumber { get; }
    string AreaName { get; }
    AreaArmingStates ArmingState { get; }
    bool IsReadyToArm { get; }
  }
}
