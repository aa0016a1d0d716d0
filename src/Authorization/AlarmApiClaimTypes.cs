/*
 * Claim type strings for the alarm API; each is the shared private base, a slash and a lowercase
 * segment.
 */
namespace Ixdalin.MapView.Core.Authorization {
  public static class AlarmApiClaimTypes {
    /// <summary>
    /// Constant concatenation fixes every value at compile time, so these can be used in attribute
    /// arguments and switch cases.
    /// </summary>
    private const string ClaimsBase = "http://boschsecurity.com/claims";
    public const string ViewAlarmsChangeLog = ClaimsBase + "/" + "viewalarmschangelog";
    /// <summary>
    /// The constant name and its segment differ here: ConfigAlarmCategories ends in configalarms.
    /// </summary>
    public const string ConfigAlarmCategories = ClaimsBase + "/" + "configalarms";
    public const string AlarmCategoryMaintenance = ClaimsBase + "/" + "alarmcategorymaintenance";
    public const string AlarmCategoryWarning = ClaimsBase + "/" + "alarmcategorywarning";
    public const string AlarmCategoryCritical = ClaimsBase + "/" + "alarmcategorycritical";
    public const string AlarmCategoryThreat = ClaimsBase + "/" + "alarmcategorythreat";
  }
}
