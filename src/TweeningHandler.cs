/*
 * Plays the tween set up on a GameObject's DOTweenAnimation component, forward after rebuilding it
 * or backward. The static instance is assigned in Start, so it is null before then.
 */
using UnityEngine;
using DG.Tweening;

public class TweeningHandler : MonoBehaviour
{
    public static TweeningHandler tweeningInstance;
    void Start()
    {
        tweeningInstance = this;
    }
    
    public void PlayTween(GameObject currentGameObject)
    {
        currentGameObject.GetComponent<DOTweenAnimation>().CreateTween();
        currentGameObject.GetComponent<DOTweenAnimation>().DOPlay();
    }

    public void PlayBackwardTween(GameObject currentGameObject)
    {
        currentGameObject.GetComponent<DOTweenAnimation>().DOPlayBackwards();
    }
}
