/*
 * Counts down a refill period by wall-clock time rather than frame time, showing minutes and
 * seconds in a text field. StartTimer sets the full duration, ResumeTimer continues from the
 * current remainder, and PauseTimer stops the per-frame deduction.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class EnergyHandler : MonoBehaviour
{
    public int minutesToRefill;
    private DateTime exitTime;
    private DateTime presentTime;
    private DateTime previousTime;
    private bool isTimerOn;
    private int secondsLeft;
    private int prevTimeTemp;
    private int currTimeTemp;
    public Text timeText;

    private bool notDead;

    public void ResumeTimer()
    {
        notDead = true;
        // Re-anchors both readings to now so the paused interval is not deducted.
        exitTime = DateTime.Now;
        isTimerOn = true;

        presentTime = exitTime;
    }

    public void StartTimer()
    {
        notDead = true;
        presentTime = DateTime.Now;
        exitTime = DateTime.Now;
        isTimerOn = true;
        secondsLeft = minutesToRefill * 60;
    }

    public void PauseTimer()
    {
        isTimerOn = false;
    }

    void LateUpdate()
    {
        if (isTimerOn)
        {
            // Seconds are unpadded: 125 reads "2 : 5".
            timeText.text = (secondsLeft / 60) + " : " + (secondsLeft % 60);
            secondsLeft -= TimeFrameBetweenLateUpdateFrames();
            // notDead flips once, when the count first reaches zero; counting continues below
            // zero.
            if (secondsLeft <= 0 && notDead)
            {
                notDead = false;
            }

        }
    }

    /// <summary>
    /// Whole seconds since the last call, counted from when the clock last started. The result is
    /// capped at the full refill time, so one long gap cannot subtract more than that.
    /// </summary>
    private int TimeFrameBetweenLateUpdateFrames()
    {
        previousTime = presentTime;
        presentTime = DateTime.Now;
        // Each reading is truncated separately, so fractions carry over: 0.9 s then 1.1 s gives 0
        // and 1, deducting one second.
        prevTimeTemp = (int)(previousTime - exitTime).TotalSeconds;
        currTimeTemp = (int)(presentTime - exitTime).TotalSeconds;
        if (Mathf.Abs(prevTimeTemp - currTimeTemp) > minutesToRefill * 60)
        {
            return minutesToRefill * 60;
        }
        else
        {
            return Mathf.Abs(prevTimeTemp - currTimeTemp);
        }
    }
}
