/*
 * Slides two baskets in and out from beyond the camera's left and right edges with LeanTween, and
 * plays scoring effects at the basket that was hit. SetBaskets must run first: it measures the
 * basket, computes the in and out positions and Y range, and caches the effect components that the
 * effect methods use. Every effect method schedules that basket's exit after 0.75 s. Each exit
 * picks a new random height, which the next entry uses. A fire state blackens a basket, and the
 * next entry turns it white again. A shared eclipse object follows whichever basket enters.
 */
using Spine.Unity;
using UnityEngine;
public class BasketsController : MonoBehaviour
{
    [Header("Baskets")]
    public SkeletonAnimator rightBasketSkeletonAnimator;
    public SkeletonAnimator leftBasketSkeletonAnimator;

    [Space(15), Header("Baskets")]
    public GameObject leftBasket;
    public GameObject rightBasket;
    [Space(15), Header("ScoreController")]
    public ScoreController scoreController;
    [Space(15), Header("Game controller")]
    public GameController gameController;
    [Space(15), Header("SpriteRenderers")]
    public SpriteRenderer leftSprite1;
    public SpriteRenderer leftSprite2;
    public SpriteRenderer leftSprite3;
    public SpriteRenderer leftSprite4;
    public SpriteRenderer rightSprite1;
    public SpriteRenderer rightSprite2;
    public SpriteRenderer rightSprite3;
    public SpriteRenderer rightSprite4;
    [Space(15), Header("Colliders")]
    public CapsuleCollider2D leftBasketCollider1;
    public CapsuleCollider2D leftBasketCollider2;
    public BoxCollider2D leftBasketPlankCollider;
    public CapsuleCollider2D rightBasketCollider1;
    public CapsuleCollider2D rightBasketCollider2;
    public BoxCollider2D rightBasketPlankCollider;
    [Space(15), Header("Triggers")]
    public GameObject leftBasketTriggers;
    public GameObject rightBasketTriggers;
    [Space(15)]
    public BallShadow ballShadow;
    [Space(15), Header("Shot Effect")]
    public GameObject circleEffectGO;
    public Vector2 scaleCircleTo;
    public Vector2 scaleEllipseTo;
    public Transform leftBasketCircleMidPoint;
    public Transform rightBasketCircleMidPoint;
    [Space(15), Header("Clean Shot Effect")]
    public GameObject cleanShotTrailGO;
    public Transform leftBasketCleanShotFrom;
    public Transform leftBasketCleanShotTo;
    public Transform rightBasketCleanShotFrom;
    public Transform rightBasketCleanShotTo;
    [Space(15), Header("Off The Board Effect")]
    public GameObject offTheBoardTrailGO;
    public Transform leftOffTheBoardFrom;
    public Transform leftOffTheBoardMid;
    public Transform leftOffTheBoardTo;
    public Transform rightOffTheBoardFrom;
    public Transform rightOffTheBoardMid;
    public Transform rightOffTheBoardTo;
    [Space(15), Header("High Shot Effect")]
    public Transform leftHighShotFrom;
    public Transform leftHighShotMid;
    public Transform leftHighShotTo;
    public Transform rightHighShotFrom;
    public Transform rightHighShotMid;
    public Transform rightHighShotTo;
    [Space(15), Header("Eclipse GameObject")]
    public GameObject eclipseGameObject;
    [Space(15), Header("Carbon Particle System")]
    public ParticleSystem leftCarbonPS;
    public ParticleSystem rightCarbonPS;
    /// <summary>
    /// Width of the left basket's BoxCollider2D bounds, measured in SetBaskets. All in and out
    /// positions and the Y range derive from it.
    /// </summary>
    private float basketWidth;
    /// <summary>
    /// Out positions lie just beyond the screen edge and in positions lie inside it. The y of each
    /// pair is kept equal so entries and exits are purely horizontal.
    /// </summary>
    private Vector2 leftBasketInPos, leftBasketOutPos;
    private Vector2 rightBasketInPos, rightBasketOutPos;
    private float minBasketY, maxBasketY;
    private SpriteRenderer circleEffectSR;
    private TrailRenderer cleanShotTrailRenderer;
    private ParticleSystem offTheBoardTrailPS;
    /// <summary>
    /// Starting position of the eclipse object. Only its x is changed later, to -2, 0 or 2.
    /// </summary>
    private Vector3 eclipsePosition;
    /// <summary>
    /// Set by SetBasketOnFire and read when the basket next enters, to restore its normal look.
    /// </summary>
    private bool isLeftBasketBlack, isRightBasketBlack;

