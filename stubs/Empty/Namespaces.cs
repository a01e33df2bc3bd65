// Stand-in for DOTween (DG.Tweening) and Boomlagoon's JSON (Boomlagoon.JSON): the game only names
// them in `using` lines. An empty namespace declaration is not enough across assemblies (a
// namespace reaches the game's build only through a type in it), so each holds one internal,
// unused placeholder type.
namespace DG.Tweening
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Boomlagoon.JSON
{
    internal static class NamespacePlaceholder
    {
    }
}
