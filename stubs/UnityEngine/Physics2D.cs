// PLACEHOLDER (to be replaced): Stand-in for UnityEngine.Physics2D.
namespace UnityEngine
{
    public static partial class Physics2D
    {
        internal static void Step(float dt) { }
    }
}
