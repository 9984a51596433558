/*
 * A challenge entry button whose click does nothing itself but pass this item's idx to
 * ChallengesController.OnAchievmentItemClick.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievmentItem : MonoBehaviour
{
    #region Public Variables

    public Button button;
    public TextMeshProUGUI itemText;
    public int idx;

    [Space(15f)]
    public ChallengesController challengesController;

    #endregion

    #region Metods

    // Button handler
    public void OnAchievmentItemClick()
    {
        challengesController.OnAchievmentItemClick(idx);
    }

    #endregion
}