    public void ResetEclipsePosition(float delay)
    {
        eclipsePosition.x = 0;
        LeanTween.move(eclipseGameObject, eclipsePosition, .35f).setDelay(delay);
    }

    public void MoveEclipse(Vector2 moveTo, float delay)
    {
        LeanTween.move(eclipseGameObject, moveTo, .35f).setDelay(delay);
    }

    public void ClearCarbonParticleSystems()
    {
        leftCarbonPS.Stop();
        leftCarbonPS.Clear();
        rightCarbonPS.Stop();
        rightCarbonPS.Clear();
    }

    public void SetBasketOnFire(bool leftBasket)
    {
        gameController.soundManager.PlaySound(SoundManager.ONFIRE1, 1f);
        if (!leftBasket)
        {
            rightSprite1.color = Color.black;
            rightSprite2.color = Color.black;
            rightSprite3.color = Color.black;
            rightSprite4.color = Color.black;
            rightBasketSkeletonAnimator.Skeleton.SetSkin("Layer 0_black");
            rightCarbonPS.Clear();
            rightCarbonPS.gameObject.transform.position = rightBasketCircleMidPoint.position;
            rightCarbonPS.Play();
            isRightBasketBlack = true;
        }
        else
        {
            leftSprite1.color = Color.black;
            leftSprite2.color = Color.black;
            leftSprite3.color = Color.black;
            leftSprite4.color = Color.black;
            leftBasketSkeletonAnimator.Skeleton.SetSkin("Layer 0_black");
            leftCarbonPS.Clear();
            leftCarbonPS.gameObject.transform.position = leftBasketCircleMidPoint.position;
            leftCarbonPS.Play();
            isLeftBasketBlack = true;
        }
        
    }

    public void SetBaskets()
    {
        // E.g. a width of 1.25 puts the in position 2.15 × 1.25 / 2.5 = 1.075 inside the camera
        // edge, and the out position 1.25 beyond it.
        basketWidth = leftBasket.GetComponent<BoxCollider2D>().bounds.size.x;
        rightBasketOutPos = new Vector2(GameController.mainCameraRightSide + basketWidth, 0);
        rightBasketInPos = new Vector2(GameController.mainCameraRightSide - 2.15f * basketWidth / 2.5f, 0);

        leftBasketOutPos = new Vector2(GameController.mainCameraLeftSide - basketWidth, 0);
        leftBasketInPos = new Vector2(GameController.mainCameraLeftSide + 2.15f * basketWidth / 2.5f, 0);

        // Both baskets start off-screen at y = 0 until their first exit picks a random height.
        leftBasket.transform.position = leftBasketOutPos;
        rightBasket.transform.position = rightBasketOutPos;

        // Random heights range from a third of a width below zero up to one full width above it.
        minBasketY = -basketWidth / 3;
        maxBasketY = basketWidth;
        // The left basket's BoxCollider2D is only used for measuring and is removed here. A second
        // call to SetBaskets would find no BoxCollider2D there.
        Destroy(leftBasket.GetComponent<BoxCollider2D>());
        // The shadow gets the same upper bound as the basket heights before it is set up.
        ballShadow.maxShadowPosY = maxBasketY;
        ballShadow.SetShadow();
        // Cached once. ResetEffects and every effect method depend on these, so they fail if
        // SetBaskets hasn't run.
        circleEffectSR = circleEffectGO.GetComponent<SpriteRenderer>();
        cleanShotTrailRenderer = cleanShotTrailGO.GetComponent<TrailRenderer>();
        offTheBoardTrailPS = offTheBoardTrailGO.GetComponent<ParticleSystem>();
        eclipsePosition = eclipseGameObject.transform.position;
    }

