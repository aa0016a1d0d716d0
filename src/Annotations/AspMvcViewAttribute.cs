/*
 * Marker attribute allowed on methods and parameters, with no members of its own.
 */
using System;

namespace Ixdalin.MapView.Core.Annotations
{
  [AttributeUsage( AttributeTargets.Method | AttributeTargets.Parameter )]
  public sealed class AspMvcViewAttribute : Attribute
  {
  }
}
