// Stand-in for Unity's UnityEngine.Networking namespace (engine not rebuilt): src only names it in a `using`.
namespace UnityEngine.Networking
{
}
