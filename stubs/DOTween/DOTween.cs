// PLACEHOLDER (to be replaced): Stand-in for DG.Tweening.DOTween.
namespace DG.Tweening
{
    public static partial class DOTween
    {
        internal static void Tick(float deltaTime, float unscaledDeltaTime) { }
    }
}
