using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Full-screen UI target under the game's buttons (UIController.touchHandler): a tap makes the ball jump.
/// </summary>
public class TouchHandler : MonoBehaviour, IPointerDownHandler
{
    [Space(15f)]
    public UIController uiController;

    public void OnPointerDown(PointerEventData eventData)
    {
        uiController.ball.Jump();

        if (GameController.isFirstTimePlaying)
        {
            uiController.TutorialHandTimer();
        }
    }
}
