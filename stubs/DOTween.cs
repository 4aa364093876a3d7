// Stand-in for DOTween (DG.Tweening): tweens and sequences that run on the engine stand-in's frames.
namespace DG.Tweening
{
    public static class DOTween
    {
        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
        }

        public static int KillAll(bool complete = false)
        {
            return 0;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public class Tween
    {
    }

    public sealed class Sequence : Tween
    {
    }
}
