// Stand-in for DOTween, the tweening package: three game files import its namespace and call
// nothing in it, so it holds one empty type that makes the namespace exist.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
