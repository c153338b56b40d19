// Stands in for the Unity engine: the namespaces UnityEngine.Networking and UnityEngine.Assertions, which the scripts name
// in using lines without calling anything of them.
namespace UnityEngine.Networking
{
	static class NamespaceMarker { }
}

namespace UnityEngine.Assertions
{
	static class NamespaceMarker { }
}
