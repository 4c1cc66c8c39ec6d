// Stand-in for outside namespaces that src names only in a `using` (DarkTonic.MasterAudio, SimpleJSON): nothing of them is used.
// A namespace with no type does not reach a referencing assembly, so each holds one empty marker type.
namespace DarkTonic.MasterAudio
{
	public static class NamespaceMarker { }
}

namespace SimpleJSON
{
	public static class NamespaceMarker { }
}
