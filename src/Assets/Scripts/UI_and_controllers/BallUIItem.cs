/*
 * One tile of the ball picker. SetBallUIItem shows the ball image or a lock from
 * BallShopController's static unlock array and marks the player's current ball. A click on an
 * unlocked tile plays a sound and hands ballIndex to UIController.SetBallSprites.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BallUIItem : MonoBehaviour
{
    #region Public Variables

    [Space(15f)]
    [Header("Ball")]
    public int ballIndex;
    public Image ballImg;
    public TextMeshProUGUI ballText;

    [Space(15f)]
    [Header("Markers")]
    public GameObject lockIcon;         // shown while the ball is locked
    public GameObject selectedBG;       // shown on the player's ball

    [Space(15f)]
    public UIController uiController;

    #endregion

    #region Metods

    public void SetBallUIItem()
    {
        bool isUnlocked = BallShopController.unlockedBalls[ballIndex] == 1;

        ballImg.enabled = isUnlocked;
        lockIcon.SetActive(!isUnlocked);
        SetBallItemBG();
    }

    public void SetBallItemBG()
    {
        selectedBG.SetActive(ballIndex == BallShopController.actualBallIndex);
    }

    // Button handler
    public void OnBallItemClick()
    {
        // Locked tiles ignore clicks silently, with no sound.
        if (BallShopController.unlockedBalls[ballIndex] == 0)
        {
            return;
        }

        uiController.PlayClickSound();
        uiController.SetBallSprites(ballIndex);
    }

    #endregion
}
