/*
 * Jumps the ball, wraps it from one screen side to the other, and scores a basket when it enters a
 * basket trigger. Rim and board contacts and a rise above the camera set flags that Basket reads
 * to choose the combo, fire and shot effect; InitDirection clears them when the next basket is set
 * up. Time.timeScale is set here: 0.5 when the timer runs out, and 1.3 once a basket or the floor
 * ends that buzzer-beater mode. A floor contact ends the game only in buzzer-beater mode.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    #region Public Variables

    [Space(15f)]
    [Header("Ball")]
    public CircleCollider2D circleCollider;
    public SpriteRenderer ballSpriteRender;
    public Sprite ballSprite;
    public Sprite ballOnFireSprite;

    [Space(15f)]
    [Header("Particles")]
    public ParticleSystem dustPS;
    public ParticleSystem firePS;

    [Space(15f)]
    [Header("Controllers")]
    public ScoreController scoreController;
    public TimerController timerController;
    public BasketsController basketsController;
    public BackgroundController backgroundController;
    public CameraShake cameraShake;

    [Space(15f)]
    public Vector2 jumpVelocity = new Vector2(2.4f, 7f);
    public bool isBuzzerBeater;

    #endregion

    #region Private Variables

    private float direction = 1f;           // -1 toward the left basket, 1 toward the right one
    /// <summary>
    /// The three contact flags cover one shot: OnCollisionEnter2D and Update set them,
    /// InitDirection clears them.
    /// </summary>
    private bool isRimTouched;
    private bool isBoardTouched;
    private bool isHighShot;

    /// <summary>
    /// Looked up through basketsController on each use, so basketsController.gameController must be
    /// wired before the first jump or contact.
    /// </summary>
    private SoundManager soundManager => basketsController.gameController.soundManager;
    private UIController uiController => basketsController.gameController.uIController;

    #endregion

    #region Metods

    /// <summary>
    /// Parks the ball: a static body at the origin with its sprite hidden, out of buzzer-beater
    /// mode and with no particles.
    /// </summary>
    public void SetBall()
    {
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        ballSpriteRender.enabled = false;
        transform.position = Vector3.zero;
        isBuzzerBeater = false;
        ResetParticles();
    }

    /// <summary>
    /// Sets the side the ball jumps to: true toward the left basket.
    /// </summary>
    public void InitDirection(bool toLeft)
    {
        direction = toLeft ? -1f : 1f;

        isRimTouched = false;
        isBoardTouched = false;
        isHighShot = false;
    }

    public void Jump()
    {
        // The side comes from direction: toward the left it is (-2.4, 7) with the default
        // jumpVelocity.
        GetComponent<Rigidbody2D>().velocity = new Vector2(direction * jumpVelocity.x, jumpVelocity.y);

        soundManager.PlaySound(SoundManager.TAP, 1f);
        dustPS.Play();
    }

    public void SetBallSprite()
    {
        ballSpriteRender.sprite = ballSprite;
    }

    public void ResetParticles()
    {
        dustPS.Stop();
        dustPS.Clear();
        firePS.Stop();
        firePS.Clear();
    }

    public void SetParticleSystemColor(Gradient dust, Color fireStart, Gradient fire)
    {
        ParticleSystem.MainModule dustMain = dustPS.main;
        dustMain.startColor = new ParticleSystem.MinMaxGradient(dust);

        ParticleSystem.MainModule fireMain = firePS.main;
        fireMain.startColor = new ParticleSystem.MinMaxGradient(fireStart);

        ParticleSystem.ColorOverLifetimeModule fireColorOverLifetime = firePS.colorOverLifetime;
        fireColorOverLifetime.color = new ParticleSystem.MinMaxGradient(fire);
    }

    /// <summary>
    /// The timer ran out: slow motion until the next basket (saved) or the floor (game over).
    /// </summary>
    public void BuzzerBeaterMode()
    {
        isBuzzerBeater = true;
        Time.timeScale = 0.5f;
        soundManager.PlaySound(SoundManager.BUZZER, 1f);
        uiController.TutorialHandOff(0f);
    }

    private void Update()
    {
        // Being above the camera's top on any frame since the last InitDirection makes the shot a
        // high shot.
        if (transform.position.y > GameController.mainCameraTop)
        {
            isHighShot = true;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Collider2D other = collision.collider;

        // Any of the four rim colliders counts, whichever basket it belongs to.
        if (other == basketsController.leftBasketCollider1 || other == basketsController.leftBasketCollider2 ||
            other == basketsController.rightBasketCollider1 || other == basketsController.rightBasketCollider2)
        {
            isRimTouched = true;
            return;
        }

        if (other == basketsController.leftBasketPlankCollider || other == basketsController.rightBasketPlankCollider)
        {
            isBoardTouched = true;
            return;
        }

        // Floor
        soundManager.PlaySound(SoundManager.FLOOR, 1f);
        dustPS.Play();

        // Outside buzzer-beater mode the floor only makes a sound and dust; in it, the game ends
        // with the result screen.
        if (isBuzzerBeater)
        {
            isBuzzerBeater = false;
            Time.timeScale = 1.3f;
            uiController.ShowResultScreen();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        GameController gameController = basketsController.gameController;
        // Half the collider bounds' width, used to place the ball just beyond the opposite side.
        float radius = circleCollider.bounds.size.x / 2f;

        if (other.gameObject == gameController.leftTrigger)
        {
            // Leaving by the left trigger puts the ball one radius past the camera's right side,
            // so it comes back in from the right.
            transform.position = new Vector3(GameController.mainCameraRightSide + radius, transform.position.y, transform.position.z);
        }
        else if (other.gameObject == gameController.rightTrigger)
        {
            transform.position = new Vector3(GameController.mainCameraLeftSide - radius, transform.position.y, transform.position.z);
        }
        else if (other.transform.parent == basketsController.leftBasketTriggers.transform)
        {
            Basket(true);
        }
        else if (other.transform.parent == basketsController.rightBasketTriggers.transform)
        {
            Basket(false);
        }
    }

    private void Basket(bool inLeft)
    {
        // Read before the combo changes: a combo of 3 or more means the ball was already on fire.
        bool wasOnFire = scoreController.combo >= 3;
        // Read before AddScore, so only the game's first basket starts the timer instead of
        // restarting it.
        bool isFirstBasket = scoreController.score == 0;

        // Touching the rim breaks the combo and puts out the fire; a basket without the rim adds
        // to the combo, and the basket that brings the combo to 3 sets the ball on fire.
        if (isRimTouched)
        {
            scoreController.ResetCombo();

            if (wasOnFire)
            {
                SetBallSprite();
                firePS.Stop();
                backgroundController.bgEffectPS.Stop();
            }
        }
        else
        {
            scoreController.AddCombo();

            if (wasOnFire)
            {
                basketsController.SetBasketOnFire(inLeft);
                cameraShake.ShakeCamera();
            }
            else if (scoreController.combo >= 3)
            {
                ballSpriteRender.sprite = ballOnFireSprite;
                firePS.Play();
                soundManager.PlaySound(SoundManager.ONFIRE2, 1f);
                backgroundController.bgEffectPS.Play();
            }
        }

        scoreController.AddScore();
        scoreController.ShowRingScore(inLeft);

        if (isFirstBasket)
        {
            timerController.StartTimer();
        }
        else
        {
            timerController.RestartTimer();
        }

        bool isSpecialShot = true;

        // Effects by priority: the board beats a high shot, which beats a clean shot. Only a rim
        // shot that touched neither the board nor the top is not special.
        if (isBoardTouched)
        {
            basketsController.OffTheBoardAnimation(inLeft);
        }
        else if (isHighShot)
        {
            basketsController.HighShotAnimation(inLeft);
        }
        else if (!isRimTouched)
        {
            basketsController.CleanShotEffect(inLeft);
        }
        else
        {
            basketsController.ShotEffect(inLeft);
            isSpecialShot = false;
        }

        soundManager.PlaySound(SoundManager.NETWISH, 1f);

        if (isSpecialShot)
        {
            soundManager.PlaySound(SoundManager.SPECIALSHOT, 1f);
        }

        if (GameController.isVibrationEnabled)
        {
            Handheld.Vibrate();
        }

        // A basket in buzzer-beater mode saves the game, and time runs at 1.3 from then on.
        if (isBuzzerBeater)
        {
            isBuzzerBeater = false;
            Time.timeScale = 1.3f;
        }

        backgroundController.ChangeBackgroundColor();

        // The other basket comes in, the contact flags clear in InitDirection
        InitDirection(!inLeft);

        // The ball now heads away from the basket it scored in, so the opposite basket is brought
        // in.
        if (inLeft)
        {
            basketsController.RightBasketIn(0.4f);
        }
        else
        {
            basketsController.LeftBasketIn(0.4f);
        }
    }

    #endregion
}