    public void ResetEffects()
    {
        circleEffectGO.SetActive(false);
        circleEffectGO.transform.localScale = Vector2.zero;
        circleEffectSR.color = Color.white;
        cleanShotTrailRenderer.Clear();
        offTheBoardTrailPS.Clear();
    }

    public void RightBasketIn(float delay)
    {
        // Colliders and triggers are turned on in setOnStart, so they become active only when the
        // slide begins after the delay, not when this is called. The black fire look is undone at
        // the same moment.
        LeanTween.move(rightBasket, rightBasketInPos, .4f).setOnStart(()=> {
            EnableRightBasketCollidersAndTriggers(true);
            if (isRightBasketBlack)
            {
                rightSprite1.color = Color.white;
                rightSprite2.color = Color.white;
                rightSprite3.color = Color.white;
                rightSprite4.color = Color.white;
                rightBasketSkeletonAnimator.Skeleton.SetSkin("Layer 0");
                isRightBasketBlack = false;
            }
        })
            .setEase(LeanTweenType.easeOutSine)
            .setDelay(delay);

        // The eclipse moves to x = 2 with the same delay as the basket, tracking the right side.
        eclipsePosition.x = 2;
        MoveEclipse(eclipsePosition, delay);
    }

    public void RightBasketOut(float delay)
    {
        // Disabled immediately, before the delayed slide, so the ball can't hit a basket that is
        // on its way out.
        EnableRightBasketCollidersAndTriggers(false);
        LeanTween.move(rightBasket, rightBasketOutPos, .3f).
            setOnComplete(() => {
                // Random.Range with floats is inclusive of both ends. Both positions take the new
                // y, and the basket is snapped to the new out position so the next entry slides in
                // horizontally at that height.
                float randomY = Random.Range(minBasketY, maxBasketY);
                rightBasketInPos.y = randomY;
                rightBasketOutPos.y = randomY;
                rightBasket.transform.position = rightBasketOutPos; 
            })
            .setEase(LeanTweenType.easeInSine)
            .setDelay(delay);
    }


    public void LeftBasketIn(float delay)
    {
        LeanTween.move(leftBasket, leftBasketInPos, .4f).setOnStart(()=>
        {
            if (isLeftBasketBlack)
            {
                leftSprite1.color = Color.white;
                leftSprite2.color = Color.white;
                leftSprite3.color = Color.white;
                leftSprite4.color = Color.white;
                leftBasketSkeletonAnimator.Skeleton.SetSkin("Layer 0");
                isLeftBasketBlack = false;
            }
            // Unlike the right side, the look is restored before the colliders are enabled. Both
            // happen at the start of the tween.
            EnableLeftBasketCollidersAndTriggers(true);
            })
            .setEase(LeanTweenType.easeOutSine)
            .setDelay(delay);
        
        // Mirrors the right basket: the eclipse shifts to x = -2.
        eclipsePosition.x = -2;
        MoveEclipse(eclipsePosition, delay);
    }

    public void LeftBasketOut(float delay)
    {
        EnableLeftBasketCollidersAndTriggers(false);
        // Same random re-positioning as RightBasketOut, with easeOutSine here instead of
        // easeInSine.
        LeanTween.move(leftBasket, leftBasketOutPos, .3f).setOnComplete(() =>
            {
                float randomY = Random.Range(minBasketY, maxBasketY);
                leftBasketInPos.y = randomY;
                leftBasketOutPos.y = randomY;
                leftBasket.transform.position = leftBasketOutPos;
            })
            .setEase(LeanTweenType.easeOutSine)
            .setDelay(delay);
    }



    public void EnableLeftBasketCollidersAndTriggers(bool isEnabled)
    {
        leftBasketCollider1.enabled = isEnabled;
        leftBasketCollider2.enabled = isEnabled;
        leftBasketPlankCollider.enabled = isEnabled;
        leftBasketTriggers.SetActive(isEnabled);
    }

