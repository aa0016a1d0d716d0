/*
 * Product naming strings, where ProductFullName is composed at compile time from ProductFamily, a
 * spaced hyphen and ProductName.
 */
namespace Ixdalin.MapView.Core.Constants {
  public static class ProductConstants {

    public const string Publisher = "Ixdalin Sicherheitssysteme";
    public const string ProductFamily = "Access Management System";
    public const string ProductName = "Map View";
    public const string ProductFullName = ProductFamily + " - " + ProductName;

  }
}
