// Stand-in for the shared library's expression helpers: member names from lambdas.
using System;
using System.Linq.Expressions;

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
	}
}
