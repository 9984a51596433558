// The scene that the Unity editor holds for the game, built on the stand-ins of stubs/: one object per
// component of the game, every field wired as the scene wires it, art as blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the one instance of each controller so the host can reach it; Build returns a scene that
/// is fully wired.
/// </summary>
public class Scene
{
    public GameController gameController;
    public UIController uiController;
    public BasketsController basketsController;
    public ScoreController scoreController;
    public TimerController timerController;
    public SoundManager soundManager;
    public TextManager textManager;
    public ChallengesController challengesController;
    public BallShopController ballShopController;
    public Ball ball;
    public BallShadow ballShadow;
    public BackgroundController backgroundController;
    public CameraShake cameraShake;
    public TouchHandler touchHandler;

    public GameObject floor;
    public Transform prefabs;       // row templates, as the project's prefabs: outside the scene

    /// <summary>
    /// One component per type, filled by Single. Create hands out this instance for any field of
    /// that type, so every SoundManager field, for example, points to the same object.
    /// </summary>
    private readonly Dictionary<Type, Component> singles = new Dictionary<Type, Component>();

    /// <summary>
    /// Array length by field name, for any component with a field of that name; other arrays get 4.
    /// </summary>
    private static readonly Dictionary<string, int> arraySizes = new Dictionary<string, int>
    {
        { "ballUISprites", 51 }, { "ballSprites", 51 }, { "ballOnFireSprites", 51 },
        { "dustGradients", 16 }, { "fireStartColors", 16 }, { "fireGradients", 16 },
        { "achievmentItems", 5 }, { "languageButtons", 7 }, { "settingsButtons", 7 },
    };

    /// <summary>
    /// A new engine scene is started before any object is made, and the screen size and application
    /// info are set before Wire runs.
    /// </summary>
    public static Scene Build()
    {
        Engine.NewScene();
        Screen.width = 1080;
        Screen.height = 1920;
        Application.productName = "Basket Fly";
        Application.version = "1.0";
        Scene scene = new Scene();
        scene.Wire();
        return scene;
    }

