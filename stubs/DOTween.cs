// Stand-in for the DOTween library: the scripts only name its namespace DG.Tweening (using
// DG.Tweening;) and call nothing in it, so it holds one empty internal placeholder type, which a
// namespace needs in order to exist.
namespace DG.Tweening
{
    internal static class Placeholder
    {
    }
}
