// Stand-in for the shared library's list of settings names picked by expression
// (PropertiesFor<Settings>().Property(s => s.X)...GetNames()).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Mars.Common.Profiles
{
	public class SettingsPropertyNames<T>
	{
		private readonly List<string> names = new List<string>();

		public SettingsPropertyNames<T> Property<TValue>(Expression<Func<T, TValue>> property)
		{
			var body = property.Body;
			// A value-type property picked into an object-typed lambda arrives wrapped in a Convert.
			var unary = body as UnaryExpression;
			if (unary != null && unary.NodeType == ExpressionType.Convert)
				body = unary.Operand;
			var member = body as MemberExpression;
			if (member == null)
				throw new ArgumentException("Expected a property access such as s => s.Name", "property");
			names.Add(member.Member.Name);
			return this;
		}

		public string[] GetNames()
		{
			return names.ToArray();
		}
	}
}
