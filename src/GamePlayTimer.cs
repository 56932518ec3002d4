/*
 * Counts a whole number of seconds down to zero, once per second. It shows mm:ss in a Text, raises
 * a change callback on each tick and raises an end callback when zero is reached. The countdown is
 * a coroutine that starts itself again after each tick while isCounting stays true. Pause clears
 * that flag and records the time. Resume waits until at least one second has passed since the
 * pause before counting again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayTimer : MonoBehaviour {
    public delegate void OnTimeChange(float Remains);
    public delegate void OnTimeEnd();

    public OnTimeEnd OnTimeEnded;
    public OnTimeChange OnTimeChanged;
    public Text Text;
    
    private bool isCounting = false;
    private int TimerSeconds;
    private float PauseTime;

    private void Awake()
    {
        Text.text = "-";
    }

    IEnumerator CountDown()
    {
        // The tick comes after the wait, so the first decrement happens one second after Play.
        yield return new WaitForSeconds(1);
        if (isCounting && TimerSeconds > 0)
        {
            TimerSeconds--;
            Text.text = GetValue();
            if (OnTimeChanged != null)
            {
                OnTimeChanged(TimerSeconds);
            }
        }
        if (isCounting && TimerSeconds <= 0)
        {
            isCounting = false;
            if (OnTimeEnded != null)
            {
                OnTimeEnded();
            }
            
        }
        if (isCounting)
        {
            StartCoroutine(CountDown());
        }
    }

    string GetValue()
    {
        // E.g. 125 seconds shows 02:05.
        string Minutes = Mathf.Floor(TimerSeconds/60).ToString().PadLeft(2, '0');
        string Seconds = Mathf.Floor(TimerSeconds%60).ToString().PadLeft(2, '0');
        return Minutes + ":" + Seconds;
    }

    public void Play()
    {
        gameObject.SetActive(true);
        if (!isCounting)
        {
            isCounting = true;
            StartCoroutine(CountDown());
        }
    }

    public void Pause()
    {
        if(isCounting)
        {
            isCounting = false;
            PauseTime = Time.timeSinceLevelLoad;
            StopCoroutine(CountDown());
        }
    }

    public void Resume()
    {
        if (!isCounting && TimerSeconds > 0)
        {
            if (Time.timeSinceLevelLoad - PauseTime > 1)
            {
                isCounting = true;
                StartCoroutine(CountDown());
            } else
            {
                // Waits out the rest of the second, e.g. 0.3 s after pausing it waits 0.7 s, then
                // calls Resume again.
                StartCoroutine(ResumeAfterWhile(1 - (Time.timeSinceLevelLoad - PauseTime)));
            }
        }
    }

    IEnumerator ResumeAfterWhile(float Delay)
    {
        yield return new WaitForSeconds(Delay);
        Resume();
    }

    public void SetTimeSeconds(int Seconds)
    {
        TimerSeconds = Seconds;
    }

    public void IncreaseSeconds(int Seconds)
    {
        TimerSeconds += Seconds;
    }

    public void SetColor(Color color)
    {
        Text.color = color;
    }
}
