using System;

namespace Ixdalin.MapView.Core.Annotations
{
  /// <summary>
  /// XAML attribute, used on UserControl.
  /// Indicates the ItemsSource of the UserControl 
  /// </summary>
  /// <example>
  /// [XamlItemsControl]
  /// public partial class XAMLFilledListControl : UserControl, IXAMLFilledListControl
  /// {
  /// }
  /// </example>
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class XamlItemsControlAttribute : Attribute
  {
  }

  /// <summary>
  /// XAML attribute, used on UserControl property of type IEnumerable.
  /// Indicates the ItemBinding of the ItemsControl in the UserControl 
  /// </summary>
  /// <example>
  /// [XamlItemsControl]
  /// public partial class XAMLFilledListControl : UserControl, IXAMLFilledListControl
  /// {
  ///    [XamlItemBindingOfItemsControl]
  ///    [ItemNotNull]
  ///    public IEnumerable&lt;string&gt; ItemsSource {
  ///      get {
  ///        yield return "first item";
  ///        yield return "second item";
  ///        foreach (var line in xamlFilledFileReadContent) {
  ///          yield return line;
  ///        }
  ///      }
  ///    }
  /// }
  /// </example>
  [AttributeUsage(AttributeTargets.Property)]
  public sealed class XamlItemBindingOfItemsControlAttribute : Attribute
  {
  }
}
