using System;

namespace Ixdalin.MapView.Core.Annotations {
  /// <summary>
  /// ASP.NET attribute. Indicates that a member represents a data field in a data source control.
  /// </summary>
  [AttributeUsage( AttributeTargets.Method | AttributeTargets.Property, Inherited = true )]
  public sealed class AspDataFieldAttribute : Attribute {

  }

  /// <summary>
  /// ASP.NET attribute. Indicates that a member represents a set of data fields in a data source control.
  /// </summary>
  [AttributeUsage( AttributeTargets.Method | AttributeTargets.Property, Inherited = true )]
  public sealed class AspDataFieldsAttribute : Attribute {

  }

  /// <summary>
  /// ASP.NET attribute. Indicates that a property refers to a method in the ASP.NET page.
  /// </summary>
  [AttributeUsage( AttributeTargets.Property, Inherited = true )]
  public sealed class AspMethodPropertyAttribute : Attribute {

  }

  /// <summary>
  /// ASP.NET attribute. Indicates that a property refers to a type.
  /// </summary>
  [AttributeUsage( AttributeTargets.Property, Inherited = true )]
  public sealed class AspTypePropertyAttribute : Attribute {

    /// <summary>
    /// Set only by the constructor; the private setter keeps it fixed once the attribute is built.
    /// </summary>
    public bool CreateConstructorReferences { get; private set; }

    /// <summary>
    /// There is no parameterless constructor, so the attribute cannot be applied without passing
    /// this flag.
    /// </summary>
    public AspTypePropertyAttribute( bool createConstructorReferences ) {
      CreateConstructorReferences = createConstructorReferences;
    }
  }

  /// <summary>
  /// Razor attribute. Indicates that a method is a razor-declared helper.
  /// </summary>
  [AttributeUsage( AttributeTargets.Method )]
  public sealed class RazorHelperCommonAttribute : Attribute {

  }

  /// <summary>
  /// Razor attribute. Indicates that a property holds a path to a Razor Layout.
  /// </summary>
  [AttributeUsage( AttributeTargets.Property )]
  public sealed class RazorLayoutAttribute : Attribute {

  }

  /// <summary>
  /// Razor attribute. Indicates that a method does not write anything to the rendering context 
  /// when invoked from code block and is used to build nested markup.
  /// </summary>
  [AttributeUsage( AttributeTargets.Method )]
  public sealed class RazorWriteLiteralMethodAttribute : Attribute {

  }

  /// <summary>
  /// Razor attribute. Indicates that a method does not write anything to the rendering context 
  /// when invoked from code block and is used to build nested markup that can be asynchronously awaited.
  /// </summary>
  [AttributeUsage( AttributeTargets.Method )]
  public sealed class RazorWriteMethodAttribute : Attribute {

  }

  /// <summary>
  /// Razor attribute. Indicates that a method parameter is written by a Razor write method.
  /// </summary>
  [AttributeUsage( AttributeTargets.Parameter )]
  public sealed class RazorWriteMethodParameterAttribute : Attribute {

  }

  /// <summary>
  /// Marker with no data that the compiler accepts on methods and parameters, unlike the other
  /// Razor markers here, which allow a single target.
  /// </summary>
  [AttributeUsage( AttributeTargets.Method | AttributeTargets.Parameter )]
  public sealed class RazorSectionAttribute : Attribute {

  }
}
