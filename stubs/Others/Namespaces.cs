// Stand-in for outside namespaces that src names only in a `using` (DarkTonic.MasterAudio, SimpleJSON): nothing of them is used, so each namespace just exists.
namespace DarkTonic.MasterAudio
{
}

namespace SimpleJSON
{
}