    public void EnableRightBasketCollidersAndTriggers(bool isEnabled)
    {
        rightBasketCollider1.enabled = isEnabled;
        rightBasketCollider2.enabled = isEnabled;
        rightBasketPlankCollider.enabled = isEnabled;
        rightBasketTriggers.SetActive(isEnabled);
    }

    public void CleanShotEffect(bool onLeftBasket)
    {
        Vector2 toPosition = Vector2.zero;
        if (onLeftBasket)
        {
            cleanShotTrailGO.transform.position = leftBasketCleanShotFrom.position;
            // The trail is teleported and then cleared when the tween starts, so no streak is
            // drawn from its previous location.
            cleanShotTrailGO.SetActive(true);
            toPosition = leftBasketCleanShotTo.position;
            circleEffectGO.transform.position = leftBasketCircleMidPoint.position;
            LeftBasketOut(0.75f);
        }
        else
        {
       
            cleanShotTrailGO.transform.position = rightBasketCleanShotFrom.position;
            cleanShotTrailGO.SetActive(true);
            toPosition = rightBasketCleanShotTo.position;
            circleEffectGO.transform.position = rightBasketCircleMidPoint.position;
            RightBasketOut(0.75f);
        }


        LeanTween.move(cleanShotTrailGO, toPosition, 0.4f).setOnStart(() =>
        {
            cleanShotTrailGO.SetActive(true);
            cleanShotTrailRenderer.Clear();
        }).setOnComplete(() =>
         {
             cleanShotTrailRenderer.Clear();
             cleanShotTrailGO.SetActive(false);
         });

        circleEffectGO.SetActive(true);
        // After 0.25 s the circle grows to scaleEllipseTo over 0.5 s while its alpha runs from 1
        // to 0. It is fully transparent at 0.75 s, the same moment the basket starts to leave.
        LeanTween.scale(circleEffectGO, scaleEllipseTo, 0.5f).setDelay(0.25f);
        // Color is a struct, so the lambda edits this copy and reassigns it each frame, keeping
        // the starting RGB and changing only alpha.
        Color circleColor = circleEffectSR.color;
        LeanTween.value(1, 0, 0.5f)
        .setOnUpdate((float val) =>
        {
            circleColor.a = val;
            circleEffectSR.color = circleColor;
        }).setOnComplete(() =>
        {
            // Hides the circle and resets its scale and colour, so the next effect starts from
            // zero scale and full white.
            circleEffectGO.SetActive(false);
            circleEffectGO.transform.localScale = Vector2.zero;
            circleEffectSR.color = Color.white;
        }).setDelay(0.25f);
    }

    public void ShotEffect(bool onLeftBasket)
    {
        if (onLeftBasket)
        {
            circleEffectGO.transform.position = leftBasketCircleMidPoint.position;
            LeftBasketOut(0.75f);
        }
        else
        {
            circleEffectGO.transform.position = rightBasketCircleMidPoint.position;
            RightBasketOut(0.75f);
        }


            circleEffectGO.SetActive(true);
            LeanTween.scale(circleEffectGO, scaleEllipseTo, 0.5f);
            Color circleColor = circleEffectSR.color;
            LeanTween.value(1, 0, 0.5f)
            .setOnUpdate((float val) =>
            {
                circleColor.a = val;
                circleEffectSR.color = circleColor;
            }).setOnComplete(() =>
            {
                circleEffectGO.SetActive(false);
                circleEffectGO.transform.localScale = Vector2.zero;
                circleEffectSR.color = Color.white;
            });
       
    }


