using System;

namespace Ixdalin.MapView.Core.Annotations
{
  /// <summary>
  /// Indicates that parameter is regular expression pattern.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class RegexPatternAttribute : Attribute
  {
  }
}
