namespace Ixdalin.MapView.Core.Policies {
  /// <summary>
  /// Values are explicit and grouped by tens; Unknown is 0, the default value.
  /// </summary>
  public enum AuthorizationPolicyType {
    // reserved for unknown or custom policies
    Unknown = 0,

    Divisions = 1,

    // Map view policies
    ViewMaps = 10,
    ChangeMaps = 11,
    OnlineSwipe = 20,

    // Alarms policies: 30 - 39
    Alarms = 30,
    CanHandleAlarms = 31,
    ConfigAlarms = 32,
    ViewAlarmsChangeLog = 33,
  }
}
