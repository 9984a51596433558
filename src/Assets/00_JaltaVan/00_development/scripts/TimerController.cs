/*
 * Drives a countdown image with LeanTween. The fill tweens from 1 to 0 over currentTime seconds
 * and starts pulsing once it drops below half. When the tween ends, the ball's BuzzerBeaterMode is
 * called. Each restart shortens the period.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerController : MonoBehaviour
{
    [Space(15f)]
    [Header("Timer")]
    public Image timerImg;
    public float maxTime;
    public float minTime;
    public float currentTime;

    [Space(15f)]
    public Ball ball;

    /// <summary>
    /// Makes the pulse start only once per countdown; it is cleared at each start or restart.
    /// </summary>
    private bool isPulsing;
    private Vector2 pulse = new Vector2(1.15f, 1.8f);

    public void StartTimer()
    {
        isPulsing = false;
        if (!timerImg.gameObject.activeInHierarchy)
        {
            return;
        }

        timerImg.fillAmount = 1;
        timerImg.transform.localScale = Vector3.one;
        currentTime = maxTime;
        LeanTween.value(timerImg.gameObject, 1, 0, currentTime).setOnUpdate((a) =>
        {
            timerImg.fillAmount = a;
            if (a < 0.5f && !isPulsing)
            {
                StartePulse();
            }
        })
     .setOnComplete(() =>
     {
         ball.BuzzerBeaterMode();
     });
    }

    public void RestartTimer()
    {
        isPulsing = false;
        // Example: maxTime 10 becomes 9.75, then 9.50625; 5.1 with minTime 5 becomes 4.9725, since
        // the check runs before scaling.
        if (currentTime > minTime)
        {
            currentTime *= 0.975f;
        }
        timerImg.transform.localScale = Vector3.one;
        timerImg.fillAmount = 1;
        // Cancels the old countdown and the pulse loop so they cannot run on; the scale was reset
        // above because cancel leaves it mid-pulse.
        LeanTween.cancel(timerImg.gameObject);
        LeanTween.value(timerImg.gameObject, 1, 0, currentTime).setOnUpdate((a) =>
        {
            timerImg.fillAmount = a;

            if (a < 0.5f && !isPulsing)
            {
                StartePulse();
            }
        })
     .setOnComplete(() =>
     {
         ball.BuzzerBeaterMode();
     });

    }

    public void PauseTimer()
    {
        LeanTween.pause(timerImg.gameObject);
    }

    public void ResumeTimer()
    {
        LeanTween.resume(timerImg.gameObject);
    }

    public void ResetTimer()
    {
        LeanTween.cancel(timerImg.gameObject);
        timerImg.fillAmount = 0;
        timerImg.transform.localScale = Vector3.one;
        timerImg.color = new Color(1, 1, 1, 0.65f);
    }

    private void StartePulse()
    {
        isPulsing = true;
        LeanTween.scale(timerImg.gameObject, pulse, 0.25f).setLoopPingPong();
    }
}