    /// <summary>
    /// Order matters: all singles exist before any Fill, so Fill hands them out rather than making
    /// copies. Fill skips fields that are already set, so each value assigned before a Fill wins
    /// over what Fill would create.
    /// </summary>
    private void Wire()
    {
        uiController = Single<UIController>("UIController");       // the canvas
        gameController = Single<GameController>("GameController");
        basketsController = Single<BasketsController>("BasketsController");
        scoreController = Single<ScoreController>("ScoreController");
        timerController = Single<TimerController>("TimerController");
        soundManager = Single<SoundManager>("SoundManager");
        textManager = Single<TextManager>("TextManager");
        challengesController = Single<ChallengesController>("ChallengesController");
        ballShopController = Single<BallShopController>("BallShopController");
        backgroundController = Single<BackgroundController>("BackgroundController");
        cameraShake = Single<CameraShake>("CameraShake");
        ball = Single<Ball>("ball");
        ballShadow = Single<BallShadow>("ballShadow");
        touchHandler = Single<TouchHandler>("touchHandler", uiController.transform);
        // Made inactive, so the row templates under it stay inactive in the hierarchy, and
        // Components leaves them out.
        prefabs = Make("prefabs", null).transform;
        prefabs.gameObject.SetActive(false);

        // UI: screens first, then what sits on them
        UIController ui = uiController;
        ui.touchHandler = touchHandler.gameObject;
        ui.rowOf1 = Row(1);
        ui.rowOf2 = Row(2);
        ui.rowOf3 = Row(3);
        ui.emptyRow = Make("emptyRow", prefabs);
        foreach (string screen in new[] { "mainMenu", "challengesScreen", "ballUnlockingScreen", "topButtons", "resultScreen",
            "pauseScreenGO", "inGameScreen", "uiBlocker", "splashScreen", "commonScreen_instructionWindow", "commonScreen_aboutWindow" })
        {
            // Names must match UIController's public fields exactly; otherwise GetField returns
            // null and SetValue throws NullReferenceException.
            typeof(UIController).GetField(screen).SetValue(ui, Make(screen, ui.transform));
        }
        ui.ballScreen = Make("ballScreen", ui.transform).GetComponent<RectTransform>();
        ui.inGameScoreGO = Make("inGameScoreGO", ui.inGameScreen.transform);
        // Settings buttons form a row at y 4.4 with x = 2.2 - 0.6i (i = 6 gives -1.4). Language
        // buttons form a column at x -1.4 from y 3.8 down (i = 6 gives 0.2).
        ui.settingsButtons = Buttons("settingsButtons", 7, ui.topButtons.transform, i => new Vector2(2.2f - 0.6f * i, 4.4f));
        ui.languageButtons = Buttons("languageButtons", 7, ui.topButtons.transform, i => new Vector2(-1.4f, 3.8f - 0.6f * i));
        // Parents by field-name prefix; null falls back to the UIController's own transform
        // through Fill.
        Fill(ui, name =>
            name.StartsWith("ms_") ? ui.mainMenu.transform :
            name.StartsWith("chs_") ? ui.challengesScreen.transform :
            name.StartsWith("ballUnlockScreen_") ? ui.ballUnlockingScreen.transform :
            name.StartsWith("resultScreen_") ? ui.resultScreen.transform :
            name.StartsWith("pauseScreen_") ? ui.pauseScreenGO.transform :
            name.StartsWith("bs_") || name == "rowParent" || name == "ballScreenVLG" ? ui.ballScreen :
            name == "splashLogo" ? ui.splashScreen.transform :
            name == "inGameScoreText" ? ui.inGameScoreGO.transform :
            name == "pauseBtnCG" || name == "timerImage" || name.StartsWith("tutorial") || name == "tapText" ? ui.inGameScreen.transform :
            name == "settingsButtonIconImg" ? ui.settingsButtons[0] :
            name == "musicOffIcon" ? ui.settingsButtons[1] :
            name == "soundsOffIcon" ? ui.settingsButtons[2] :
            name == "vibrationOffIcon" ? ui.settingsButtons[3] : null);
        // Fill made these as bare objects, so their Image components are added afterwards.
        foreach (GameObject withImage in new[] { ui.ms_PlayButtonHaxagon, ui.ms_pulsingHexagon1, ui.ms_pulsingHexagon2, ui.hexagonForAnimation.gameObject,
            ui.ballUnlockScreen_mainCircle, ui.ballUnlockScreen_circle1, ui.ballUnlockScreen_circle2, ui.ballUnlockScreen_circle3 })
        {
            withImage.AddComponent<Image>();
        }

        ChallengesController chal = challengesController;
        // The bonus button and its claim text are made before Fill so the text sits under the
        // button; the other challenge fields go under the challenges screen.
        chal.bonusButtonGO = Make("bonusButtonGO", ui.challengesScreen.transform);
        chal.claimText = Make("claimText", chal.bonusButtonGO.transform).AddComponent<TextMeshProUGUI>();
        Fill(chal, name => ui.challengesScreen.transform);

        // the game's world: baskets, ball, triggers, floor
        BasketsController baskets = basketsController;
        baskets.leftBasket = Make("leftBasket", baskets.transform);
        baskets.rightBasket = Make("rightBasket", baskets.transform);
        Box(baskets.leftBasket, 1.6f, 0.4f, false);       // the basket's width, read (and removed) by SetBaskets
        baskets.scaleCircleTo = new Vector2(1.5f, 1.5f);
        baskets.scaleEllipseTo = new Vector2(2f, 1f);
        Fill(baskets, name =>
            name.StartsWith("left") ? baskets.leftBasket.transform :
            name.StartsWith("right") ? baskets.rightBasket.transform : null);
        // These effect objects came from Fill as bare GameObjects, so their renderers are added
        // here.
        baskets.circleEffectGO.AddComponent<SpriteRenderer>();
        baskets.cleanShotTrailGO.AddComponent<TrailRenderer>();
        baskets.offTheBoardTrailGO.AddComponent<ParticleSystem>();
        // Ball tells which basket scored by the trigger's parent being leftBasketTriggers or
        // rightBasketTriggers.
        Box(Make("leftScoreTrigger", baskets.leftBasketTriggers.transform), 0.5f, 0.1f, true);
        Box(Make("rightScoreTrigger", baskets.rightBasketTriggers.transform), 0.5f, 0.1f, true);

        // Ball wraps at the screen sides by half this collider's bounds width.
        ball.circleCollider = ball.gameObject.AddComponent<CircleCollider2D>();
        ball.circleCollider.radius = 0.3f;
        ball.ballSpriteRender = ball.gameObject.AddComponent<SpriteRenderer>();
        ball.gameObject.AddComponent<Rigidbody2D>();
        // The ball's remaining fields become its children, and its controller fields get the
        // singles.
        Fill(ball, null);

        GameController game = gameController;
        game.ballShadow = ballShadow.gameObject;
        // The side triggers have no parent; Ball compares the object it enters with these two.
        game.leftTrigger = Box(Make("leftTrigger", null), 1f, 12f, true).gameObject;
        game.rightTrigger = Box(Make("rightTrigger", null), 1f, 12f, true).gameObject;
        Fill(game, null);
        // The camera made by Fill is given its size, and CameraShake gets the same camera before
        // its own Fill could make a second one.
        game.mainCamera.orthographicSize = 5f;
        cameraShake.mainCamera = game.mainCamera;
        // A solid box under the camera's lower edge; it matches no rim or plank collider, so Ball
        // treats a contact with it as the floor.
        floor = Box(Make("floor", null), 12f, 1f, false).gameObject;
        floor.transform.position = new Vector2(0f, -5.5f);

        // shared texts: the score, the best score and the tap text are the UI's own
        ScoreController score = scoreController;
        // Set before Fill so the score and best score show on the UI's own texts rather than on
        // copies.
        score.scoreText = ui.inGameScoreText;
        score.bestScoreText = ui.ms_bestScoreValueText;
        score.comboText = Make("comboText", ui.inGameScreen.transform).AddComponent<TextMeshProUGUI>();
        Fill(score, name =>
            name.StartsWith("left") ? baskets.leftBasket.transform :
            name.StartsWith("right") ? baskets.rightBasket.transform : null);
        score.ringScoreText.transform.position = new Vector2(0f, 100f);      // out of sight until a combo basket

        // Points TextManager at the same text objects the other components hold, so what it writes
        // shows there.
        TextManager text = textManager;
        text.tapText = ui.tapText;
        text.inGametapText = ui.tapText;
        text.chal_actualTargetScoreText = chal.actualTargetScoreText;
        text.chal_bonusText = chal.bonusText;
        text.chal_claimText = chal.claimText;
        text.chal_totalPercentageText = chal.totalPercentageText;
        text.ms_bestScoreValueText = ui.ms_bestScoreValueText;
        text.inGameScoreText = ui.inGameScoreText;
        text.resultScreen_totalPercentageText = ui.resultScreen_totalPercentageText;
        text.scoreContr_scoreText = score.scoreText;
        text.scoreContr_comboText = score.comboText;
        text.scoreContr_ringScoreText = score.ringScoreText;
        text.scoreContr_bestScoreText = score.bestScoreText;
        Fill(text, name =>
            name == "instructionText" ? ui.commonScreen_instructionWindow.transform :
            name.StartsWith("about") ? ui.commonScreen_aboutWindow.transform :
            name == "reachTheTargetScoreText" ? ui.chs_bottomTextGO.transform :
            name == "targetScoreText" ? ui.chs_targetScore.transform :
            name == "challengesText" ? ui.chs_header.transform :
            name == "bestText" ? ui.ms_bestScore :
            name == "ballHeaderText" ? ui.bs_header.transform : null);

        timerController.timerImg = ui.timerImage;
        timerController.maxTime = 5f;
        timerController.minTime = 2f;
        // Fills every single's still-empty fields, each under its own object; fields set above are
        // skipped.
        foreach (Component single in singles.Values)
        {
            Fill(single, null);
        }

        // as the game starts only the splash shows
        foreach (GameObject off in new[] { ui.mainMenu, ui.challengesScreen, ui.ballUnlockingScreen, ui.resultScreen, ui.pauseScreenGO,
            ui.inGameScreen, ui.uiBlocker, ui.commonScreen_instructionWindow, ui.commonScreen_aboutWindow, ui.ballScreen.gameObject,
            ui.tutorialHandCG.gameObject, ui.tutorialCircle.gameObject, ui.tapText.gameObject, ui.pauseBtnCG.gameObject,
            touchHandler.gameObject, ballShadow.gameObject, baskets.circleEffectGO, baskets.cleanShotTrailGO, baskets.offTheBoardTrailGO })
        {
            off.SetActive(false);
        }
        foreach (GameObject scaledIn in new[] { ui.resultScreen_homeButton, ui.resultScreen_playButton, ui.resultScreen_challengesBtn,
            ui.resultScreen_claimBallButton.gameObject, ui.pauseScreen_playButton, ui.pauseScreen_restartButton, ui.pauseScreen_homeButton,
            ui.ballUnlockScreen_homeBtn, ui.ballUnlockScreen_challengesBtn })
        {
            scaledIn.transform.localScale = Vector3.zero;     // the game scales these in as their screen shows
        }
        baskets.EnableLeftBasketCollidersAndTriggers(false);      // both baskets start out of the screen
        baskets.EnableRightBasketCollidersAndTriggers(false);
        // Hides the settings and language rows as well.
        foreach (Transform button in ui.settingsButtons.Concat(ui.languageButtons))
        {
            button.gameObject.SetActive(false);
        }
    }

