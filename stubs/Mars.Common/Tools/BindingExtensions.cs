// Stand-in for the shared library's data-binding helpers: bindings named by lambdas.
using System;
using System.Linq.Expressions;
using System.Windows.Forms;
using Mars.Common.Expressions;

namespace Mars.Common.Tools
{
	public static class BindingExtensions
	{
		/// <summary>
		/// Binds a property of the control to a property of the source, both named by lambdas:
		/// textBox.AddBinding(x =&gt; x.Text, tool, item =&gt; item.Title). Changes in the
		/// control reach the source when the control is validated.
		/// </summary>
		public static Binding AddBinding<TControl, TSource, TValue>(this TControl control,
			Expression<Func<TControl, TValue>> controlProperty, TSource source, Expression<Func<TSource, TValue>> sourceProperty)
			where TControl : Control
		{
			return control.DataBindings.Add(ExpressionExtensions.GetNameFor(controlProperty), source,
				ExpressionExtensions.GetNameFor(sourceProperty));
		}

		/// <summary>
		/// Removes the control's bindings of the named property, if any.
		/// </summary>
		public static void RemoveBinding<TControl, TValue>(this TControl control, Expression<Func<TControl, TValue>> controlProperty)
			where TControl : Control
		{
			var name = ExpressionExtensions.GetNameFor(controlProperty);
			for (var i = control.DataBindings.Count - 1; i >= 0; i--)
			{
				var binding = control.DataBindings[i];
				if (!string.Equals(binding.PropertyName, name, StringComparison.Ordinal))
					continue;
				// Mono's binding keeps writing the control back into its source after removal.
				binding.DataSourceUpdateMode = DataSourceUpdateMode.Never;
				control.DataBindings.Remove(binding);
			}
		}
	}
}
