/*
 * Holds which balls are unlocked and which ball the player uses, in static fields that BallUIItem
 * reads too, and saves both to PlayerPrefs. Awake loads them, or on a first run starts with only
 * ball 0 unlocked. UnlockNewBall picks a random locked ball, saves the array and moves the UI to
 * the unlock screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallShopController : MonoBehaviour
{
    #region Static Variables

    public static int actualBallIndex;
    public static int[] unlockedBalls;      // one entry per ball of UIController.ballUISprites, 1 = unlocked

    #endregion

    #region Public Variables

    [Space(15f)]
    public UIController uiController;

    #endregion

    #region Metods

    private void Awake()
    {
        int ballCount = uiController.ballUISprites.Length;

        if (PlayerPrefs.HasKey("unlockedBalls"))
        {
            // A saved array keeps the length it was saved with, which need not match
            // ballUISprites.Length; only the first-run branch sizes it from ballCount.
            unlockedBalls = PlayerPrefsX.GetIntArray("unlockedBalls");
        }
        else
        {
            unlockedBalls = new int[ballCount];
            unlockedBalls[0] = 1;
        }

        if (PlayerPrefs.HasKey("actualBallIndex"))
        {
            // Without a saved key the static keeps whatever it already holds, 0 if never set.
            actualBallIndex = PlayerPrefs.GetInt("actualBallIndex");
        }
    }

    public static void SetActualBallIndex(int idx)
    {
        actualBallIndex = idx;
        PlayerPrefs.SetInt("actualBallIndex", actualBallIndex);
    }

    /// <summary>
    /// Is there still a locked ball to unlock.
    /// </summary>
    public bool IsBallAviable()
    {
        for (int i = 0; i < unlockedBalls.Length; i++)
        {
            if (unlockedBalls[i] == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unlocks a random locked ball, saves it and shows it on the ball unlock screen.
    /// </summary>
    public void UnlockNewBall()
    {
        List<int> lockedBalls = new List<int>();

        for (int i = 0; i < unlockedBalls.Length; i++)
        {
            if (unlockedBalls[i] == 0)
            {
                lockedBalls.Add(i);
            }
        }

        // Precondition: at least one ball is still locked, as IsBallAviable reports.
        int newBallIdx = lockedBalls[Random.Range(0, lockedBalls.Count)];

        unlockedBalls[newBallIdx] = 1;
        PlayerPrefsX.SetIntArray("unlockedBalls", unlockedBalls);
        PlayerPrefsX.SetBool("newBall", true);

        if (uiController.resultScreen.activeInHierarchy)
        {
            uiController.FromResultScreenToBallUnlock(newBallIdx);
        }
        else
        {
            uiController.FromChallengesToBallUnlock(newBallIdx);
        }
    }

    #endregion
}
