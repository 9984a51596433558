/*
 * Keeps a shadow on the floor line under the ball and shrinks it as the ball rises. Update relies
 * on the floor height and full-size scale that SetShadow records.
 */
using UnityEngine;

public class BallShadow : MonoBehaviour
{
    #region Public Variables

    [Space(15f)]
    public Ball ball;
    public float maxShadowPosY;             // at this ball height the shadow is smallest

    #endregion

    #region Private Variables

    private const float floorOffset = 0.3f;
    private const float minScale = 0.35f;

    private float floorY;
    private Vector3 shadowScale = Vector3.one;

    #endregion

    #region Metods

    public void SetShadow()
    {
        floorY = GameController.mainCameraBottom + floorOffset;
        shadowScale = transform.localScale;
        transform.position = new Vector3(ball.transform.position.x, floorY, transform.position.z);
    }

    private void Update()
    {
        Vector3 ballPos = ball.transform.position;
        float height = Mathf.InverseLerp(floorY, maxShadowPosY, ballPos.y);

        transform.position = new Vector3(ballPos.x, floorY, transform.position.z);
        // Example: halfway up, height 0.5 gives the recorded scale × 0.675; at or above
        // maxShadowPosY it gives × 0.35.
        transform.localScale = shadowScale * Mathf.Lerp(1f, minScale, height);
    }

    #endregion
}
