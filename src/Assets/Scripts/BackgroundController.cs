/*
 * Steps the background through a fixed list of colors on each basket, fading over half a second
 * and pulsing the decorative shapes, and puts color, shapes and the fire effect back between
 * games.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour
{
    #region Public Variables

    [Space(15f)]
    [Header("Background")]
    public SpriteRenderer background;
    public Color[] backgroundColors;

    [Space(15f)]
    [Header("Shapes")]
    public GameObject[] shapes;

    [Space(15f)]
    [Header("Effects")]
    public ParticleSystem bgEffectPS;       // played while the ball is on fire

    #endregion

    #region Private Variables

    /// <summary>
    /// Index into backgroundColors of the current color; ResetBackgroundColorIdx sets it back to 0.
    /// </summary>
    private int colorIdx;

    #endregion

    #region Metods

    public void ChangeBackgroundColor()
    {
        // Wraps around: with 3 colors, index 2 goes back to 0. An empty array makes this modulo
        // throw DivideByZeroException.
        colorIdx = (colorIdx + 1) % backgroundColors.Length;

        Color fromColor = background.color;
        Color toColor = backgroundColors[colorIdx];

        // Cancels any fade still running so two tweens don't write the color at once; fromColor
        // was read first, so a cut-short fade restarts from its midway color.
        LeanTween.cancel(background.gameObject);
        LeanTween.value(background.gameObject, 0f, 1f, 0.5f).setOnUpdate((float t) =>
        {
            background.color = Color.Lerp(fromColor, toColor, t);
        });

        // Shapes go back to scale 1 before the new pulse, so a pulse caught halfway doesn't leave
        // them grown.
        ResetShapeSize();

        for (int i = 0; i < shapes.Length; i++)
        {
            // One ping-pong loop: up to 1.15 over 0.2 s, then back down.
            LeanTween.scale(shapes[i], Vector3.one * 1.15f, 0.2f).setLoopPingPong(1);
        }
    }

    public void ResetBackgroundColorIdx()
    {
        colorIdx = 0;
        LeanTween.cancel(background.gameObject);
        background.color = backgroundColors[colorIdx];
    }

    public void ResetShapeSize()
    {
        for (int i = 0; i < shapes.Length; i++)
        {
            LeanTween.cancel(shapes[i]);
            shapes[i].transform.localScale = Vector3.one;
        }
    }

    public void ResetBgEffects()
    {
        bgEffectPS.Stop();
        bgEffectPS.Clear();
    }

    #endregion
}
