using System;

namespace Ixdalin.MapView.Core.Annotations {
  /// <summary>
  /// ASP.NET MVC attribute. Indicates that a parameter is an MVC action.
  /// If applied to a method, the MVC action name is calculated implicitly from the context.
  /// Use this attribute for custom wrappers similar to 
  /// <c>System.Web.Mvc.Html.ChildActionExtensions.RenderAction(HtmlHelper, String)</c>.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
  public sealed class AspMvcActionSelectorAttribute : Attribute {

  }
}