    #region Building blocks

    /// <summary>
    /// A null parent leaves the object at the root.
    /// </summary>
    public static GameObject Make(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// Registers the component as the scene's instance of T; a second call for the same T replaces
    /// the entry.
    /// </summary>
    private T Single<T>(string name, Transform parent = null) where T : Component
    {
        T component = Make(name, parent).AddComponent<T>();
        singles[typeof(T)] = component;
        return component;
    }

    private static BoxCollider2D Box(GameObject go, float width, float height, bool isTrigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
        return box;
    }

    /// <summary>
    /// A row template under the prefabs holder with as many BallUIItem children as balls, named
    /// "ballItem 0", "ballItem 1" and so on.
    /// </summary>
    private GameObject Row(int balls)
    {
        GameObject go = Make("rowOf" + balls, prefabs);
        BallUIRow row = go.AddComponent<BallUIRow>();
        row.ballItems = (BallUIItem[])Create(typeof(BallUIItem[]), "ballItem", go.transform, balls);
        return go;
    }

    /// <summary>
    /// Each button gets a CanvasGroup, a world position from position(i) and the name "name i".
    /// </summary>
    private static Transform[] Buttons(string name, int count, Transform parent, Func<int, Vector2> position)
    {
        Transform[] buttons = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            GameObject go = Make(name + " " + i, parent);
            go.AddComponent<CanvasGroup>();
            go.transform.position = position(i);
            buttons[i] = go.transform;
        }
        return buttons;
    }

