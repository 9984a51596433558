/*
 * Sets up the scene and runs each round of a ball-and-baskets game. Awake stores the camera's
 * visible half-extents in static fields. Start uses them to place the two side triggers just off
 * screen, then initialises ball, baskets, sounds, UI, challenges and language in a fixed order.
 * SetGame and RestartGame pick a random side, bring in the matching basket and respawn the ball
 * after a short LeanTween delay. ResultScreenIn, AbortFromResultScreen and AbortGame freeze and
 * hide the ball and send both baskets out, with all freezing and unfreezing done through
 * SetBallBodyType.
 */
using System;
using UnityEngine;

public class GameController : MonoBehaviour
{
    #region Static Variables

    /// <summary>
    /// World-space edges of the orthographic camera view, centred on the origin; Awake fills them
    /// in, so they are set before any component's Start runs.
    /// </summary>
    public static float mainCameraLeftSide;
    public static float mainCameraRightSide;
    public static float mainCameraTop;
    public static float mainCameraBottom;
    /// <summary>
    /// Persisted through PlayerPrefsX; true is both the default and the value written on the first
    /// launch.
    /// </summary>
    public static bool isVibrationEnabled = true;
    /// <summary>
    /// Overwritten in Start only when a saved value exists; this class never writes it back.
    /// </summary>
    public static bool isFirstTimePlaying = true;

    #endregion

    #region Public Variables

    [Space(15f)]
    public Camera mainCamera;
    [Space(15f)]
    public GameObject leftTrigger;
    public GameObject rightTrigger;
    [Space(15f)]
    public Ball ball;
    [Space(15f)]
    public GameObject ballShadow;
    [Space(15f)]
    public BasketsController basketsController;
    public UIController uIController;
    public TextManager textManager;
    public SoundManager soundManager;

    #endregion

    #region Metods

    private void Awake()
    {
        // orthographicSize is half the view height, and the half width follows from the screen
        // aspect; e.g. size 5 on a 1080x1920 screen gives 5 * 1080 / 1920 = 2.8125, so the view
        // spans x from -2.8125 to 2.8125.
        float height = mainCamera.orthographicSize;
        float width = height * Screen.width / Screen.height;

        mainCameraLeftSide = -width;
        mainCameraRightSide = width;
        mainCameraTop = height;
        mainCameraBottom = -height;
    }

    void Start()
    {
        Application.targetFrameRate = 30;

        // Loads the saved vibration setting, or saves the default on the first run so the key
        // exists afterwards.
        if (PlayerPrefs.HasKey("isVibrationEnabled"))
        {
            isVibrationEnabled = PlayerPrefsX.GetBool("isVibrationEnabled");
        }
        else
        {
            PlayerPrefsX.SetBool("isVibrationEnabled", isVibrationEnabled);
        }

        //Ballsize calculate
        float ballWidth = ball.circleCollider.bounds.size.x;
        // Each trigger sits outside its screen edge by its own width plus 1.1 ball widths, so the
        // ball is fully off screen before it reaches one; e.g. right edge 2.8125, collider width 1
        // and ball width 0.5 give x = 2.8125 + 1 + 0.55 = 4.3625.
        float colliderWidth = rightTrigger.GetComponent<BoxCollider2D>().bounds.size.x;

        //Right Trigger
        rightTrigger.transform.position = new Vector2(mainCameraRightSide + colliderWidth + (ballWidth * 1.1f), 0);

        //Left Trigger
        leftTrigger.transform.position = new Vector2(mainCameraLeftSide - colliderWidth - (ballWidth * 1.1f), 0);

        //IsFirstTimePlaying
        if (PlayerPrefs.HasKey("isFirstTimePlaying"))
        {
            isFirstTimePlaying = PlayerPrefsX.GetBool("isFirstTimePlaying");
        }

        // These run in this order, with challenge data loaded before InitUI and the language set
        // last.
        ball.SetBall();
        basketsController.SetBaskets();
        soundManager.InitSounds();
        uIController.SetBallScreen();
        uIController.challengesController.LoadData();
        uIController.InitUI();
        textManager.InitLanguage();
    }

    /// <summary>
    /// Sets the game.
    /// </summary>
    public void SetGame()
    {
        // Random.Range with int arguments returns 0 to 99, so each side has even odds, and the
        // ball direction always matches the basket that slides in.
        float rand = UnityEngine.Random.Range(0, 100);

        if (rand < 50)
        {
            ball.InitDirection(true);
            basketsController.LeftBasketIn(0);
        }
        else
        {
            ball.InitDirection(false);
            basketsController.RightBasketIn(0);
        }

        uIController.SetBallSprites(BallShopController.actualBallIndex);
        ball.scoreController.ResetScoreAndUpdateText();

        // A zero-length tween from 0 to 0 serves only as a 0.2 second timer. When it fires, the
        // ball is centred, shown and made dynamic, which plays the start sound, and touch input is
        // enabled.
        LeanTween.value(0, 0, 0f).setOnComplete(() =>
        {
            ball.transform.position = Vector3.zero;
            ball.transform.rotation = Quaternion.Euler(0, 0, 0);

            ball.ballSpriteRender.enabled = true;
            ballShadow.SetActive(true);
            SetBallBodyType(RigidbodyType2D.Dynamic);

            uIController.EnableTouchHandler(true);
        }).setDelay(0.2f);

        // Runs at once, before the delayed callback above fires.
        basketsController.ClearCarbonParticleSystems();
    }

