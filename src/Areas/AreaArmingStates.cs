/*
 * Arming states that an intrusion area can report.
 */
namespace Ixdalin.MapView.Core.Areas {
  public enum AreaArmingStates {
    AreaDisabled = 0,
    AreaOn,
    PartOnInstant,
    PartOnDelay,
    AreaDisarmed,
    AllOnEntryDelay,
    PartOnEntryDelay,
    AllOnExitDelay,
    PartOnExitDelay,
    AllOnInstantArmed,
    /// <summary>
    /// Unknown and NotSet are placed at 254 and 255, away from the sequential states 0 through 9.
    /// </summary>
    Unknown = 254,
    NotSet = 255
  }
}
