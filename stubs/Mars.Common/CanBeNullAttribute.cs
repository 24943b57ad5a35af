// Stand-in for the shared library's CanBeNull annotation: marks a member whose value may be null.
using System;

namespace Mars.Common
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field
		| AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class CanBeNullAttribute : Attribute
	{
	}
}
