// Stand-in for the DOTween tween library (DG.Tweening): ease curves.
using System;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InOutQuad, OutCubic, InOutCirc, InBack, OutBack, Flash }

    internal static class Easing
    {
        const float Back = 1.70158f;

        // Share of the way from start to end at time share t (0..1).
        internal static float Evaluate(Ease ease, float t)
        {
            double x = t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine: return (float)((1 - Math.Cos(Math.PI * x)) / 2);
                case Ease.OutQuad: return (float)(1 - (1 - x) * (1 - x));
                case Ease.InOutQuad: return (float)(x < 0.5 ? 2 * x * x : 1 - 2 * (1 - x) * (1 - x));
                case Ease.OutCubic: return (float)(1 - Math.Pow(1 - x, 3));
                case Ease.InOutCirc:
                    return (float)(x < 0.5 ? (1 - Math.Sqrt(1 - 4 * x * x)) / 2 : (1 + Math.Sqrt(1 - 4 * (1 - x) * (1 - x))) / 2);
                case Ease.InBack: return (float)((Back + 1) * x * x * x - Back * x * x);
                case Ease.OutBack: return (float)(1 + (Back + 1) * Math.Pow(x - 1, 3) + Back * (x - 1) * (x - 1));
                // Three flashes: out to the end value and back twice, then out to stay.
                case Ease.Flash: return (float)Math.Abs(Math.Sin(3 * Math.PI * x / 2));
                default: return t;
            }
        }
    }
}
