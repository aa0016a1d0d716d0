/*
 * Marker attribute for parameters only; it carries no data or logic.
 */
using System;

namespace Ixdalin.MapView.Core.Annotations
{
  [AttributeUsage( AttributeTargets.Parameter )]
  public sealed class AspMvcViewComponentAttribute : Attribute
  {
  }
}
