using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pulse.Gui.Extensions
{
	public static class FocusManager
	{
		/// <summary>
		/// Set the Focus to a control
		/// </summary>
		/// <param name="screen">The ViewModel this function is applied to</param>
		/// <param name="propertyExpression">Expression referring to a property with a lambda</param>
		/// <returns>True if Focus was applied to the control, otherwise false</returns>
		public static bool SetFocus(this Caliburn.Micro.IViewAware screen, Expression<System.Func<object>> propertyExpression)
		{
			// Only the member name is used, so () => UserName searches for "UserName".
			return screen.SetFocus(Caliburn.Micro.ExpressionExtensions.GetMemberInfo(propertyExpression).Name);
		}

		/// <summary>
		/// Set the Focus to a control
		/// </summary>
		/// <param name="screen">The ViewModel this function is applied to</param>
		/// <param name="property">String containing exact or potentially unique name of the property</param>
		/// <returns>True if Focus was applied to the control, otherwise false</returns>
		public static bool SetFocus(this Caliburn.Micro.IViewAware screen, string property)
		{
			// Views other than a UserControl are not searched and give false.
			var view = screen.GetView() as UserControl;
			if (view != null)
			{
				var control = FindChild(view, property);
				// Focus() can still return false, for example on a disabled or non-focusable
				// control.
				return control != null && control.Focus();
			}
			return false;
		}



		/// <summary>
		/// Depth-first over the visual tree; the first element whose Name or bound source property
		/// equals childName wins.
		/// </summary>
		private static FrameworkElement FindChild(UIElement parent, string childName)
		{
			if (parent == null || string.IsNullOrWhiteSpace(childName))
			{
				return null;
			}
			FrameworkElement foundChild = null;
			var childrenCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);

			for (var i = 0; i < childrenCount; i++)
			{
				var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i) as FrameworkElement;
				if (child == null) continue;
				var bindingExpression = GetBindingExpression(child);

				if (child.Name == childName)
				{
					foundChild = child;
					break;
				}
				// Lets a convention-bound control be found by its view-model property name without
				// an x:Name.
				if (bindingExpression != null && bindingExpression.ResolvedSourcePropertyName == childName)
				{
					foundChild = child;
					break;
				}

				foundChild = FindChild(child, childName);
				if (foundChild != null)
				{
					if (foundChild.Name == childName)
						break;

					var foundBindingExpression = GetBindingExpression(foundChild);
					if (foundBindingExpression != null && foundBindingExpression.ResolvedSourcePropertyName == childName)
						break;
				}
			}
			return foundChild;
		}

		private static BindingExpression GetBindingExpression(FrameworkElement control)
		{
			if (control == null)
			{
				return null;
			}

			BindingExpression bindingExpression = null;
			// Null when Caliburn has no convention for this control type or that property is
			// unbound.
			var elementConvention = Caliburn.Micro.ConventionManager.GetElementConvention(control.GetType());
			if (elementConvention != null)
			{
				var bindableProperty = elementConvention.GetBindableProperty(control);
				if (bindableProperty != null)
				{
					bindingExpression = control.GetBindingExpression(bindableProperty);
				}
			}
			return bindingExpression;
		}
	}
}