    /// <summary>
    /// Dynamic lets physics move the ball and plays the start sound, while Static holds it in
    /// place. Every freeze and respawn in this class goes through here.
    /// </summary>
    public void SetBallBodyType(RigidbodyType2D bodyType)
    {
        Rigidbody2D rb = ball.GetComponent<Rigidbody2D>();

        rb.bodyType = bodyType;

        if (bodyType == RigidbodyType2D.Dynamic)
        {
            soundManager.PlaySound(SoundManager.GAMESTART, 1f);
        }
    }

    /// <summary>
    /// Ends a round for the result screen: both baskets leave, the timer is reset, and the ball is
    /// frozen, hidden and centred. The score is neither saved nor reset here.
    /// </summary>
    public void ResultScreenIn()
    {
        basketsController.ClearCarbonParticleSystems();

        basketsController.LeftBasketOut(0);
        basketsController.RightBasketOut(0);

        ball.timerController.ResetTimer();

        SetBallBodyType(RigidbodyType2D.Static);

        ball.ballSpriteRender.enabled = false;
        ball.transform.position = Vector3.zero;
        ballShadow.SetActive(false);
        basketsController.ResetEclipsePosition(0);
    }

    /// <summary>
    /// Starts a new round straight away. The ball is frozen and hidden first, and the score is
    /// saved before it is reset. The respawn comes in a 0.5 second delayed callback that also lifts
    /// the UI blocker, and the new basket arrives after delay seconds.
    /// </summary>
    public void RestartGame(float delay)
    {
        basketsController.ClearCarbonParticleSystems();

        SetBallBodyType(RigidbodyType2D.Static);
        ball.ballSpriteRender.enabled = false;

        basketsController.LeftBasketOut(0);
        basketsController.RightBasketOut(0);

        ball.ResetParticles();
        ball.timerController.ResetTimer();
        ball.scoreController.SaveScore();

        ball.scoreController.ResetScoreAndUpdateText();



        LeanTween.value(0, 0, 0f).setOnComplete(() =>
        {
            ball.transform.position = Vector3.zero;
            ball.transform.rotation = Quaternion.Euler(0, 0, 0);

            ball.ballSpriteRender.enabled = true;
            SetBallBodyType(RigidbodyType2D.Dynamic);

            uIController.EnableTouchHandler(true);
            uIController.EnableUIBlocker(false);
        }).setDelay(0.5f);


        ball.basketsController.ResetEffects();
        ball.backgroundController.ResetBgEffects();
        ball.backgroundController.ResetBackgroundColorIdx();

        // Same even-odds side choice as SetGame, except that the basket waits delay seconds.
        float rand = UnityEngine.Random.Range(0, 100);

        if (rand < 50)
        {
            ball.InitDirection(true);
            basketsController.LeftBasketIn(delay);
        }
        else
        {
            ball.InitDirection(false);
            basketsController.RightBasketIn(delay);
        }

        ball.scoreController.HideRingScore();
        basketsController.ResetEclipsePosition(0);
    }

    /// <summary>
    /// Same teardown as ResultScreenIn and likewise leaves the score untouched.
    /// </summary>
    public void AbortFromResultScreen()
    {
        basketsController.ClearCarbonParticleSystems();
        basketsController.LeftBasketOut(0);
        basketsController.RightBasketOut(0);

        ball.timerController.ResetTimer();

        SetBallBodyType(RigidbodyType2D.Static);

        ball.ballSpriteRender.enabled = false;
        ball.transform.position = Vector3.zero;
        ballShadow.SetActive(false);

        basketsController.ResetEclipsePosition(0);
    }

    /// <summary>
    /// Leaves a running round. The score is saved, then reset through ResetScore rather than
    /// ResetScoreAndUpdateText, before the ball is frozen and hidden.
    /// </summary>
    public void AbortGame()
    {
        basketsController.ClearCarbonParticleSystems();

        basketsController.LeftBasketOut(0);
        basketsController.RightBasketOut(0);

        ball.timerController.ResetTimer();
        ball.scoreController.SaveScore();

        ball.scoreController.ResetScore();

        SetBallBodyType(RigidbodyType2D.Static);

        ball.ballSpriteRender.enabled = false;
        ball.transform.position = Vector3.zero;
        ballShadow.SetActive(false);

        basketsController.ResetEclipsePosition(0);
    }

    #endregion
}
