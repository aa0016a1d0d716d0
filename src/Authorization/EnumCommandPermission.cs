/*
 * Command permission kinds with explicit values 0 through 6, where None is 0.
 */
namespace Ixdalin.MapView.Core.Authorization {
  public enum EnumCommandPermission {
    None = 0,
    Door = 1,
    Reader = 2,
    Controller = 3,
    System = 4,
    SpecialDoor = 5,
    DipDop = 6
  }
}
