// Stand-in for the shared library's expression helpers: member names from lambdas, and data
// bindings named by them.
using System;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Mars.Common.Expressions
{
	public static class ExpressionExtensions
	{
		/// <summary>
		/// The name of the member the lambda reads: GetNameFor(x =&gt; x.Title) is "Title".
		/// </summary>
		public static string GetNameFor<T, TResult>(Expression<Func<T, TResult>> expression)
		{
			var body = expression.Body;
			// Value-type members read as object come wrapped in a conversion.
			var unary = body as UnaryExpression;
			if (unary != null && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
				body = unary.Operand;
			var member = body as MemberExpression;
			if (member == null)
				throw new ArgumentException("Expression does not read a member: " + expression, "expression");
			return member.Member.Name;
		}

		/// <summary>
		/// Binds a property of the control to a property of the source, both named by lambdas:
		/// textBox.AddBinding(x =&gt; x.Text, tool, item =&gt; item.Title).
		/// </summary>
		public static Binding AddBinding<TControl, TSource, TValue>(this TControl control,
			Expression<Func<TControl, TValue>> controlProperty, TSource source, Expression<Func<TSource, TValue>> sourceProperty)
			where TControl : Control
		{
			var binding = new Binding(GetNameFor(controlProperty), source, GetNameFor(sourceProperty), true,
				DataSourceUpdateMode.OnPropertyChanged);
			control.DataBindings.Add(binding);
			return binding;
		}

		/// <summary>
		/// Removes the control's bindings of the named property, if any.
		/// </summary>
		public static void RemoveBinding<TControl, TValue>(this TControl control, Expression<Func<TControl, TValue>> controlProperty)
			where TControl : Control
		{
			var name = GetNameFor(controlProperty);
			for (var i = control.DataBindings.Count - 1; i >= 0; i--)
			{
				var binding = control.DataBindings[i];
				if (string.Equals(binding.PropertyName, name, StringComparison.Ordinal))
					control.DataBindings.Remove(binding);
			}
		}
	}
}
