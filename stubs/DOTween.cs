// Stand-in for the DOTween tweening plug-in (DG.Tweening): the scripts import it and call nothing,
// so only its namespace is here.
namespace DG.Tweening
{
    internal static class DOTween
    {
    }
}