    public void HighShotAnimation(bool onLeftBasket)
    {
        Vector2 fromPosition, toPosition;
       
        if (onLeftBasket)
        {
            circleEffectGO.transform.position = leftBasketCircleMidPoint.position;
            offTheBoardTrailGO.transform.position = leftHighShotFrom.position;
            // fromPosition holds the mid point, the target of the first leg.
            fromPosition = leftHighShotMid.position;
            toPosition = leftHighShotTo.position;
            LeftBasketOut(0.75f);
        }
        else
        {
            circleEffectGO.transform.position = rightBasketCircleMidPoint.position;
            offTheBoardTrailGO.transform.position = rightHighShotFrom.position;
            fromPosition = rightHighShotMid.position;
            toPosition = rightHighShotTo.position;
            RightBasketOut(0.75f);
        }
        circleEffectGO.SetActive(true);
        LeanTween.scale(circleEffectGO, scaleEllipseTo, 0.35f).setDelay(0.3f);
        Color circleColor = circleEffectSR.color;
        LeanTween.value(1, 0, 0.5f)
        .setOnUpdate((float val) =>
        {
            circleColor.a = val;
            circleEffectSR.color = circleColor;
        }).setOnComplete(() =>
        {
            circleEffectGO.SetActive(false);
            circleEffectGO.transform.localScale = Vector2.zero;
            circleEffectSR.color = Color.white;
        }).setDelay(0.3f);

        // Both move tweens are started now and separated only by delay, so the second leg must not
        // begin before the first one finishes.
        LeanTween.move(offTheBoardTrailGO, fromPosition, 0.3f).setOnStart(() =>
        {
            offTheBoardTrailGO.SetActive(true);
            offTheBoardTrailPS.Clear();
        });
        LeanTween.move(offTheBoardTrailGO, toPosition, 0.3f).setOnComplete(() =>
        {
            offTheBoardTrailPS.Clear();
            offTheBoardTrailGO.SetActive(false);
        }).setDelay(0.35f);
    }

    public void OffTheBoardAnimation(bool onLeftBasket)
    {
        Vector2 fromPosition, toPosition;

        if (onLeftBasket)
        {
            circleEffectGO.transform.position = leftBasketCircleMidPoint.position;
            offTheBoardTrailGO.transform.position = leftOffTheBoardFrom.position;
            fromPosition = leftOffTheBoardMid.position;
            toPosition = leftOffTheBoardTo.position;
            LeftBasketOut(0.75f);
        }
        else
        {
            circleEffectGO.transform.position = rightBasketCircleMidPoint.position;
            offTheBoardTrailGO.transform.position = rightOffTheBoardFrom.position;
            fromPosition = rightOffTheBoardMid.position;
            toPosition = rightOffTheBoardTo.position;
            RightBasketOut(0.75f);
        }

        circleEffectGO.SetActive(true);
        LeanTween.scale(circleEffectGO, scaleEllipseTo, 0.3f).setDelay(0.3f);
        Color circleColor = circleEffectSR.color;
        LeanTween.value(1, 0, 0.3f)
        .setOnUpdate((float val) =>
        {
            circleColor.a = val;
            circleEffectSR.color = circleColor;
        }).setOnComplete(() =>
        {
            circleEffectGO.SetActive(false);
            circleEffectGO.transform.localScale = Vector2.zero;
            circleEffectSR.color = Color.white;
        }).setDelay(0.3f);

        LeanTween.move(offTheBoardTrailGO, fromPosition, 0.2f).setOnStart(() =>
        {
            offTheBoardTrailGO.SetActive(true);
            offTheBoardTrailPS.Clear();
        });
        LeanTween.move(offTheBoardTrailGO, toPosition, 0.25f).setOnComplete(() =>
        {
            offTheBoardTrailPS.Clear();
            offTheBoardTrailGO.SetActive(false);
        }).setDelay(0.25f);
    }

    void AnimateWaveColor(SpriteRenderer renderer, float delay)
    {
        Color rendererColor = renderer.color;
        // Saved separately because rendererColor is changed by both tweens.
        Color originalColor = renderer.color;

        LeanTween.value(0, 1, 0.2f).setOnUpdate((float a) =>
        {
            rendererColor.a = a;
            renderer.color = rendererColor;
        }).setDelay(delay);
        
        LeanTween.value(1, 0, 0.3f).setOnUpdate((float a) =>
        {
            rendererColor.a = a;
            renderer.color = rendererColor;


        }).setOnComplete(()=> {
            renderer.color = originalColor;
        }).setDelay(delay + 0.3f);
    }

   
}
