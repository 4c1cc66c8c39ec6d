// Stand-in for Unity's UnityEngine.Networking namespace (engine not rebuilt): src only names it in a `using`.
// A namespace with no type does not reach a referencing assembly, so it holds one empty marker type.
namespace UnityEngine.Networking
{
	public static class NamespaceMarker { }
}
