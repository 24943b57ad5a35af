// Stand-in for namespaces of the shared library that callers import but take no type from; the
// markers below only make the namespaces exist.
namespace Mars.Common.Core
{
	internal static class NamespaceMarker
	{
	}
}

namespace Mars.Common.Core.Logging
{
	internal static class NamespaceMarker
	{
	}
}

namespace Mars.Common.ComponentModel
{
	internal static class NamespaceMarker
	{
	}
}
