// Stand-in for the DOTween tween library (DG.Tweening): DOTween Pro's DOTweenAnimation, a tween set up in the inspector.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        /// <summary>
        /// This stub has only six kinds of tween, while DOTween Pro's DOTweenAnimation offers more,
        /// such as rotations, punches, shakes and text.
        /// </summary>
        public enum AnimationType { Move, LocalMove, LocalRotate, Scale, Fade, Color }

        public AnimationType animationType;
        public Vector3 endValueV3;
        public float endValueFloat;
        public Color endValueColor = Color.white;
        public float duration = 1;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isRelative;
        public bool autoPlay = true;

        Tween tween;

        void Start()
        {
            if (autoPlay) DOPlay();
        }

        // Plays the configured tween: resumes it when paused, makes it anew when none is running.
        public void DOPlay()
        {
            if (tween == null || tween.killed) tween = Create();
            tween.Play();
        }

        public void DOPause()
        {
            if (tween != null) tween.Pause();
        }

        public void DOKill()
        {
            if (tween != null) tween.Kill();
            tween = null;
        }

        Tween Create()
        {
            Tween t;
            var sr = GetComponent<SpriteRenderer>();
            var g = GetComponent<Graphic>();
            switch (animationType)
            {
                case AnimationType.Move: t = transform.DOMove(endValueV3, duration); break;
                case AnimationType.LocalMove: t = transform.DOLocalMove(endValueV3, duration); break;
                case AnimationType.LocalRotate: t = transform.DOLocalRotate(endValueV3, duration); break;
                case AnimationType.Scale: t = transform.DOScale(endValueV3, duration); break;
                // Fade and Color drive only a SpriteRenderer or a uGUI Graphic in this stub, while
                // DOTween Pro's component also handles other targets, such as a CanvasGroup for
                // fades.
                case AnimationType.Fade:
                    t = sr != null
                        ? DOTween.To(() => sr.color.a, v => { var c = sr.color; c.a = v; sr.color = c; }, endValueFloat, duration,
                            ShortcutExtensions.LerpF, ShortcutExtensions.AddF, sr)
                        : g.DOFade(endValueFloat, duration);
                    break;
                default:
                    t = sr != null
                        ? DOTween.To(() => sr.color, v => sr.color = v, endValueColor, duration, ShortcutExtensions.LerpC, ShortcutExtensions.AddC, sr)
                        : g.DOColor(endValueColor, duration);
                    break;
            }
            return t.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetRelative(isRelative);
        }
    }
}
