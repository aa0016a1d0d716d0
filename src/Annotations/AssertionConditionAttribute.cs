/*
 * Defines four assertion conditions and a parameter attribute that stores one of them, which is
 * fixed when the attribute is constructed.
 */
using System;

namespace Ixdalin.MapView.Core.Annotations
{
  public enum AssertionConditionType
  {
    IS_TRUE,
    IS_FALSE,
    IS_NULL,
    IS_NOT_NULL
  }


  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AssertionConditionAttribute : Attribute
  {

    public AssertionConditionAttribute(AssertionConditionType conditionType)
    {
      ConditionType = conditionType;
    }

    /// <summary>
    /// The private setter means only the constructor assigns the condition, so it cannot change
    /// after construction.
    /// </summary>
    public AssertionConditionType ConditionType { get; private set; }
  }
}
