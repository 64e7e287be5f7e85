// Stands in for DOTween (DG.Tweening): Init/SetCapacity and the UI module's RectTransform.DOAnchorPosY tween.
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour { Verbose }

    public class DOTween
    {
        static readonly DOTween settings = new DOTween();

        // Nothing to set up: tweens run on the frames of their target.
        public static DOTween Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            return settings;
        }

        public DOTween SetCapacity(int tweenersCapacity, int sequencesCapacity)
        {
            return this;
        }
    }

    public static class DOTweenModuleUI
    {
        // Moves anchoredPosition.y to endValue over duration seconds (at once when duration <= 0);
        // a new tween on the same target replaces the running one.
        public static void DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            AnchorPosYTween tween = target.gameObject.GetComponent<AnchorPosYTween>();
            if (duration <= 0)
            {
                if (tween) tween.enabled = false;
                Vector2 p = target.anchoredPosition;
                p.y = endValue;
                target.anchoredPosition = p;
                return;
            }
            if (!tween) tween = target.gameObject.AddComponent<AnchorPosYTween>();
            tween.target = target;
            tween.from = target.anchoredPosition.y;
            tween.to = endValue;
            tween.duration = duration;
            tween.elapsed = 0;
            tween.enabled = true;
        }
    }

    // Hidden driver of one running DOAnchorPosY tween.
    internal class AnchorPosYTween : MonoBehaviour
    {
        internal RectTransform target;
        internal float from, to, duration, elapsed;

        void Update()
        {
            elapsed += Time.deltaTime;
            Vector2 p = target.anchoredPosition;
            p.y = elapsed >= duration ? to : from + (to - from) * elapsed / duration;
            target.anchoredPosition = p;
            if (elapsed >= duration) enabled = false;
        }
    }
}
