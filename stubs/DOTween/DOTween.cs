// Stand-in for the DOTween asset: a DOTweenAnimation component that remembers its tween and its
// direction, and Image.DOFillAmount, which sets the fill at once.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public bool tweenCreated;
        public bool isPlaying;
        public bool playingBackwards;

        public void CreateTween()
        {
            tweenCreated = true;
            isPlaying = false;
            playingBackwards = false;
        }

        public void DOPlay()
        {
            if (tweenCreated)
            {
                isPlaying = true;
                playingBackwards = false;
            }
        }

        public void DOPlayBackwards()
        {
            if (tweenCreated)
            {
                isPlaying = true;
                playingBackwards = true;
            }
        }
    }

    public static class ImageTweenExtensions
    {
        public static void DOFillAmount(this Image image, float endValue, float duration)
        {
            image.fillAmount = endValue;
        }
    }
}