    /// <summary>Gives each empty public field of a game component a new object named after the field, or the scene's one instance of its type.</summary>
    private void Fill(Component component, Func<string, Transform> parentOf)
    {
        // Fields already holding a value are skipped, and that includes every value-type field,
        // because its boxed value is never null. Fields declared outside the game's assembly are
        // skipped too.
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.GetValue(component) != null || field.DeclaringType.Assembly != typeof(GameController).Assembly)
            {
                continue;
            }
            Transform parent = parentOf?.Invoke(field.Name) ?? component.transform;
            object value = Create(field.FieldType, field.Name, parent, arraySizes.TryGetValue(field.Name, out int size) ? size : 4);
            // When Create returns null for a type it cannot make, the field is left unset.
            if (value != null)
            {
                field.SetValue(component, value);
            }
        }
    }

    /// <summary>
    /// Singles come first, so a field of a single's type never gets a new object. Array elements
    /// are named "name i" and are created with size 0, so nested arrays come out empty.
    /// </summary>
    private object Create(Type type, string name, Transform parent, int size)
    {
        if (singles.TryGetValue(type, out Component single))
        {
            return single;
        }
        if (type == typeof(GameObject))
        {
            return Make(name, parent);
        }
        if (typeof(Transform).IsAssignableFrom(type))
        {
            return Make(name, parent).transform;
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            Component component = Make(name, parent).AddComponent(type);
            // Only the game's own components are filled in turn; library components stay as they
            // were added.
            if (type.Assembly == typeof(GameController).Assembly)
            {
                Fill(component, null);
            }
            return component;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            // Assets are made by their parameterless constructor and named after the field, so
            // sprites show as names like "ballSprites 5".
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        if (type == typeof(Gradient))
        {
            return new Gradient();
        }
        if (type.IsArray)
        {
            Type element = type.GetElementType();
            Array array = Array.CreateInstance(element, size);
            for (int i = 0; i < size; i++)
            {
                // Colors shade across the array: with size 16, i = 4 gives (1, 0.75, 0.25).
                array.SetValue(element == typeof(Color) ? new Color(1f, 1f - i / (float)size, i / (float)size) : Create(element, name + " " + i, parent, 0), i);
            }
            return array;
        }
        return null;
    }

    #endregion
}
