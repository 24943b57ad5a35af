// Stand-in for the shared library's sequence and delegate helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mars.Common.Tools
{
	public static class EnumerableExtensions
	{
		public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach (var item in items)
				action(item);
		}

		/// <summary>
		/// For the AddRange methods of WinForms item collections, which take object[].
		/// </summary>
		public static object[] ToObjectArray(this IEnumerable items)
		{
			return items.Cast<object>().ToArray();
		}

		/// <summary>
		/// Adapts an action on a derived type to its base type; the argument is cast on each call.
		/// </summary>
		public static Action<TBase> CastArg<TBase, TDerived>(this Action<TDerived> action)
			where TDerived : TBase
		{
			return item => action((TDerived) item);
		}
	}
}
