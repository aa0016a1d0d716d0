/*
 * Marker attribute for methods and classes, with no data or behavior.
 */
using System;

namespace Ixdalin.MapView.Core.Annotations
{
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
  public sealed class AspMvcSuppressViewErrorAttribute : Attribute
  {
  }
}
