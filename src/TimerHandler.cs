/*
 * Counts down a refill period in wall-clock seconds, shows minutes and seconds in a text field,
 * and sends the level-fail event once it reaches zero. StartTimer resets the full count,
 * ResumeTimer restarts the clock from now while keeping the remaining seconds, and PauseTimer
 * halts the countdown. Each LateUpdate subtracts the whole seconds elapsed by DateTime.Now.
 */
using UnityEngine;
using TMPro;
using System;

public class TimerHandler : MonoBehaviour
{
    public int minutesToRefill;
    DateTime exitTime;
    DateTime presentTime;
    DateTime previousTime;
    bool isTimerOn;
    int secondsLeft;
    int prevTimeTemp;
    int currTimeTemp;
    public TextMeshProUGUI timeText;
    bool notDead;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void ResumeTimer()
    {
        notDead = true;
       exitTime= DateTime.Now;
        isTimerOn = true;
        presentTime = exitTime;

    }
    public void StartTimer()
    {
        notDead = true;

        presentTime = DateTime.Now;

        exitTime = DateTime.Now;
        isTimerOn = true;
        secondsLeft = minutesToRefill* 60;

    }
    public void PauseTimer()
    {
        isTimerOn = false;
    }
    // LateUpdate is called once per frame
    void LateUpdate()
    {
        if (isTimerOn)
        {
            // Seconds are not zero-padded: 125 shows as 2 : 5.
            timeText.text = (secondsLeft/60) + " : " + (secondsLeft%60);
            secondsLeft = secondsLeft - TimeFrameBetweenLateUpdateFrames();
            if (secondsLeft <= 0 && notDead)
            {
                notDead = false;
                EventHandler.OnLevelFail.Send();
            }

        }
    }
    int TimeFrameBetweenLateUpdateFrames()
    {
        previousTime = presentTime;
        presentTime = DateTime.Now;

        // Truncating both offsets before subtracting keeps fractions from being lost: offsets 0.4
        // s and 1.1 s give 0 and 1, removing 1 second.
        prevTimeTemp = (int)(previousTime - exitTime).TotalSeconds;
        currTimeTemp = (int)(presentTime - exitTime).TotalSeconds;

        if(Mathf.Abs(prevTimeTemp- currTimeTemp)> minutesToRefill * 60)
        {
            return minutesToRefill * 60;
        }
        return Mathf.Abs(prevTimeTemp - currTimeTemp);
    }
}
