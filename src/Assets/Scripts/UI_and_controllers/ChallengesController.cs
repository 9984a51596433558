/*
 * Tracks score-based challenges and a bonus meter that unlocks balls in the shop. Three parallel
 * 37-entry arrays hold each challenge's target best score, its bonus in percent and a claimed
 * flag. Up to five unclaimed challenges, in index order, are shown as items chosen by
 * GetTFirstFiveTargetScoreIdxs. Claiming adds the bonus to totalPercentage, saves both the total
 * and the flags in PlayerPrefs, and animates the meter; at 100 or more, the meter's button lets
 * UnlockBall spend 100 for a new ball. LoadData must run first, since it restores both values and
 * builds the screen.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChallengesController : MonoBehaviour
{
    #region Static Variables

    public static int totalPercentage = 0;
    /// <summary>
    /// Targets rise with the index, so the first unclaimed entry is always the lowest unclaimed
    /// target.
    /// </summary>
    public static int[] targetScores = new int[]{10,50,100,150,200,230,260,290,320,350,375,400,425,450,475,490,505,520,535,550,600,700,800,900,1000,1250,1500,1750,2000,2250,2500,2750,3000,3250,3500,4000,5000};
    /// <summary>
    /// Bonus percent per challenge, at the same index as targetScores: 20 for the first five
    /// entries, then 40, 60 and 80 in blocks of five, and 100 from index 20 on.
    /// </summary>
    public static int[] bonuses = new int[] { 20, 20, 20, 20, 20, 40, 40, 40,40,40,60,60,60,60,60,80,80,80,80,80,100,100,100,100,100,100,100,100,100,100,100,100,100,100,100,100,100};
    /// <summary>
    /// 0 marks a challenge not yet claimed and 1 a claimed one; the whole array is replaced when
    /// saved data is loaded.
    /// </summary>
    public static int[] aviableAchievedBonuses = new int[37];


    #endregion

    #region Public Variables
    
    public TextMeshProUGUI actualTargetScoreText;
    public TextMeshProUGUI bonusText;
    public TextMeshProUGUI claimText;
    public TextMeshProUGUI totalPercentageText;
    public AchievmentItem[] achievmentItems;
    [Space(15f)]
    public Image totalPercentageIndicator;
    [Space(15f)]
    public GameObject bonusButtonGO;
    [Space(15f)]
    public Button totalPercentageBtn;
    [Space(15f)]
    public UIController uIController;
    public BallShopController ballShopController;

    #endregion

    #region Private Variables

    /// <summary>
    /// Indices into the three static arrays for the items now on screen, rebuilt by
    /// GetTFirstFiveTargetScoreIdxs.
    /// </summary>
    private int[] onScreenAchievmentIdxs;
    /// <summary>
    /// The challenge whose bonus the claim button grants; set to the first shown item or to the one
    /// last clicked.
    /// </summary>
    private int actualAchievmentIdx;

    #endregion

    #region Metods

    public void LoadData()
    {
        if (PlayerPrefs.HasKey("totalPercentage"))
        {
            totalPercentage = PlayerPrefs.GetInt("totalPercentage");
        }
        if (PlayerPrefs.HasKey("aviableAchievedBonuses"))
        {
            aviableAchievedBonuses = PlayerPrefsX.GetIntArray("aviableAchievedBonuses");
        }
        SetScreen();
    }

    /// <summary>
    /// Checks only the first unclaimed challenge, the lowest target; e.g. a best score of 120 with
    /// indices 0 and 1 claimed tests index 2, target 100, and returns true.
    /// </summary>
    public bool IsChallengeToClaim()
    {
        GetTFirstFiveTargetScoreIdxs();

        if (onScreenAchievmentIdxs.Length == 0)
        {
            return false;
        }
        if (ScoreController.bestScore >= targetScores[onScreenAchievmentIdxs[0]] && aviableAchievedBonuses[onScreenAchievmentIdxs[0]] == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void SetScreen()
    {
        // Below 100 the meter shows the percent and its button stays off, e.g. 45 gives a fill of
        // 0.45; at 100 or more the meter is full and the button opens the unlock.
        if (totalPercentage < 100)
        {
            totalPercentageText.text = totalPercentage.ToString() + "%";
            totalPercentageBtn.interactable = false;
            totalPercentageIndicator.fillAmount = (float)totalPercentage / 100;
        }
        else
        {
            totalPercentageBtn.interactable = true;
            totalPercentageText.text = TextManager.openText;
            totalPercentageIndicator.fillAmount = 1;
        }

        // Once every challenge is claimed, the items are left as they are.
        if (!IsAchievmentAviable()) return;

        for (int i = 0; i < achievmentItems.Length; i++)
        {
            achievmentItems[i].gameObject.SetActive(false);
        }

        GetTFirstFiveTargetScoreIdxs();

        actualAchievmentIdx = onScreenAchievmentIdxs[0];

        actualTargetScoreText.text = targetScores[onScreenAchievmentIdxs[0]].ToString();
        bonusText.text = TextManager.bonusText + Environment.NewLine + bonuses[onScreenAchievmentIdxs[0]] + "%";

        float rate = 0;

        // A zero best score leaves the rate at 0, so the claim button stays hidden.
        if (ScoreController.bestScore != 0)
        {
            rate = (float)ScoreController.bestScore / targetScores[onScreenAchievmentIdxs[0]];
        }

        // A rate of 1 or more means the best score has reached the target, so the claim button
        // replaces the bonus label.
        if (rate >= 1)
        {
            bonusButtonGO.SetActive(true);
            bonusText.gameObject.SetActive(false);

            claimText.text = TextManager.claimText + Environment.NewLine + $"+{bonuses[actualAchievmentIdx].ToString()}%";
        }
        else
        {
            bonusButtonGO.SetActive(false);
            bonusText.gameObject.SetActive(true);
        }

        // Item i shows the i-th unclaimed challenge, and its button responds only once the best
        // score reaches that target.
        for (int i = 0; i < onScreenAchievmentIdxs.Length; i++)
        {
            if (ScoreController.bestScore >= targetScores[onScreenAchievmentIdxs[i]])
            {
                achievmentItems[i].button.interactable = true;
            }
            else
            {
                achievmentItems[i].button.interactable = false;
            }

            achievmentItems[i].itemText.text = targetScores[onScreenAchievmentIdxs[i]].ToString();
            achievmentItems[i].idx = onScreenAchievmentIdxs[i];
            achievmentItems[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Spends 100 points only when the shop reports a ball left to unlock; the new total is saved
    /// before the ball is unlocked.
    /// </summary>
    public void UnlockBall()
    {
        ballShopController.uiController.PlayClickSound();

        if (ballShopController.IsBallAviable())
        {
            totalPercentage -= 100;

            PlayerPrefs.SetInt("totalPercentage", totalPercentage);
            ballShopController.UnlockNewBall();
        }
    }

    public void ClaimBonus()
    {
        ballShopController.uiController.PlayClickSound();
        // Input stays blocked until the meter has been updated, either at the end of the tween or
        // at once.
        uIController.EnableUIBlocker(true);

        // Kept so the meter animation can start from the old value.
        int lastPercentage = totalPercentage;

        totalPercentage += bonuses[actualAchievmentIdx];

        PlayerPrefs.SetInt("totalPercentage", totalPercentage);
        // The flag and the new total are saved right away, so the claim survives a restart.
        aviableAchievedBonuses[actualAchievmentIdx] = 1;
        PlayerPrefsX.SetIntArray("aviableAchievedBonuses", aviableAchievedBonuses);

        GetTFirstFiveTargetScoreIdxs();

        if (onScreenAchievmentIdxs.Length != 0)
        {
            actualAchievmentIdx = onScreenAchievmentIdxs[0];
            actualTargetScoreText.text = targetScores[actualAchievmentIdx].ToString();
            bonusText.text = TextManager.bonusText + Environment.NewLine + bonuses[actualAchievmentIdx] + "%";

            totalPercentageBtn.interactable = false;

            // The fill runs from the old total to the new one, capped at full; e.g. 90 plus a
            // bonus of 20 animates from 0.9 to 1.0, then shows the open text and enables the
            // button, since the total is 110.
            float fillValue = lastPercentage / 100.0f;
            float totalFillValue = totalPercentage / 100.0f;

            if (totalFillValue > 1f)
            {
                totalFillValue = 1f;
            }

            // If the meter was already full there is nothing to animate, so it is set full at
            // once.
            if (fillValue < 1f)
            {
                totalPercentageBtn.interactable = false;

                LeanTween.value(fillValue, totalFillValue, 0.5f).setOnUpdate((float fill) =>
                {
                    totalPercentageIndicator.fillAmount = fill;

                    // During the tween the label shows the whole percent, truncated.
                    int numb = (int)(fill * 100);
                    totalPercentageText.text = numb.ToString() + "%";
                }).setOnComplete(() =>
                {
                    totalPercentageIndicator.fillAmount = totalFillValue;

                    if (totalFillValue < 1f)
                    {
                        totalPercentageText.text = ((totalFillValue * 100f).ToString("0") + "%");
                    }
                    else
                    {
                        totalPercentageText.text = TextManager.openText;
                    }

                    if (totalPercentage >= 100)
                    {
                        totalPercentageBtn.interactable = true;
                    }

                    uIController.EnableUIBlocker(false);

                });
            }
            else
            {
                totalPercentageBtn.interactable = true;
                totalPercentageText.text = TextManager.openText;
                totalPercentageIndicator.fillAmount = 1;

                uIController.EnableUIBlocker(false);
            }

            float rate = 0;

            if (ScoreController.bestScore != 0)
            {
                rate = (float)ScoreController.bestScore / targetScores[onScreenAchievmentIdxs[0]];
            }

            if (rate >= 1)
            {
                bonusButtonGO.SetActive(true);
                bonusText.gameObject.SetActive(false);

                claimText.text = TextManager.claimText + Environment.NewLine + $"+{bonuses[actualAchievmentIdx].ToString()}%" ;
            }
            else
            {
                bonusButtonGO.SetActive(false);
                bonusText.gameObject.SetActive(true);
            }

            // Fills exactly five slots, so achievmentItems needs at least five entries; slots past
            // the remaining challenges are hidden.
            for (int i = 0; i < 5; i++)
            {
                if (i < onScreenAchievmentIdxs.Length)
                {
                    achievmentItems[i].itemText.text = targetScores[onScreenAchievmentIdxs[i]].ToString();
                    achievmentItems[i].idx = onScreenAchievmentIdxs[i];
                    achievmentItems[i].gameObject.SetActive(true);

                    if (ScoreController.bestScore >= targetScores[onScreenAchievmentIdxs[i]])
                    {
                        achievmentItems[i].button.interactable = true;
                    }
                    else
                    {
                        achievmentItems[i].button.interactable = false;
                    }
                }
                else
                {
                    achievmentItems[i].gameObject.SetActive(false);
                }
            }

        }
        else
        {
            // No challenge is left, so all items are hidden and only the meter is refreshed.
            for (int i = 0; i < achievmentItems.Length; i++)
            {
                achievmentItems[i].gameObject.SetActive(false);
            }

            actualTargetScoreText.text = string.Empty;
            bonusButtonGO.SetActive(false);

            if (totalPercentage < 100)
            {
                totalPercentageText.text = totalPercentage.ToString() + "%";
                totalPercentageBtn.interactable = false;

                float fillValue = (float)totalPercentage / 100.0f;
                totalPercentageIndicator.fillAmount = fillValue;
            }
            else
            {
                totalPercentageBtn.interactable = true;
                totalPercentageText.text = TextManager.openText;
                totalPercentageIndicator.fillAmount = 1;
            }

            uIController.EnableUIBlocker(false);
        }
    }

    /// <summary>
    /// idx is the challenge index stored on the clicked item, so any shown challenge can become the
    /// one the claim button grants.
    /// </summary>
    public void OnAchievmentItemClick(int idx)
    {
        ballShopController.uiController.PlayClickSound();

        actualAchievmentIdx = idx;

        actualTargetScoreText.text = targetScores[idx].ToString();
        bonusText.text = TextManager.bonusText + Environment.NewLine + bonuses[idx]  + "%";

        float rate = 0;

        if (ScoreController.bestScore != 0)
        {
            rate = (float)ScoreController.bestScore / targetScores[idx];
        }

        if (rate >= 1)
        {
            bonusButtonGO.SetActive(true);
            bonusText.gameObject.SetActive(false);

            claimText.text = TextManager.claimText + Environment.NewLine + $"+{bonuses[actualAchievmentIdx].ToString()}%";
        }
        else
        {
            bonusButtonGO.SetActive(false);
            bonusText.gameObject.SetActive(true);
        }


        if (totalPercentage < 100)
        {
            totalPercentageText.text = totalPercentage.ToString() + "%";
            totalPercentageBtn.interactable = false;
            totalPercentageIndicator.fillAmount = (float)totalPercentage / 100;
        }
        else
        {
            totalPercentageBtn.interactable = true;
            totalPercentageText.text = TextManager.openText;
            totalPercentageIndicator.fillAmount = 1;
        }

        
        
    }

    /// <summary>
    /// Collects the indices of the first (up to five) uncollected achievements.
    /// </summary>
    public void GetTFirstFiveTargetScoreIdxs()
    {
        int idxCounter = 0;

        int aviableAchievmnets = GetAviableAchievments();

        int arraySize = 0;

        // The array size is the smaller of five and the unclaimed count, so the array is empty
        // when every challenge is claimed.
        if (aviableAchievmnets >= 5)
        {
            onScreenAchievmentIdxs = new int[5];
            arraySize = 5;
        }
        else
        {
            onScreenAchievmentIdxs = new int[aviableAchievmnets];
            arraySize = aviableAchievmnets;
        }



        // Scans in index order and stops once the array is full; e.g. flags 1,1,0,0,0,0,0,... give
        // indices 2,3,4,5,6.
        for (int i = 0; i < targetScores.Length; i++)
        {
            if (idxCounter == arraySize)
            {
                break;
            }

            if (aviableAchievedBonuses[i] == 0)
            {
                onScreenAchievmentIdxs[idxCounter] = i;
                idxCounter++;
            }
        }
    }

    /// <summary>
    /// Counts the flags still at 0; used only to size the on-screen array.
    /// </summary>
    private int GetAviableAchievments()
    {
        int notCollactedAchievments = 0;

        for (int i = 0; i < aviableAchievedBonuses.Length; i++)
        {
            if (aviableAchievedBonuses[i] == 0)
            {
                notCollactedAchievments++;
            }
        }

        return notCollactedAchievments;
    }

    /// <summary>
    /// True while at least one challenge is unclaimed.
    /// </summary>
    public bool IsAchievmentAviable()
    {
        int notCollectedAmout = 0;

        for (int i = 0; i < aviableAchievedBonuses.Length; i++)
        {
            if (aviableAchievedBonuses[i] == 0)
            {
                notCollectedAmout++;
            }
        }

        if (notCollectedAmout > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Adds perc to the total rather than replacing it, then saves the result; AddToTotalPercentage
    /// below does the same.
    /// </summary>
    public static void SetTotalPercentage(int perc)
    {
        totalPercentage += perc;
        PlayerPrefs.SetInt("totalPercentage", totalPercentage);
    }

    public static void AddToTotalPercentage(int perc)
    {
        totalPercentage += perc;
        PlayerPrefs.SetInt("totalPercentage", totalPercentage);
    }

    #endregion
}
