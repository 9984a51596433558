/*
 * Runs the game's UI flow: splash, main menu, ball picker, challenges, ball unlock, in-game HUD,
 * pause and result screens. Each is shown or hidden by chains of LeanTween tweens with fixed
 * delays, so one screen plays out while the next arrives. The public From…To… and button methods
 * are the entry points; they pair a hide call that starts now with a show call delayed until the
 * hide has finished. Input is held off by the uiBlocker object, which most transitions switch on
 * at once and switch off in the completion callback of their last tween. InitUI must run before
 * the top-right buttons or the pause flow are used, and SetBallScreen before the ball screen
 * opens, since both fill private caches that later methods index into; pausing also drives
 * Time.timeScale and LeanTween's global pause, resume and cancel.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {

    [Space(15)]
    [Header("Ball")]
    public Ball ball;

    [Space(15)]
    [Header("Touch Handler")]
    public GameObject touchHandler;

    [Space(15)]
    [Header("Controllers")]
    public GameController gameController;
    public BallShopController ballShopController;
    public ChallengesController challengesController;
    public TimerController timerController;

    [Space(15)]
    [Header("Ball screen")]
    public RectTransform ballScreen;                    // image contening whole screen
    public CanvasGroup bs_BackButtonCG;                 // Ball screen back button CanvasGroup
    public GameObject bs_header;                        // Ball screen header text

    [Space(8)]
    public GameObject rowOf1;                           // Carousel with 1 ball in it
    public GameObject rowOf2;                           // Carousel with 2 ball in it
    public GameObject rowOf3;                           // Carousel with 3 ball in it
    public GameObject emptyRow;                         // Empty separator row

    [Space(8)]
    public Transform rowParent;                         // BallScreen/BaScr/Scroll.../Content

    private Vector2 rowsOutPosition;                    // Position outside of the Ball screen, taken from the first row after the visible ones
    /// <summary>
    /// Seven entries, so ShowBallScreen and HideBallScreen only move the first seven children of
    /// rowParent; rows after those are not moved by either method.
    /// </summary>
    private Vector2[] rowPositions = new Vector2[7];    // Ball screen row positions
    private Transform[] rows = new Transform[7];        // Array of all rows children of { rowParent }

    [Space(8)]
    public Sprite[] ballUISprites;
    public Sprite[] ballSprites;
    public Sprite[] ballOnFireSprites;

    /// <summary>
    /// Indexed by ball index and filled by SetBallScreen; SetBallUIItems and SetBallUIItemBg walk
    /// the whole array, so they rely on SetBallScreen having run first.
    /// </summary>
    private BallUIItem[] ballUiItems;                   // Array containing BallUIItem objs from ball screen

    [Space(8)]
    public VerticalLayoutGroup ballScreenVLG;

    [Space(15)]
    [Header("Main screen")]
    public GameObject mainMenu;                         // MainMenu/            object containing backroud, hexagons, game logo and buttons { play, ballScreen, ChallengesScreen }
    public Transform[] languageButtons;                 // Language buttons
    public Transform[] settingsButtons;                 // Settings buttons
    public Image ms_BallImg;                            // Main screenPlay button img showing selected ball
    public TextMeshProUGUI ms_bestScoreValueText;
    public RectTransform hexagonForAnimation;           // Hexagon used for the main menu in / out animation
    public Button ms_ballsButton;                       // ballMenu button
    public Button ms_challengesButton;                  // Challenges button on the right corner
    public Image ms_challengesButtonIcon;               // Challenges button icon to be made transparent at start
    public CanvasGroup ms_CanvasGroup;                  // Main screen CanvasGroup, for fading 
    public GameObject ms_pulsingHexagon1;               // First pulsing hexagon
    public GameObject ms_pulsingHexagon2;               // Second pulsing hexagon
    public GameObject ms_PlayButtonHaxagon;             // Play button hexagon behind the ball
    public RectTransform ms_bestScore;
    public GameObject ms_gameLogo;                      // Game logo

    [Space(15)]
    [Header("Challenges Screen")]
    public GameObject challengesScreen;                 // The screen on which there's all the challenges to do
    public GameObject chs_header;
    public GameObject chs_bottomButtons;                // { Back, Play, Ball } buttons in Challenges Screen at the bottom
    public CanvasGroup chs_backBtnCG;                   // Back button CanvasGroup for animating the fading
    public GameObject chs_totalPerc;                    // Image showing total percentage
    public GameObject chs_targetScore;
    public GameObject chs_bottomTextGO;                 // Encouraging text at the bottom
    public GameObject chs_hexagonOutline1;              // First hexagon outline
    public GameObject chs_hexagonOutline2;              // Second hexagon outline
    public GameObject chs_actualBonus;

    [Space(15)]
    [Header("Ball Unlocking Screen")]
    public GameObject ballUnlockingScreen;              // Screen on which new ball is unlocked
    public Image ballUnlockScreen_ballImg;              // Image of the new ball unlocked
    public GameObject ballUnlockScreen_challengesBtn;   // Challenges button on the right
    public GameObject ballUnlockScreen_homeBtn;         // Home button at the bottom
    public GameObject ballUnlockScreen_circle1;         // First circle
    public GameObject ballUnlockScreen_circle2;         // Second circle
    public GameObject ballUnlockScreen_circle3;         // Third circle
    public GameObject ballUnlockScreen_mainCircle;      // Main circle behind the ball

    [Space(15)]
    [Header("Common Screen")]
    public GameObject topButtons;                       // Settings and Language button in the top right corner
    public GameObject inGameScoreGO;
    public TextMeshProUGUI inGameScoreText;             // Score on the top of the screen

    public GameObject commonScreen_instructionWindow;   // Instruction window popped-up
    public GameObject commonScreen_aboutWindow;         // About us window popped-up
    public Image commonScreen_tint;                     // Screen tint when popping-up window

    public Sprite settingsIcon;
    public Sprite forwardIcon;
    public Image settingsButtonIconImg;
    public GameObject vibrationOffIcon;
    public GameObject soundsOffIcon;
    public GameObject musicOffIcon;

    [Space(15)]
    [Header("Pause Screen")]
    public GameObject pauseScreenGO;
    public Image pauseScreen_tintImg;                   // Screen tint in pause settings seperated from main tint
    public GameObject pauseScreen_homeButton;           // Home button on the puase screen
    public GameObject pauseScreen_homeButtonIcon;       // Home button on the puase screen
    public GameObject pauseScreen_restartButton;        // Restart button on the puase screen
    public GameObject pauseScreen_restartButtonIcon;    // Restart button on the puase screen
    public GameObject pauseScreen_playButton;           // Resume game button
    public GameObject pauseScreen_playButtonIcon;       // Resume game button

    [Space(15)]
    [Header("In Game Screen")]
    public GameObject inGameScreen;                     // Canvas with UI active in game
    public CanvasGroup pauseBtnCG;                      // Pause button CanvasGroup
    public Image timerImage;                            // timer image without text changing color by time
    public Image tutorialHandCG;                        // Hand clicking tutorial
    public Image tutorialCircle;                        // Circle clicked when tutorial hand clicks
    public TextMeshProUGUI tapText;                     // "TAP" text under tutorial hand

    [Space(15)]
    [Header("Result Screen")]
    public GameObject resultScreen;                     // Result screen after game is lost
    public GameObject resultScreen_homeButton;          // Home button
    public GameObject resultScreen_playButton;          // Play button
    public GameObject resultScreen_challengesBtn;       // Challenge button
    public Button resultScreen_claimBallButton;         // Ball unlocking button
    public Image resultScreen_totalPercImg;             // Total percentage image
    public TextMeshProUGUI resultScreen_totalPercentageText;    // Total percentage incrementing on result screen

    [Space(15)]
    [Header("UI Blocker")]
    public GameObject uiBlocker;                        //Blocking UI while animation is in process

    [Space(15)]
    [Header("Splash Screen")]
    public GameObject splashScreen;
    public Image splashLogo;    // Gamelogo

    [Space(15)]
    [Header("Particle Colors")]
    public Gradient[] dustGradients;
    public Color[] fireStartColors;
    public Gradient[] fireGradients;

    [Space(10)]
    public Color fireDefaultStartColor;
    public Gradient fireDefaultColorOverLifeTime;
    public Gradient dustDefaultStartColor;

    /// <summary>
    /// Index-matched to settingsButtons and languageButtons by InitUI. Element 0 of the settings
    /// set belongs to the settings toggle itself, which many screen transitions fade in or out
    /// through it.
    /// </summary>
    private CanvasGroup[] settingBtnCGs;
    private CanvasGroup[] languagesBtnCGs;
    /// <summary>
    /// World positions cached by InitUI: the first settings button, the last settings button and
    /// the last language button. The open and close animations space the buttons evenly between
    /// these points.
    /// </summary>
    private Vector2 settingBtnPos;
    private Vector2 langBtnPos;
    private Vector2 lastLangBtnPos;
    /// <summary>
    /// True while TutorialHandOff's fade is running; TutorialHandTimer ignores calls during that
    /// window so hide-and-show cycles do not overlap.
    /// </summary>
    private bool isTutTweening;

    /// <summary>
    /// Escape, which on Android also comes from the back button, quits only while the main menu is
    /// active in the hierarchy; on any other screen it does nothing here.
    /// </summary>
    public void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) && mainMenu.activeInHierarchy) {
            Application.Quit();
        }
    }

    /// <summary>
    /// Pauses only during play: the pause button must be showing and neither the pause nor the
    /// result screen may be up, so a repeat call while already paused does not run PauseGame a
    /// second time.
    /// </summary>
    public void OnApplicationPause() {
        if (pauseBtnCG.gameObject.activeInHierarchy && !pauseScreenGO.activeInHierarchy && !resultScreen.activeInHierarchy) {
            // pausing game
            PauseGame();
        }
    }

    #region Init UI

    /// <summary>
    /// Must run before any settings, language or pause transition, since those index the cached
    /// canvas groups and positions; both button arrays need at least one element. Ends by starting
    /// the splash sequence, which waits 4 s and then hands off to either the tutorial game or the
    /// main menu.
    /// </summary>
    public void InitUI() {
        languagesBtnCGs = new CanvasGroup[languageButtons.Length];
        settingBtnCGs = new CanvasGroup[settingsButtons.Length];
        
        for (int i = 0; i < languageButtons.Length; i++) {
            languagesBtnCGs[i] = languageButtons[i].GetComponent<CanvasGroup>();
        }

        for (int i = 0; i < settingsButtons.Length; i++) {
            settingBtnCGs[i] = settingsButtons[i].GetComponent<CanvasGroup>();
        }

        settingBtnPos = settingsButtons[0].position;
        langBtnPos = settingsButtons[settingsButtons.Length - 1].position;
        lastLangBtnPos = languageButtons[languageButtons.Length - 1].position;

        // Only the main-menu image is set here; SetBallSprites is the method that also updates the
        // in-game ball and its particles.
        ms_BallImg.sprite = ballUISprites[BallShopController.actualBallIndex];
        // The icon marks vibration as off, so it is shown when vibration is disabled.
        ShowVibrationOffIcon(!GameController.isVibrationEnabled);
        ShowSplashAnimation(4f);
    }

    #endregion

    #region Sound

    /// <summary>
    /// Plays the shared click at full volume; CloseTopButtons silences it by disabling the sound
    /// source around its own calls.
    /// </summary>
    public void PlayClickSound() {
        gameController.soundManager.PlaySound(
            SoundManager.CLICK,
            1f
        );
    }

    #endregion

    #region Show Icons

    /// <summary>
    /// Applies a chosen ball wherever it shows: main-menu image, in-game sprite and fire sprite,
    /// the stored index, item backgrounds on the ball screen and particle colours. idx must be
    /// valid for ballUISprites, ballSprites and ballOnFireSprites, and SetBallUIItemBg reads
    /// ballUiItems, so the ball screen must already be built.
    /// </summary>
    public void SetBallSprites(int idx) {
        ms_BallImg.sprite = ballUISprites[idx];
        ball.ballSpriteRender.sprite = ballSprites[idx];
        // For these three indices the regular sprite is reused as the on-fire sprite instead of an
        // entry from ballOnFireSprites.
        if (idx == 47 || idx == 46 || idx == 38) {
            ball.ballOnFireSprite = ballSprites[idx];
        } else {
            ball.ballOnFireSprite = ballOnFireSprites[idx];
        }
        ball.ballSprite = ballSprites[idx];
        BallShopController.SetActualBallIndex(idx);
        SetBallUIItemBg();
        SetParticleColor(idx);
    }

    /// <summary>
    /// Indices 35 to 50 each pick dustGradients[idx - 35]; for example idx 43 gives slot 8, which
    /// also uses fireStartColors[8] and fireGradients[8], while idx 42 gives slot 7 with the
    /// default fire colours. Any other index gets all defaults. dustGradients therefore needs 16
    /// entries, and the fire arrays need entries at every slot read from them, up to 15.
    /// </summary>
    private void SetParticleColor(int idx) {
        if (idx == 35) {
            ball.SetParticleSystemColor(dustGradients[0], fireStartColors[0], fireGradients[0]);
        } else if (idx == 36) {
            ball.SetParticleSystemColor(dustGradients[1], fireDefaultStartColor, fireDefaultColorOverLifeTime);
        } else if (idx == 37) {
            ball.SetParticleSystemColor(dustGradients[2], fireDefaultStartColor, fireDefaultColorOverLifeTime);
        } else if (idx == 38) {
            ball.SetParticleSystemColor(dustGradients[3], fireStartColors[3], fireGradients[3]);
        } else if (idx == 39) {
            ball.SetParticleSystemColor(dustGradients[4], fireDefaultStartColor, fireDefaultColorOverLifeTime);
        } else if (idx == 40) {
            ball.SetParticleSystemColor(dustGradients[5], fireDefaultStartColor, fireDefaultColorOverLifeTime);
        } else if (idx == 41) {
            ball.SetParticleSystemColor(dustGradients[6], fireDefaultStartColor, fireDefaultColorOverLifeTime);
        } else if (idx == 42) {
            ball.SetParticleSystemColor(dustGradients[7], fireDefaultStartColor, fireDefaultColorOverLifeTime);
        } else if (idx == 43) {
            ball.SetParticleSystemColor(dustGradients[8], fireStartColors[8], fireGradients[8]);
        } else if (idx == 44) {
            ball.SetParticleSystemColor(dustGradients[9], fireStartColors[9], fireGradients[9]);
        } else if (idx == 45) {
            ball.SetParticleSystemColor(dustGradients[10], fireDefaultStartColor, fireDefaultColorOverLifeTime);
        } else if (idx == 46) {
            ball.SetParticleSystemColor(dustGradients[11], fireStartColors[11], fireGradients[11]);
        } else if (idx == 47) {
            ball.SetParticleSystemColor(dustGradients[12], fireStartColors[12], fireGradients[12]);
        } else if (idx == 48) {
            ball.SetParticleSystemColor(dustGradients[13], fireDefaultStartColor, fireDefaultColorOverLifeTime);
        } else if (idx == 49) {
            ball.SetParticleSystemColor(dustGradients[14], fireStartColors[14], fireGradients[14]);
        } else if (idx == 50) {
            ball.SetParticleSystemColor(dustGradients[15], fireStartColors[15], fireGradients[15]);
        } else {    // Default particle colors
            ball.SetParticleSystemColor(dustDefaultStartColor, fireDefaultStartColor, fireDefaultColorOverLifeTime);
        }
    }

    public void ShowMusicOffIcon(bool show) {
        musicOffIcon.SetActive(show);
    }

    public void ShowSoundOffIcon(bool show) {
        soundsOffIcon.SetActive(show);
    }

    public void ShowVibrationOffIcon(bool show) {
        vibrationOffIcon.SetActive(show);
    }

    /// <summary>
    /// Switches input handling for play by activating the touch handler object; ShowResultScreen
    /// turns it off, while StartGame and PlayFromResultScreen turn it back on.
    /// </summary>
    public void EnableTouchHandler(bool enable) {
        touchHandler.SetActive(enable);
    }

    #endregion

    #region BallScreen

    /// <summary>
    /// Builds the ball picker from ballUISprites in groups of five balls, laid out as a row of
    /// three then a row of two, plus one final row for the remainder. Each created BallUIItem gets
    /// its index and sprite and is stored in ballUiItems at that index. Ends by starting
    /// GetRowPositions, which needs one frame for the layout group to place the new rows.
    /// </summary>
    public void SetBallScreen() {
        int spriteCount = ballUISprites.Length;
        ballUiItems = new BallUIItem[spriteCount];

        // For example 51 sprites give twos = 20 rows (ten 3+2 pairs holding balls 0 to 49) and
        // rest = 1.
        int twos = spriteCount / 5 * 2;     // every 5 balls make two rows (3 + 2)
        int rest = spriteCount % 5;         // balls left over for the last row

        // A remainder of 4 has no matching row prefab, so nothing is built and ballUiItems is left
        // with null entries.
        if (rest == 4) {
            print("Ball count % 5 has to be smaller than 4");
            return;
        }

        int j = 0;
        BallUIRow ballRow = null;

        // Odd i makes a row of three and even i a row of two, so i = 1 holds balls 0 to 2 and i =
        // 2 holds balls 3 and 4.
        for (int i = 1; i <= twos; i++) {
            if (i % 2 == 0) {
                ballRow = Instantiate(rowOf2, rowParent).GetComponent<BallUIRow>();
            } else {
                ballRow = Instantiate(rowOf3, rowParent).GetComponent<BallUIRow>();
            }

            // A separator is instantiated right after the 8th and 14th rows, so in the hierarchy
            // it sits between that row and the next one.
            if (i == 8 || i == 14) {
                Instantiate(emptyRow, rowParent);
            }

            // j runs across all rows, so ball indices are consecutive in screen order and always
            // match the sprite index used.
            for (int row = 0; row < ballRow.ballItems.Length; row++) {
                ballRow.ballItems[row].ballIndex = j;
                ballRow.ballItems[row].ballImg.sprite = ballUISprites[j];
                ballRow.ballItems[row].SetBallUIItem();
                ballUiItems[j] = ballRow.ballItems[row];
                j++;
            }
        }

        /* After the pairs of rows, there's n ({ rest = 1,2,3 }) more balls to put on the ball screen */

        if (rest == 1) {
            // In the 51-sprite example the final row holds one ball, which gets index 50. A rest
            // of 3 takes the last branch.
            ballRow = Instantiate(rowOf1, rowParent).GetComponent<BallUIRow>();
        } else if (rest == 2) {
            ballRow = Instantiate(rowOf2, rowParent).GetComponent<BallUIRow>();
        } else {
            ballRow = Instantiate(rowOf3, rowParent).GetComponent<BallUIRow>();
        }

        for (int i = 0; i < ballRow.ballItems.Length; i++) {
            ballRow.ballItems[i].ballIndex = j;
            ballRow.ballItems[i].ballImg.sprite = ballUISprites[j];
            ballRow.ballItems[i].SetBallUIItem();
            ballUiItems[j] = ballRow.ballItems[i];

            // Only the item holding ball index 50 hands its text component to the text manager;
            // with fewer balls no text is assigned here.
            if(j == 50) {
                gameController.textManager.ballText = ballRow.ballItems[i].ballText;
            }

            j++;
        }

        // Positions are read a frame later so the VerticalLayoutGroup has placed the new rows
        // first.
        StartCoroutine(GetRowPositions());
    }

    private void SetBallUIItems() {
        for (int i = 0; i < ballUiItems.Length; i++) {
            ballUiItems[i].SetBallUIItem();
        }
    }

    private void SetBallUIItemBg() {
        for (int i = 0; i < ballUiItems.Length; i++) {
            ballUiItems[i].SetBallItemBG();
        }
    }

    /// <summary>
    /// Caches the laid-out anchored positions of the first seven rows, then parks them all at the
    /// position of the eighth child so ShowBallScreen can slide them in. The layout group is turned
    /// off first, otherwise it would put the rows back. Needs at least eight children under
    /// rowParent.
    /// </summary>
    private IEnumerator GetRowPositions() {
        yield return new WaitForEndOfFrame();   // 1 frame
        ballScreenVLG.enabled = false;

        rowsOutPosition = rowParent.GetChild(rowPositions.Length).GetComponent<RectTransform>().anchoredPosition;   // The child after the animated rows stands for the unseen out position

        for (int i = 0; i < rowPositions.Length; i++) {
            rows[i] = rowParent.GetChild(i);
            RectTransform childRt = rows[i].GetComponent<RectTransform>();
            // cache anchored positions -> cache row positions
            rowPositions[i] = childRt.anchoredPosition;

            // put rows at initial position
            childRt.anchoredPosition = rowsOutPosition;
        }

        // The ball screen is left hidden and recentred at the origin, ready for ShowBallScreen to
        // switch it on.
        ballScreen.gameObject.SetActive(false);
        ballScreen.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Collapses whichever top-right menu is open, with zero delay: if the language column is open,
    /// both it and the settings row are closed; if only the settings row is open, it alone is
    /// closed. The sound source is off during these calls so their click sounds are not heard.
    /// </summary>
    private void CloseTopButtons() {
        gameController.soundManager.soundSource.enabled = false;
        if (languageButtons[languageButtons.Length - 1].gameObject.activeInHierarchy) {
            LanguageButtonPressed(0f);
            SettingsButtonPressed(0f);
        } else if (settingsButtons[settingsButtons.Length - 1].gameObject.activeInHierarchy) {
            SettingsButtonPressed(0f);
        }
        gameController.soundManager.soundSource.enabled = true;    // For main screen button click noise in case of backBallScreenToMainMenu()
    }

    #endregion

    #region UI Blocker

    /// <summary>
    /// Most methods below raise the blocker at the start of a transition and lower it in the
    /// completion callback of their last tween, so input stays off until the animation has
    /// finished.
    /// </summary>
    public void EnableUIBlocker(bool enabled) {
        uiBlocker.SetActive(enabled); 
    }

    #endregion

    #region Settings & Language Buttons

    /// <summary>
    /// Toggles the settings row. Opening lines the buttons up leftward from the first settings
    /// button in 0.04 s steps; closing slides them back in reverse order. An open instruction or
    /// about window is closed first and the pause buttons or main menu are brought back, and an
    /// open language column is closed with the delay pushed back until it has finished.
    /// </summary>
    public void SettingsButtonPressed(float delay) {
        PlayClickSound();
        EnableUIBlocker(true);

        if (commonScreen_instructionWindow.activeInHierarchy) {
            HideInstructionWindow(0f);
            if (pauseScreenGO.activeInHierarchy) {
                ShowPauseScreenButtons(0.3f);
            } else {
                ShowMainMenu(0.4f);
            }
        } else if (commonScreen_aboutWindow.activeInHierarchy) {
            HideAboutWindow(0f);
            if (pauseScreenGO.activeInHierarchy) {
                ShowPauseScreenButtons(0.3f);
            } else {
                ShowMainMenu(0.4f);
            }
        }

        if (languageButtons[languageButtons.Length - 1].gameObject.activeInHierarchy) {
            LanguageButtonPressed(0f);
            // With 5 language buttons this adds 0.16 s, the length of the language close stagger.
            delay += 0.04f * (languageButtons.Length - 1);
        }

        // gettin distance between first settings button and last language button
        float btnDiffDistance = Vector2.Distance(settingBtnPos, langBtnPos);
        // dividing it by number of the settings buttons, for correct positioning on one line behind settings button
        float diffBtnDistancePerLoop = btnDiffDistance / (settingsButtons.Length - 1);

        // The last settings button being inactive means the row is closed, so this branch opens it
        // and swaps the toggle icon to forwardIcon.
        if (!settingsButtons[settingsButtons.Length - 1].gameObject.activeInHierarchy) {
            settingsButtonIconImg.sprite = forwardIcon;
            settingsButtons[settingsButtons.Length - 1].position = settingBtnPos;
            // Button 0 is the toggle and does not move. Button i starts one step short of its slot
            // and moves one step further left: with a 100-unit step, button 2 goes from x - 100 to
            // x - 200, starting 0.08 s after delay, and fades in over 0.04 s.
            for (int i = 1; i < settingsButtons.Length; i++) {
                Vector2 pointTo = new Vector2(settingBtnPos.x - (diffBtnDistancePerLoop * i), settingBtnPos.y);
                Vector2 previus = new Vector2(settingBtnPos.x - (diffBtnDistancePerLoop * (i - 1)), settingBtnPos.y);

                settingsButtons[i].position = previus;
                LeanTween.move(settingsButtons[i].gameObject, pointTo, 0.04f).setDelay(0.04f * i + delay);
                CanvasGroupFader(0.04f, (i * 0.04f) + delay, settingBtnCGs[i], false);
            }

            // A zero-length tween used as a timer, a pattern repeated throughout: its completion
            // fires once the last button's stagger has started, which releases the blocker.
            LeanTween.value(0f, 0f, 0f).setOnComplete(() => {
                EnableUIBlocker(false);
            }).setDelay((settingsButtons.Length - 1) * 0.04f + delay);
            
        } else {
            // Closing runs from the last button down to button 1; the button moved at step i heads
            // to langBtnPos.x plus i steps on the first button's line, fades out and is
            // deactivated at the end.
            for (int i = 1; i < settingsButtons.Length; i++) {
                int btnIdx = i;     // the loop's i is shared by the callbacks below
                Vector2 pointTo = new Vector2(langBtnPos.x + (diffBtnDistancePerLoop * i), settingBtnPos.y);

                LeanTween.move(settingsButtons[settingsButtons.Length - i].gameObject, pointTo, 0.04f).setOnStart(() => {
                    // Raises the blocker again when a button starts moving, in case something
                    // cleared it meanwhile; the final button is skipped because the timer below
                    // clears the blocker at that same moment.
                    if (!uiBlocker.activeInHierarchy && btnIdx != settingsButtons.Length - 1) {
                        EnableUIBlocker(true);
                    }
                }).setDelay(0.04f * i + delay);
                // Only on the final pass is the timer set that restores settingsIcon and releases
                // the blocker.
                if (i == (settingsButtons.Length - 1)) {
                    LeanTween.value(0f, 0f, 0f).setOnComplete(() => {
                        settingsButtonIconImg.sprite = settingsIcon;
                        EnableUIBlocker(false);
                    }).setDelay((settingsButtons.Length - 1) * 0.04f + delay);
                }

                CanvasGroupFader(0.04f, (i * 0.04f) + delay, settingBtnCGs[settingsButtons.Length - i], true);
            }
        }
    }

    /// <summary>
    /// Toggles the language column under the last settings button, with the same 0.04 s stagger per
    /// button as the settings row but along y. Needs at least two language buttons for the step
    /// size.
    /// </summary>
    public void LanguageButtonPressed(float delay) {
        PlayClickSound();
        EnableUIBlocker(true);

        // gettin distance between first Language button and last Settings button
        float lastLanguageBtnDiffDistance = Vector2.Distance(lastLangBtnPos, langBtnPos);
        // dividing it by number of the language buttons, for correct position on one line
        float diffBtnDistancePerLoop = lastLanguageBtnDiffDistance / (languageButtons.Length - 1);

        // Opening: button i starts i steps below langBtnPos and moves one step further down, so
        // with a 60-unit step button 1 goes from y - 60 to y - 120, starting 0.04 s after delay.
        if (!languageButtons[languageButtons.Length - 1].gameObject.activeInHierarchy) {
            // last language button starts at the position of the last settings button
            languageButtons[languageButtons.Length - 1].position = langBtnPos;

            for (int i = 0; i < languageButtons.Length; i++) {
                Vector2 pointTo = new Vector2(langBtnPos.x, langBtnPos.y - (diffBtnDistancePerLoop * (i + 1)));
                Vector2 reset = new Vector2(langBtnPos.x, langBtnPos.y - (diffBtnDistancePerLoop * (i)));

                languageButtons[i].position = reset;
                LeanTween.move(languageButtons[i].gameObject, pointTo, 0.04f).setDelay(0.04f * i + delay);
                CanvasGroupFader(0.04f, (i * 0.04f) + delay, languagesBtnCGs[i], false);
            }

            LeanTween.value(0f, 0f, 0f).setOnComplete(() => {
                EnableUIBlocker(false);
            }).setDelay((languageButtons.Length - 1) * 0.04f + delay);
        } else {
            // Closing: the last button moves first, to lastLangBtnPos.y, and each following one
            // targets one step higher, fading out and deactivating on completion.
            for (int i = 0; i < languageButtons.Length; i++) {
                Vector2 pointTo = new Vector2(langBtnPos.x, lastLangBtnPos.y + diffBtnDistancePerLoop * i);

                LeanTween.move(languageButtons[languageButtons.Length - (i + 1)].gameObject, pointTo, 0.04f).setDelay(0.04f * i + delay);
                CanvasGroupFader(0.04f, (i * 0.04f) + delay, languagesBtnCGs[languagesBtnCGs.Length - (i + 1)], true);
            }

            LeanTween.value(0f, 0f, 0f).setOnComplete(() => {
                EnableUIBlocker(false);
            }).setDelay((languageButtons.Length - 1) * 0.04f + delay);
        }
    }

    /// <summary>
    /// The icon is set from the value before the flip: with vibration on, the off icon is shown and
    /// then the flag becomes false. The new value is saved under isVibrationEnabled.
    /// </summary>
    public void TurnVibrationOnOff() {
        ShowVibrationOffIcon(GameController.isVibrationEnabled);
        GameController.isVibrationEnabled = !GameController.isVibrationEnabled;
        PlayerPrefsX.SetBool("isVibrationEnabled", GameController.isVibrationEnabled);
        PlayClickSound();
    }

    #endregion

    #region Mouse Flow

    #region Back To Main

    public void FromChallengesToMainScreen() {
        PlayClickSound();
        HideChallengesScreen(0f);
        MainMenuInAnimation(1.6f);   // 1.6 seconds delay for animation to end
    }

    #endregion

    #region From Main Screen To Challenges

    /// <summary>
    /// The expanding hexagon starts from the challenges button's position; the click sound comes
    /// from ShowChallengesScreen, since CloseTopButtons runs muted.
    /// </summary>
    public void FromMainScreenToChallenges() {
        CloseTopButtons();
        MainMenuOutAnimation(ms_challengesButton.gameObject.GetComponent<RectTransform>().anchoredPosition);
        ShowChallengesScreen(0.7f);
    }

    #endregion

    #region From Main Screen To Ball

    /// <summary>
    /// Same pattern for the ball screen. Opening it clears the newBall flag, which stops
    /// ShowMainMenu and MainMenuInAnimation from pulsing the balls button.
    /// </summary>
    public void FromMainScreenToBallScreen() {
        CloseTopButtons();
        MainMenuOutAnimation(ms_ballsButton.gameObject.GetComponent<RectTransform>().anchoredPosition);
        ShowBallScreen(0.45f);

        PlayerPrefsX.SetBool("newBall", false);
    }

    #endregion

    #region From Ball Screen To Main Menu

    /// <summary>
    /// HideBallScreen's last row finishes about 0.79 s after the call, so the menu's return is
    /// timed to overlap its end.
    /// </summary>
    public void FromBallScreenToMainScreen() {
        PlayClickSound();

        if (gameController.soundManager.musicSource.clip == gameController.soundManager.gameMusic) {
            // we had a game and ball screen was pressed
            gameController.soundManager.ChangeMusic(SoundManager.MENU_MUSIC);
        }
        
        HideBallScreen(0f);
        MainMenuInAnimation(0.75f);  // 0.75 seconds delay for animation to finish
    }
    #endregion

    #endregion

    #region Flow of buttons on main screen for start of the game

    // Play button
    public void StartGame() {
        // Blocker on before the menu's tweens start. The game is set up at once while the in-game
        // UI fades in after 0.6 s, and ShowIngameUI releases the blocker after 0.1 s.
        PlayClickSound();
        gameController.soundManager.ChangeMusic(SoundManager.GAME_MUSIC);
        EnableUIBlocker(true);
        CloseTopButtons();
        ball.ResetParticles();
        MainMenuToGameAnimation();
        ShowIngameUI(0.6f);   // 0.6f delay for animation to end
        gameController.SetGame();
        touchHandler.SetActive(true);
    }

    #endregion

    #region From Challenges Screen

    /// <summary>
    /// The challenges button on the unlock screen is shown only when both an achievement and a ball
    /// are available; the home button is centred at x 0 without it and moved to x -245 to sit
    /// beside it otherwise. The unlock animation waits 1.5 s so the challenges screen can leave
    /// first.
    /// </summary>
    public void FromChallengesToBallUnlock(int ballToUnlockIndex) {
        PlayClickSound();
        HideChallengesScreen(0f);

        if (!challengesController.IsAchievmentAviable() || !ballShopController.IsBallAviable()) {
            ballUnlockScreen_challengesBtn.SetActive(false);
            Vector3 newPos = ballUnlockScreen_homeBtn.GetComponent<RectTransform>().anchoredPosition;
            newPos.x = 0f;
            ballUnlockScreen_homeBtn.GetComponent<RectTransform>().anchoredPosition = newPos;
        } else {
            ballUnlockScreen_challengesBtn.SetActive(true);
            Vector3 newPos = ballUnlockScreen_homeBtn.GetComponent<RectTransform>().anchoredPosition;
            newPos.x = -245f;
            ballUnlockScreen_homeBtn.GetComponent<RectTransform>().anchoredPosition = newPos;
        }

        ballUnlockScreen_ballImg.sprite = ballUISprites[ballToUnlockIndex];
        BallUnlockingAnimation(1.5f);
    }

    #endregion

    #region From Result Screen
    /// <summary>
    /// Coming from a lost game, the score is shrunk away and the challenges button is always hidden
    /// on the unlock screen, with the home button centred.
    /// </summary>
    public void FromResultScreenToBallUnlock(int ballToUnlockIndex) {
        PlayClickSound();
        HideResultScreen(0f);
        gameController.soundManager.ChangeMusic(SoundManager.MENU_MUSIC);
        LeanTween.scale(inGameScoreGO.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.2f);

        ballUnlockScreen_challengesBtn.SetActive(false);
        Vector3 newPos = ballUnlockScreen_homeBtn.GetComponent<RectTransform>().anchoredPosition;
        newPos.x = 0f;
        ballUnlockScreen_homeBtn.GetComponent<RectTransform>().anchoredPosition = newPos;

        ballUnlockScreen_ballImg.sprite = ballUISprites[ballToUnlockIndex];
        BallUnlockingAnimation(0.7f);
    }

    /// <summary>
    /// MainMenuToGameAnimation left the play hexagon scaled up and faded and the ball image shrunk;
    /// they are put back here because this path skips the main menu, which would otherwise reset
    /// them.
    /// </summary>
    public void FromResultScreenToChallenges() {
        PlayClickSound();

        ms_PlayButtonHaxagon.transform.localScale = Vector3.one;
        ms_PlayButtonHaxagon.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);
        ms_BallImg.transform.localScale = Vector3.one;

        HideResultScreen(0f);
        gameController.AbortFromResultScreen();
        gameController.soundManager.ChangeMusic(SoundManager.MENU_MUSIC);
        LeanTween.scale(inGameScoreGO.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack);

        challengesController.SetScreen();
        ShowChallengesScreen(0.6f);
    }

    #endregion

    #region From Ball Unlock Screen

    public void FromBallUnlockToChallenges() {
        PlayClickSound();
        HideBallUnlockScreen(0f);
        challengesController.SetScreen();
        ShowChallengesScreen(0.5f);
    }

    public void FromBallUnlockToMainScren() {
        PlayClickSound();
        HideBallUnlockScreen(0f);
        ShowMainMenu(0.5f);
    }

    #endregion

    #region Flow of the ingame buttons [restart, pause, resume]

    #region Restart

    /// <summary>
    /// Freezes play: existing tweens are paused and the time scale is set to 0 before ShowPauseMenu
    /// creates its own tweens, so those are not among the paused ones. Does nothing once the result
    /// screen is up.
    /// </summary>
    public void PauseGame() {
        if (resultScreen.activeInHierarchy) { return; }

        PlayClickSound();
        EnableUIBlocker(true);
        LeanTween.pauseAll();

        Time.timeScale = 0f;    // game pause

        ball.backgroundController.ResetShapeSize();
        ShowPauseMenu(0f);
    }

    /// <summary>
    /// Resumes in stages: the pause menu hides from 0.15 s, the settings toggle fades out from 0.2
    /// s, the pause button fades back in at 0.35 s, and at 0.55 s the time scale is restored (0.5
    /// during a buzzer beater, otherwise 1.3) and the paused tweens resume.
    /// </summary>
    public void ContinueGame() {
        CloseTopButtons();

        HidePauseMenu(0.15f);
        LeanTween.value(0f, 1f, 0.2f).setOnStart(() => {
            pauseBtnCG.gameObject.SetActive(true);
        }).setOnUpdate((float a) => {
            pauseBtnCG.alpha = a;
        }).setDelay(0.35f);
        LeanTween.value(1f, 0f, 0.3f).setOnUpdate((float a) => {
            settingBtnCGs[0].alpha = a;
        }).setOnComplete(() => {
            settingsButtons[0].gameObject.SetActive(false);
        }).setDelay(0.2f);

        LeanTween.value(0f, 0f, 0f).setOnComplete(() => {
            if (ball.isBuzzerBeater) {
                Time.timeScale = 0.5f;
            } else {
                Time.timeScale = 1.3f;
            }
            
            LeanTween.resumeAll();
        }).setDelay(0.55f);

        PlayClickSound();
    }

    /// <summary>
    /// cancelAll drops the paused game tweens instead of resuming them, and the time scale is
    /// restored before the menu tweens are created. Game-side effects are then reset and the game
    /// is aborted.
    /// </summary>
    public void BackToMenuFromPause() {
        gameController.soundManager.ChangeMusic(SoundManager.MENU_MUSIC);
        ball.isBuzzerBeater = false;
        EnableUIBlocker(true);
        LeanTween.cancelAll();

        Time.timeScale = 1.3f;     // game resume
        
        CloseTopButtons();
        HidePauseMenu(0f);
        ShowMainMenu(0.6f);
        PlayClickSound();
        LeanTween.scale(inGameScoreGO.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.2f);

        ball.scoreController.HideRingScore();
        ball.ResetParticles();
        ball.basketsController.ResetEffects();
        ball.backgroundController.ResetBgEffects();
        ball.backgroundController.ResetBackgroundColorIdx();

        gameController.AbortGame();
    }
    
    /// <summary>
    /// Like BackToMenuFromPause but stays in play: the pause button fades back in and the blocker
    /// clears at 0.55 s, while the game controller restarts after 0.6 s.
    /// </summary>
    public void RestartGame() {
        ball.isBuzzerBeater = false;
        EnableUIBlocker(true);
        LeanTween.cancelAll();        

        CloseTopButtons();
        HidePauseMenu(0f);
        LeanTween.value(0f, 1f, 0.2f).setOnStart(() => {
            pauseBtnCG.gameObject.SetActive(true);
        }).setOnUpdate((float a) => {
            pauseBtnCG.alpha = a;
        }).setOnComplete(() => {
            EnableUIBlocker(false);
        }).setDelay(0.35f);
        LeanTween.value(1f, 0f, 0.3f).setOnUpdate((float a) => {
            settingBtnCGs[0].alpha = a;
        }).setOnComplete(() => {
            settingsButtons[0].gameObject.SetActive(false);
        }).setDelay(0.2f);

        gameController.RestartGame(0.6f);
        ball.SetBallSprite();

        Time.timeScale = 1.3f;  
        PlayClickSound();

    }
    #endregion

    #region InGame Animations (Result, Pause and Back screens)

    #region Resulst Screen

    /// <summary>
    /// Shows the percentage bar toward the next ball. It starts at the stored total and, when a
    /// ball is still available and the total is under 100, fills toward total plus score / 10 using
    /// integer division. For example a total of 40 and a score of 153 fill from 40% to 55%.
    /// </summary>
    public void ShowResultScreen() {
        resultScreen.SetActive(true);
        EnableUIBlocker(true);
        touchHandler.SetActive(false);

        ball.scoreController.comboText.text = string.Empty;

        int totalPercentageAfterAddedScore = 0;
        int actualTotalPercentage = ChallengesController.totalPercentage;

        // on the first game the total percentage is set from the score
        if (GameController.isFirstTimePlaying) {
            // First game with a score of 10 to 1000: the total becomes 100 - score / 10, so the
            // bar always fills to exactly 100; a score of 250 gives 75% rising to 100%.
            if (ball.scoreController.score >= 10 && ball.scoreController.score <= 1000) {
                ChallengesController.totalPercentage = 100 - (ball.scoreController.score / 10);
                actualTotalPercentage = ChallengesController.totalPercentage;
                totalPercentageAfterAddedScore = actualTotalPercentage + (ball.scoreController.score / 10);
                ball.scoreController.SaveScore();
            } else if (ball.scoreController.score < 10) {
                ChallengesController.SetTotalPercentage(100);
                actualTotalPercentage = 99;
                totalPercentageAfterAddedScore = actualTotalPercentage + 1;
                ball.scoreController.SetBestScore(ball.scoreController.score);
            } else {
                actualTotalPercentage = ChallengesController.totalPercentage;
                totalPercentageAfterAddedScore = actualTotalPercentage + (ball.scoreController.score / 10);
                ball.scoreController.SaveScore();
            }

            GameController.isFirstTimePlaying = false;
            PlayerPrefsX.SetBool("isFirstTimePlaying", GameController.isFirstTimePlaying);
        } else {
            actualTotalPercentage = ChallengesController.totalPercentage;
            totalPercentageAfterAddedScore = actualTotalPercentage + (ball.scoreController.score / 10);
            ball.scoreController.SaveScore();
        }

        // The challenges button pops in only when there is a challenge to claim and a ball left to
        // win.
        if (challengesController.IsChallengeToClaim() && ballShopController.IsBallAviable()) {
            LeanTween.scale(resultScreen_challengesBtn, Vector3.one, 0.35f).setEase(LeanTweenType.easeOutBack).setDelay(0.3f);
        }

        // At 100 or more the text shows TextManager.openText instead of a number, and the fill is
        // capped at 1.
        if (actualTotalPercentage < 100) {
            resultScreen_totalPercentageText.text = actualTotalPercentage + "%";
        } else {
            resultScreen_totalPercentageText.text = TextManager.openText;
        }
        
        float fillImg = (float)actualTotalPercentage / 100f;
        if (fillImg > 1f) {
            fillImg = 1f;
        }
        resultScreen_totalPercImg.fillAmount = fillImg;

        if (actualTotalPercentage < 100) {
            resultScreen_claimBallButton.interactable = false;
        } else {
            resultScreen_claimBallButton.interactable = true;
        }

        gameController.ResultScreenIn();    // animationsOut
        LeanTween.value(1f, 0f, 0.2f).setOnUpdate((float a) => {
            pauseBtnCG.alpha = a;
        }).setOnComplete(() => {
            pauseBtnCG.gameObject.SetActive(false);
        }).setDelay(0f);

        LeanTween.scale(resultScreen_homeButton, Vector3.one, 0.35f).setEase(LeanTweenType.easeOutBack).setDelay(0.3f);
        LeanTween.scale(resultScreen_playButton, Vector3.one, 0.35f).setEase(LeanTweenType.easeOutBack).setDelay(0.3f);

        // When no ball is left, the claim button is hidden and the blocker is released after 0.35
        // s.
        if (ballShopController.IsBallAviable()) {
            LeanTween.scale(resultScreen_claimBallButton.gameObject, Vector3.one, 0.35f).setEase(LeanTweenType.easeOutBack).setDelay(0f);
            if (actualTotalPercentage < 100) {
                float fillTo = (float)totalPercentageAfterAddedScore / 100f;
                if (fillTo > 1f) {
                    fillTo = 1f;
                }
                // The tween length is seven times the fill gained, kept between 0.7 and 1.5 s: 40%
                // to 55% takes 1.05 s, while 40% to 42% is raised to 0.7 s.
                float tweenTime = fillTo - fillImg;
                tweenTime *= 7;
                if (tweenTime > 1.5f) {
                    tweenTime = 1.5f;
                } else if (tweenTime < 0.7f) {
                    tweenTime = 0.7f;
                }

                LeanTween.value(fillImg, fillTo, tweenTime).setOnUpdate((float fill) => {
                    resultScreen_totalPercImg.fillAmount = fill;
                    // The text only changes once the bar passes the starting percentage, so it
                    // never shows a lower value than before.
                    if ((int)(fill * 100) > actualTotalPercentage) {
                        resultScreen_totalPercentageText.text = ((int)(fill * 100)) + "%";
                    }
                }).setOnComplete(() => {
                    resultScreen_totalPercImg.fillAmount = fillTo;
                    if (totalPercentageAfterAddedScore >= 100) {
                        resultScreen_totalPercentageText.text = TextManager.openText;
                        LeanTween.scale(resultScreen_claimBallButton.gameObject, Vector3.one * 1.15f, 0.3f).setLoopPingPong();   // Shake to vibrate, after finishing animation
                    } else {
                        resultScreen_totalPercentageText.text = totalPercentageAfterAddedScore + "%";
                    }

                    // fillTo is exactly 1 whenever it was capped, so this enables the claim button
                    // only when the bar is full.
                    if (fillTo == 1f) {
                        resultScreen_claimBallButton.interactable = true;
                    } else {
                        resultScreen_claimBallButton.interactable = false;
                    }

                    EnableUIBlocker(false);
                }).setDelay(0.45f);
            } else {
                // Already at 100: no fill, just release the blocker and start pulsing the claim
                // button after 0.35 s.
                LeanTween.value(0f, 0f, 0f).setOnComplete(() => {
                    EnableUIBlocker(false);
                    LeanTween.scale(resultScreen_claimBallButton.gameObject, Vector3.one * 1.15f, 0.3f).setLoopPingPong();   // Shake to vibrate, after finishing animation
                }).setDelay(0.35f);
            }
        } else {
            resultScreen_claimBallButton.gameObject.SetActive(false);
            LeanTween.value(0f, 0f, 0f).setOnComplete(() => {
                EnableUIBlocker(false);
            }).setDelay(0.35f);
        }
    }

    /// <summary>
    /// Score and timer reset at once, while the result screen hides; after 0.5 s the background
    /// index is reset, the game is set up, and touch input and the blocker are re-enabled.
    /// </summary>
    public void PlayFromResultScreen() {
        EnableUIBlocker(true);
        ball.ResetParticles();

        HideResultScreen(0f);

        LeanTween.value(0f, 1f, 0.2f).setOnUpdate((float a) => {
            pauseBtnCG.alpha = a;
        }).setOnStart(() => {
            pauseBtnCG.gameObject.SetActive(true);
        }).setDelay(0.3f);
        ball.scoreController.ResetScoreAndUpdateText();
        timerController.ResetTimer();
        LeanTween.value(0f, 0f, 0f).setOnComplete(() => {
            ball.backgroundController.ResetBackgroundColorIdx();
            gameController.SetGame();

            EnableTouchHandler(true);
            EnableUIBlocker(false);
        }).setDelay(0.5f);

        PlayClickSound();
    }

    /// <summary>
    /// The background colour index is reset once the score has shrunk away, about 0.5 s in; the
    /// menu appears from 0.7 s.
    /// </summary>
    public void FromResultScreenToMainScreen() {
        PlayClickSound();
        gameController.soundManager.ChangeMusic(SoundManager.MENU_MUSIC);

        HideResultScreen(0f);
        gameController.AbortFromResultScreen();

        LeanTween.scale(inGameScoreGO, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(() => {
            ball.backgroundController.ResetBackgroundColorIdx();
        }).setDelay(0.2f);
        ShowMainMenu(0.7f);
    }

    #endregion

    #region Common Screen

    #region InstructionWindow
    /// <summary>
    /// Three cases: from the instruction window it swaps to the about window; from the about window
    /// it closes it and brings back the pause buttons or main menu; otherwise it hides those and
    /// opens the about window after 0.45 s.
    /// </summary>
    public void OnAboutButtonClick() {
        PlayClickSound();

        if (commonScreen_instructionWindow.activeInHierarchy) {
            HideInstructionWindow(0f);
            ShowAboutWindow(0.4f);
        } else if (commonScreen_aboutWindow.activeInHierarchy) {
            HideAboutWindow(0f);
            if (pauseScreenGO.activeInHierarchy) {
                ShowPauseScreenButtons(0.3f);
            } else {
                ShowMainMenu(0.4f);
            }
        } else {
            if (pauseScreenGO.activeInHierarchy) {
                HidePauseScreenButtons(0f);
            } else {
                HideMainMenu(0f);
            }
            ShowAboutWindow(0.45f);
        }
    }

    /// <summary>
    /// Mirror of OnAboutButtonClick with the roles of the two windows swapped.
    /// </summary>
    public void OnInstructionButtonClick() {
        PlayClickSound();

        if (commonScreen_aboutWindow.activeInHierarchy) {
            HideAboutWindow(0f);
            ShowInstructionWindow(0.4f);
        } else if (commonScreen_instructionWindow.activeInHierarchy) {
            HideInstructionWindow(0f);
            if (pauseScreenGO.activeInHierarchy) {
                ShowPauseScreenButtons(0.3f);
            } else {
                ShowMainMenu(0.4f);
            }
        } else {
            if (pauseScreenGO.activeInHierarchy) {
                HidePauseScreenButtons(0f);
            } else {
                HideMainMenu(0f);
            }
            ShowInstructionWindow(0.45f);
        }
    }

    #endregion

    /// <summary>
    /// Timeline from delay: the logo fades in over 0.5 s, grows to 1.35 over the next 2 s, fades
    /// out from delay + 2.5, and then the splash is removed. First-time players go straight into a
    /// game with the tutorial hand; others get the main menu. logoColor is shared by both fade
    /// closures, so the fade-out starts from the colour the fade-in left.
    /// </summary>
    private void ShowSplashAnimation(float delay) {
        Color logoColor = splashLogo.color;
        LeanTween.value(0f, 1f, 0.5f).setOnUpdate((float a) => {
            logoColor.a = a;
            splashLogo.color = logoColor;
        }).setDelay(delay);

        LeanTween.scale(splashLogo.gameObject, Vector3.one * 1.35f, 2f).setDelay(delay + 0.5f);
        LeanTween.value(1f, 0f, 0.4f).setOnUpdate((float a) => {
            logoColor.a = a;
            splashLogo.color = logoColor;
        }).setOnComplete(() => {
            if (GameController.isFirstTimePlaying) {
                splashScreen.gameObject.SetActive(false);
                gameController.soundManager.ChangeMusic(SoundManager.GAME_MUSIC);
                ShowIngameUI(0.6f);
                TutorialHandOn(0.6f);
                gameController.SetGame();
            } else {
                splashScreen.gameObject.SetActive(false);
                gameController.soundManager.ChangeMusic(SoundManager.MENU_MUSIC);
                ShowMainMenu(0.2f);
            }
        }).setDelay(delay + 2.5f);
    }


    /// <summary>
    /// Stops the hand's pending click calls and loops by cancelling every tween on the hand and
    /// circle objects, then fades both out over 0.3 s and deactivates the hand, circle and tap
    /// text. The circle fades from its current alpha, the hand from 1.
    /// </summary>
    public void TutorialHandOff(float delay) {
        if (LeanTween.isTweening(tutorialHandCG.gameObject)) {
            LeanTween.cancel(tutorialHandCG.gameObject);
            LeanTween.cancel(tutorialCircle.gameObject);
        }
        
        isTutTweening = true;
        Color handColor = tutorialHandCG.color;
        Color circleColor = tutorialCircle.color;
        LeanTween.cancel(tutorialCircle.gameObject);
        LeanTween.cancel(tutorialHandCG.gameObject);
        LeanTween.value(tutorialCircle.gameObject, circleColor.a, 0f, 0.3f).setOnUpdate((float alpha) => {
            circleColor.a = alpha;
            tutorialCircle.color = circleColor;
        });
        LeanTween.value(tutorialHandCG.gameObject, 1f, 0f, 0.3f).setOnUpdate((float alpha) => {
            handColor.a = alpha;
            tapText.color = handColor;
            tutorialHandCG.color = handColor;
        }).setOnComplete(() => {
            tutorialHandCG.gameObject.SetActive(false);
            tutorialCircle.gameObject.SetActive(false);
            tapText.gameObject.SetActive(false);
            isTutTweening = false;
        }).setDelay(delay);
    }

    /// <summary>
    /// Skipped during a buzzer beater. After a 0.3 s fade-in the hand clicks three times, at 0, 1.6
    /// and 2.55 s, and a repeating 4.85 s call replays that triple. Every call is attached to the
    /// hand object so TutorialHandOff can cancel them in one go.
    /// </summary>
    private void TutorialHandOn(float delay) {
        if (ball.isBuzzerBeater) { return; }

        Color handColor = tutorialHandCG.color;
        tutorialHandCG.transform.localScale = Vector3.one;

        // Hand initiation
        tutorialHandCG.gameObject.SetActive(true);
        tutorialCircle.gameObject.SetActive(true);
        tapText.gameObject.SetActive(true);
        LeanTween.value(tutorialHandCG.gameObject, 0f, 1f, 0.3f).setOnUpdate((float alpha) => {
            handColor.a = alpha;
            tutorialHandCG.color = handColor;
            tapText.color = handColor;
        }).setOnComplete(() => {
            AnimateHandClick();
            LeanTween.delayedCall(tutorialHandCG.gameObject, 1.6f, () => {
                AnimateHandClick();
                LeanTween.delayedCall(tutorialHandCG.gameObject, 0.95f, () => {
                    AnimateHandClick();
                });
            });
            LeanTween.delayedCall(tutorialHandCG.gameObject, 4.85f, () => {
                AnimateHandClick();
                LeanTween.delayedCall(tutorialHandCG.gameObject, 1.6f, () => {
                    AnimateHandClick();
                    LeanTween.delayedCall(tutorialHandCG.gameObject, 0.95f, () => {
                        AnimateHandClick();
                    });
                });
            }).setRepeat(-1);
        }).setDelay(delay);
    }

    /// <summary>
    /// One tap: the hand dips to 0.9 scale and back, and 0.3 s in, the circle restarts from scale
    /// 0, grows to 1.8 and fades from 1 to 0.
    /// </summary>
    private void AnimateHandClick() {
        tutorialCircle.transform.localScale = Vector3.zero;
        Color circleColor = tutorialCircle.color;

        // Hand click
        LeanTween.scale(tutorialHandCG.gameObject, Vector3.one * 0.9f, 0.4f).setLoopPingPong(1);

        // Circle grows and fades out
        LeanTween.scale(tutorialCircle.gameObject, Vector3.one * 1.8f, 0.4f).setDelay(0.3f);
        LeanTween.value(tutorialCircle.gameObject, 1f, 0f, 0.4f).setOnUpdate((float alpha) => {
            circleColor.a = alpha;
            tutorialCircle.color = circleColor;
        }).setDelay(0.3f);
    }

    /// <summary>
    /// Hides the hand and brings it back after 2 s unless a buzzer beater is on; ignored while a
    /// hide fade is still running.
    /// </summary>
    public void TutorialHandTimer() {
        if (isTutTweening) { return; }
        TutorialHandOff(0f);
        LeanTween.delayedCall(tutorialHandCG.gameObject, 2f, () => {
            if (!ball.isBuzzerBeater) {
                TutorialHandOn(0f);
            }
        });
    }

    #endregion

    #region Flow of the buttons in pause screen [Home, resume, restart]
    /// <summary>
    /// Icons shrink first and their buttons 0.2 s later. The blocker is raised here and cleared by
    /// the about or instruction window opened after it.
    /// </summary>
    private void HidePauseScreenButtons(float delay) {
        EnableUIBlocker(true);
        LeanTween.scale(pauseScreen_playButton, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0.2f + delay);
        LeanTween.scale(pauseScreen_playButtonIcon, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0f + delay);
        LeanTween.scale(pauseScreen_homeButton, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0.2f + delay);
        LeanTween.scale(pauseScreen_homeButtonIcon, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0f + delay);
        LeanTween.scale(pauseScreen_restartButton, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0.2f + delay);
        LeanTween.scale(pauseScreen_restartButtonIcon, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0f + delay);
    }

    /// <summary>
    /// Reverse of HidePauseScreenButtons; the restart button's completion releases the blocker 0.5
    /// s after delay.
    /// </summary>
    private void ShowPauseScreenButtons(float delay) {
        LeanTween.scale(pauseScreen_playButton, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.2f + delay);
        LeanTween.scale(pauseScreen_playButtonIcon, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0f + delay);
        LeanTween.scale(pauseScreen_homeButton, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.2f + delay);
        LeanTween.scale(pauseScreen_homeButtonIcon, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0f + delay);
        LeanTween.scale(pauseScreen_restartButton, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
            EnableUIBlocker(false);
        }).setDelay(0.2f + delay);
        LeanTween.scale(pauseScreen_restartButtonIcon, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0f + delay);
    }

    #endregion

    #region Back To Menu Screen Anmations In / Out

    /// <summary>
    /// The window is activated in the tween's start callback, so it appears only when the pop-in
    /// begins; the blocker clears when the pop-in finishes.
    /// </summary>
    private void ShowInstructionWindow(float delay) {
        EnableUIBlocker(true);
        LeanTween.scale(commonScreen_instructionWindow, Vector3.one, 0.35f).setEase(LeanTweenType.easeOutBack).setOnStart(() => {
            commonScreen_instructionWindow.SetActive(true);
            EnableUIBlocker(true);
        }).setOnComplete(() => {
            EnableUIBlocker(false);
        }).setDelay(delay);
    }

    /// <summary>
    /// The window is deactivated only after the 0.35 s shrink; the blocker is left on for the next
    /// screen to clear.
    /// </summary>
    private void HideInstructionWindow(float delay) {
        EnableUIBlocker(true);
        LeanTween.scale(commonScreen_instructionWindow, Vector3.zero, 0.35f).setEase(LeanTweenType.easeInBack).setOnStart(() => {
            EnableUIBlocker(true);
        }).setOnComplete(() => {
            commonScreen_instructionWindow.SetActive(false);
        }).setDelay(delay);
    }

    private void ShowAboutWindow(float delay) {
        EnableUIBlocker(true);
        LeanTween.scale(commonScreen_aboutWindow, Vector3.one, 0.35f).setEase(LeanTweenType.easeOutBack).setOnStart(() => {
            commonScreen_aboutWindow.SetActive(true);
        }).setOnComplete(() => {
            EnableUIBlocker(false);
        }).setDelay(delay);
    }

    private void HideAboutWindow(float delay) {
        EnableUIBlocker(true);
        LeanTween.scale(commonScreen_aboutWindow, Vector3.zero, 0.35f).setEase(LeanTweenType.easeInBack).setOnComplete(() => {
            commonScreen_aboutWindow.SetActive(false);
        }).setDelay(delay);
    }

    /// <summary>
    /// The buttons shrink after 0.25 s and the screen is deactivated when the home button finishes,
    /// about 0.6 s in.
    /// </summary>
    private void HideResultScreen(float delay) {
        EnableUIBlocker(true);
        LeanTween.scale(resultScreen_homeButton, Vector3.zero, 0.35f).setEase(LeanTweenType.easeInBack).setOnComplete(() => {
            resultScreen.SetActive(false);
            ball.backgroundController.ResetBackgroundColorIdx();
        }).setDelay(0.25f);
        LeanTween.scale(resultScreen_playButton, Vector3.zero, 0.35f).setEase(LeanTweenType.easeInBack).setDelay(0.25f);
        LeanTween.scale(resultScreen_challengesBtn, Vector3.zero, 0.35f).setEase(LeanTweenType.easeInBack).setDelay(0.25f);
        LeanTween.cancel(resultScreen_claimBallButton.gameObject);  // Stops the claim button ping pong started on the result screen
        LeanTween.scale(resultScreen_claimBallButton.gameObject, Vector3.zero, 0.35f).setEase(LeanTweenType.easeInBack).setDelay(0f);
    }

    /// <summary>
    /// The pause buttons shrink as in HidePauseScreenButtons, the tint fades from 0.85 to 0 from
    /// 0.3 s before the pause screen is deactivated, and the timer image fades back up to 0.65
    /// alpha from 0.35 s.
    /// </summary>
    private void HidePauseMenu(float delay) {

        // pause menu buttons
        LeanTween.scale(pauseScreen_playButton, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0.2f + delay);
        LeanTween.scale(pauseScreen_playButtonIcon, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0f + delay);
        LeanTween.scale(pauseScreen_homeButton, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0.2f + delay);
        LeanTween.scale(pauseScreen_homeButtonIcon, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0f + delay);
        LeanTween.scale(pauseScreen_restartButton, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0.2f + delay);
        LeanTween.scale(pauseScreen_restartButtonIcon, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0f + delay);

        Color tintColor = pauseScreen_tintImg.color;
        LeanTween.value(0.85f, 0f, 0.3f).setOnUpdate(
            (float a) => {
                tintColor.a = a;
                pauseScreen_tintImg.color = tintColor;
            }
        ).setOnComplete(() => {
            pauseScreenGO.SetActive(false);
        }).setDelay(0.3f + delay);

        Color timerImgColor = timerImage.color;
        LeanTween.value(0f, 0.65f, 0.2f).setOnUpdate(
           (float a) => {
               timerImgColor.a = a;
               timerImage.color = timerImgColor;
           }
        ).setOnComplete(() => {
            
        }).setDelay(0.35f + delay);
    }

    /// <summary>
    /// Shows the pause screen at once, then fades out the pause button, hides the timer image,
    /// darkens the tint to 0.85 and pops in buttons and icons in steps up to 0.75 s, when the
    /// blocker clears. Score tweens are cancelled first so the score's scale tween to 1 is not
    /// overridden.
    /// </summary>
    private void ShowPauseMenu(float delay) {
        pauseScreenGO.SetActive(true);
        LeanTween.cancel(inGameScoreGO);

        LeanTween.scale(inGameScoreGO, Vector3.one, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0.25f + delay);

        LeanTween.value(1f, 0f, 0.2f).setOnUpdate(
            (float a) => {
                pauseBtnCG.alpha = a;
            }
        ).setOnComplete(() => {
            pauseBtnCG.gameObject.SetActive(false);
        }).setDelay(delay);

        Color timerImgColor = timerImage.color;
        LeanTween.value(timerImgColor.a, 0f, 0.15f).setOnUpdate(
           (float a) => {
               timerImgColor.a = a;
               timerImage.color = timerImgColor;
           }
        ).setDelay(delay);

        Color tintColor = pauseScreen_tintImg.color;
        LeanTween.value(0f, 0.85f, 0.3f).setOnUpdate(
            (float a) => {
                tintColor.a = a;
                pauseScreen_tintImg.color = tintColor;
            }
        ).setDelay(delay);

        // pause menu buttons
        LeanTween.scale(pauseScreen_playButton, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.25f + delay);
        LeanTween.scale(pauseScreen_playButtonIcon, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.45f + delay);
        LeanTween.scale(pauseScreen_homeButton, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.55f + delay);
        LeanTween.scale(pauseScreen_homeButtonIcon, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.75f + delay);
        LeanTween.scale(pauseScreen_restartButton, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.55f + delay);
        LeanTween.scale(pauseScreen_restartButtonIcon, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
            EnableUIBlocker(false);
        }).setDelay(0.75f + delay);

        settingsButtons[0].gameObject.SetActive(true);
        LeanTween.value(0f, 1f, 0.3f).setOnUpdate(
            (float a) => {
                settingBtnCGs[0].alpha = a;
            }
        ).setDelay(0.55f + delay);
    }

    #endregion

    #region Animation from MainMenu to game (part which is common for those two)
    /// <summary>
    /// Fades the menu out over 0.35 s, then stops the pulsing hexagons and returns them to scale 1
    /// and alpha 0.25 before deactivating the menu; the blocker stays on.
    /// </summary>
    public void HideMainMenu(float delay) {
        EnableUIBlocker(true);
        LeanTween.value(1f, 0f, 0.35f).setOnUpdate((float a) => {
            ms_CanvasGroup.alpha = a;
        }).setOnComplete(() => {
            LeanTween.cancel(ms_pulsingHexagon1);
            LeanTween.cancel(ms_pulsingHexagon2);
            ms_pulsingHexagon1.SetActive(false);
            ms_pulsingHexagon2.SetActive(false);
            ms_pulsingHexagon1.GetComponent<RectTransform>().localScale = Vector3.one;
            ms_pulsingHexagon2.GetComponent<RectTransform>().localScale = Vector3.one;
            ms_pulsingHexagon1.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);
            ms_pulsingHexagon2.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);
            mainMenu.SetActive(false);
        }).setDelay(delay);
    }

    /// <summary>
    /// Resets the menu elements to scale 0 (the best score to y -400) and pops them back in from
    /// delay, so it can follow any screen. The blocker clears when the ball image finishes, 0.5 s
    /// after delay, and the pulsing hexagons start then. The challenges button pulses if a
    /// challenge can be claimed, the balls button if the newBall flag is set.
    /// </summary>
    public void ShowMainMenu(float delay) {
        ms_CanvasGroup.alpha = 1f;
        LeanTween.cancel(ms_challengesButton.gameObject);
        LeanTween.cancel(ms_ballsButton.gameObject);
        ms_PlayButtonHaxagon.transform.localScale = Vector3.zero;
        ms_PlayButtonHaxagon.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);

        ms_challengesButton.transform.localScale = Vector3.zero;
        ms_ballsButton.transform.localScale = Vector3.zero;
        ms_BallImg.transform.localScale = Vector3.zero;

        ms_gameLogo.transform.localScale = Vector3.zero;

        ms_bestScore.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -400f);
        hexagonForAnimation.transform.localScale = Vector3.zero;
        hexagonForAnimation.GetComponent<Image>().color = new Color(1f,1f,1f,0.55f);

        mainMenu.SetActive(true);

        // Restores the settings toggle if a transition had deactivated it.
        if (!settingsButtons[0].gameObject.activeInHierarchy) {
            settingsButtons[0].localScale = Vector3.zero;
            settingBtnCGs[0].alpha = 1f;
            settingsButtons[0].gameObject.SetActive(true);
            LeanTween.scale(settingsButtons[0].gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(delay);
        }

        LeanTween.scale(ms_PlayButtonHaxagon, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(delay);

        LeanTween.scale(ms_challengesButton.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
            if (challengesController.IsChallengeToClaim() && ballShopController.IsBallAviable()) {
                ms_challengesButton.gameObject.transform.localScale = Vector3.one;
                LeanTween.scale(ms_challengesButton.gameObject, Vector3.one * 1.1f, 0.3f).setLoopPingPong();
            }
        }).setDelay(delay);

        LeanTween.scale(ms_gameLogo.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(delay);
        // The challenges button is disabled and dimmed to 0.25 alpha when no achievement or no
        // ball is available.
        if (!challengesController.IsAchievmentAviable() || !ballShopController.IsBallAviable()) {
            ms_challengesButton.interactable = false;
            ms_challengesButtonIcon.color = new Color(1f, 1f, 1f, 0.25f);
        }
        LeanTween.scale(ms_ballsButton.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
            if (PlayerPrefsX.GetBool("newBall")) {
                ms_ballsButton.gameObject.transform.localScale = Vector3.one;
                LeanTween.scale(ms_ballsButton.gameObject, Vector3.one * 1.1f, 0.3f).setLoopPingPong();
            }
        }).setDelay(delay);
        LeanTween.scale(ms_BallImg.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
            ms_pulsingHexagon1.SetActive(true);
            ms_pulsingHexagon2.SetActive(true);

            PulseEffect(ms_pulsingHexagon1, 0f, Vector3.one * 1.4f, 1.3f,  1000);
            PulseEffect(ms_pulsingHexagon2, 0.65f, Vector3.one * 1.4f, 1.3f, 1000);

            EnableUIBlocker(false);
        }).setDelay(0.2f + delay);

        // LeanTween.move on a RectTransform moves its anchored position, so the best score rises
        // from y -400 to 250.
        LeanTween.move(ms_bestScore, new Vector3(0f, 250f, 0), 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(delay);
    }

    /// <summary>
    /// Shrinks the ball image, then the buttons 0.2 s later, deactivating the screen at the end;
    /// the blocker stays on.
    /// </summary>
    private void HideBallUnlockScreen(float delay) {
        EnableUIBlocker(true);
        LeanTween.scale(ballUnlockScreen_ballImg.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(delay);
        LeanTween.scale(ballUnlockScreen_homeBtn, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0.2f + delay);
        LeanTween.scale(ballUnlockScreen_challengesBtn, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(() => {
            ballUnlockingScreen.SetActive(false);
        }).setDelay(0.2f + delay);
    }

    #region BallUnlockAnimation

    /// <summary>
    /// Timeline from delay: two waves of three ring pulses (0 to 1 s and 1.75 to 2.55 s); the main
    /// circle grows over 2 s and shakes from 2 s for 1.7 s; from 3.5 to 3.75 s it is shrunk, scaled
    /// to 4.5, faded, and reset to scale 0 and white. The ball pops in at 3.8 s and the buttons at
    /// 4 s, with the blocker cleared at 4.3 s.
    /// </summary>
    private void BallUnlockingAnimation(float delay) {

        ballUnlockingScreen.SetActive(true);

        PulseEffect(ballUnlockScreen_circle1, delay, Vector3.one * 1.6f, 1.6f, 1);
        PulseEffect(ballUnlockScreen_circle2, 0.5f + delay, Vector3.one * 1.6f, 1.5f, 1);
        PulseEffect(ballUnlockScreen_circle3, 1f + delay, Vector3.one * 1.6f, 1.5f, 1);

        PulseEffect(ballUnlockScreen_circle1, 1.75f + delay, Vector3.one * 1.6f, 1.2f, 1);
        PulseEffect(ballUnlockScreen_circle2, 2.15f + delay, Vector3.one * 1.6f, 1.2f, 1);
        PulseEffect(ballUnlockScreen_circle3, 2.55f + delay, Vector3.one * 1.6f, 1.2f, 1);

        LeanTween.scale(ballUnlockScreen_mainCircle, Vector3.one, 2f).setDelay(delay);
        // The shake uses iTween after a coroutine wait instead of a LeanTween delay.
        StartCoroutine(DelayBallUnlockShake(delay));

        LeanTween.scale(ballUnlockScreen_mainCircle, Vector3.zero, 0.2f).setDelay(3.5f + delay);
        LeanTween.scale(ballUnlockScreen_ballImg.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(3.8f + delay);

        Image img = ballUnlockScreen_mainCircle.GetComponent<Image>();
        Color color = img.color;
        float alpha = color.a;
        LeanTween.scale(ballUnlockScreen_mainCircle, Vector3.one * 4.5f, 0.3f).setOnComplete(() => {
            ballUnlockScreen_mainCircle.transform.localScale = Vector3.zero;
            img.color = Color.white;
        }).setDelay(3.65f + delay);
        LeanTween.value(alpha, 0f, 0.2f).setOnUpdate((float a) => {
            color.a = a;
            img.color = color;
        }).setDelay(3.75f + delay);

        LeanTween.scale(ballUnlockScreen_homeBtn, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
            EnableUIBlocker(false);
        }).setDelay(4f + delay);

        // The challenges button is animated only if the caller left it active.
        if (ballUnlockScreen_challengesBtn.activeInHierarchy) {
            LeanTween.scale(ballUnlockScreen_challengesBtn, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(4f + delay);
        }
    }

    IEnumerator DelayBallUnlockShake(float delay) {
        yield return new WaitForSeconds(2f + delay);
        iTween.ShakePosition(ballUnlockScreen_mainCircle, new Vector3(50f, 50f, 50f), 1.7f);
    }

    #endregion

    #region Show Ingame Canvas ( In delay ) //IN

    /// <summary>
    /// The pause button fades in only for returning players; on the first game it stays hidden. The
    /// blocker clears after 0.1 s whatever the delay.
    /// </summary>
    private void ShowIngameUI(float delay) {
        inGameScreen.SetActive(true);

        if (!GameController.isFirstTimePlaying) {
            LeanTween.value(0f, 1f, 0.25f).setOnUpdate((float a) => {
                pauseBtnCG.alpha = a;
            }).setOnStart(() => {
                pauseBtnCG.gameObject.SetActive(true);
            }).setDelay(delay);
        }

        LeanTween.value(0f, 0f, 0f).setOnComplete(() => {
            EnableUIBlocker(false);
        }).setDelay(0.1f);
        LeanTween.scale(inGameScoreGO, Vector3.one, 0.25f).setEase(LeanTweenType.easeOutBack).setDelay(delay);
    }
    #endregion

    #region Main Menu To Game

    /// <summary>
    /// The play hexagon grows to 4x while fading from 0.25, and the ball image shrinks to 0.37,
    /// with the menu deactivated at 0.3 s. The menu and settings toggle fade out and the pulsing
    /// hexagons are reset, also by 0.3 s.
    /// </summary>
    private void MainMenuToGameAnimation() {
        Image hexagonImg = ms_PlayButtonHaxagon.GetComponent<Image>();
        Color color = hexagonImg.color;

        LeanTween.scale(ms_PlayButtonHaxagon.gameObject, Vector3.one * 4f, 0.3f);
        LeanTween.value(0.25f, 0f, 0.15f).setOnUpdate((float a) => {
            color.a = a;
            hexagonImg.color = color;
        }).setDelay(0.15f);

        LeanTween.scale(ms_BallImg.gameObject, Vector3.one * 0.37f, 0.3f).setOnComplete(() => {
            mainMenu.SetActive(false);
        });

        LeanTween.value(1f, 0f, 0.15f).setOnUpdate((float a) => {
            ms_CanvasGroup.alpha = a;
            settingBtnCGs[0].alpha = a;
        }).setOnComplete(() => {
            settingsButtons[0].gameObject.SetActive(false);

            LeanTween.cancel(ms_pulsingHexagon1);
            LeanTween.cancel(ms_pulsingHexagon2);
            ms_pulsingHexagon1.SetActive(false);
            ms_pulsingHexagon2.SetActive(false);
            ms_pulsingHexagon1.GetComponent<RectTransform>().localScale = Vector3.one;
            ms_pulsingHexagon2.GetComponent<RectTransform>().localScale = Vector3.one;
            ms_pulsingHexagon1.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);
            ms_pulsingHexagon2.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);


        }).setDelay(0.15f);
    }

    #endregion

    #region MainMenu Pulse Effect
    /// <summary>
    /// Runs repeat cycles of scaling to scaleTo while fading from the current alpha to 0; after the
    /// last cycle the object is set to scale 0 and its alpha restored. The alpha tween is attached
    /// to the object, so LeanTween.cancel on it stops both tweens. Objects without an Image are
    /// ignored.
    /// </summary>
    private void PulseEffect(GameObject gameObjectToPulse, float delay, Vector3 scaleTo, float time, int repeat) {
        if (!gameObjectToPulse.GetComponent<Image>()) { return; }

        Image image = gameObjectToPulse.GetComponent<Image>();
        Color color = image.color;

        float startAlpha = color.a;
        LeanTween.scale(gameObjectToPulse, scaleTo, time).setRepeat(repeat).setOnComplete(() => {
            gameObjectToPulse.transform.localScale = Vector3.zero;
            color.a = startAlpha;
            image.color = color;
        }).setDelay(delay);
        LeanTween.value(gameObjectToPulse, startAlpha, 0f, time).setOnUpdate((float a) => {
            color.a = a;
            image.color = color;
        }).setRepeat(repeat).setDelay(delay);
    }
    #endregion

    #region Main Menu Animation Out
    /// <summary>
    /// Grows the hexagon from the pressed button's position to 35x over 0.6 s while the menu and
    /// settings toggle fade out. The menu is deactivated from 0.25 s as the hexagon fades, and the
    /// pulse hexagons are reset at 0.5 s.
    /// </summary>
    private void MainMenuOutAnimation(Vector2 hexagonPosition) {
        EnableUIBlocker(true);
        hexagonForAnimation.anchoredPosition = hexagonPosition;
        Image hexagonImg = hexagonForAnimation.GetComponent<Image>();
        Color color = hexagonImg.color;

        LeanTween.scale(hexagonForAnimation, Vector3.one * 35f, 0.6f);
        LeanTween.value(1f, 0f, 0.2f).setOnUpdate((float a) => {
            settingBtnCGs[0].alpha = a;
            ms_CanvasGroup.alpha = a;
        }).setOnComplete(() => {
            settingsButtons[0].gameObject.SetActive(false);
        }).setDelay(0.15f);
        LeanTween.value(0.55f, 0f, 0.25f).setOnUpdate((float a) => {
            color.a = a;
            hexagonImg.color = color;
            mainMenu.SetActive(false);
        }).setOnComplete(() => {
            LeanTween.cancel(ms_pulsingHexagon1);
            LeanTween.cancel(ms_pulsingHexagon2);
            ms_pulsingHexagon1.SetActive(false);
            ms_pulsingHexagon2.SetActive(false);
            ms_pulsingHexagon1.GetComponent<RectTransform>().localScale = Vector3.one;
            ms_pulsingHexagon2.GetComponent<RectTransform>().localScale = Vector3.one;
            ms_pulsingHexagon1.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);
            ms_pulsingHexagon2.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);
        }).setDelay(0.25f);
    }
    #endregion

    #region Main Menu Animation In
    /// <summary>
    /// Inverse of MainMenuOutAnimation: the hexagon shrinks back from delay while the menu fades
    /// in. When the hexagon's fade-in ends, 0.7 s after delay, the pulses restart, the blocker
    /// clears, and the challenges or balls button pulses if needed; their old pulse tweens are
    /// cancelled up front.
    /// </summary>
    private void MainMenuInAnimation(float delay) {
        LeanTween.cancel(ms_challengesButton.gameObject);
        LeanTween.cancel(ms_ballsButton.gameObject);

        mainMenu.SetActive(true);

        if (!challengesController.IsAchievmentAviable() || !ballShopController.IsBallAviable()) {
            ms_challengesButton.interactable = false;
            ms_challengesButtonIcon.color = new Color(1f, 1f, 1f, 0.25f);
        }

        Image hexagonImg = hexagonForAnimation.GetComponent<Image>();
        Color color = hexagonImg.color;

        LeanTween.scale(hexagonForAnimation, Vector3.zero, 0.6f).setDelay(delay);
        settingsButtons[0].gameObject.SetActive(true);
        LeanTween.value(0f, 1f, 0.55f).setOnUpdate((float a) => {
            settingBtnCGs[0].alpha = a;
            ms_CanvasGroup.alpha = a;
        }).setDelay(0.15f + delay);
        LeanTween.value(0f, 0.55f, 0.45f).setOnUpdate((float a) => {
            color.a = a;
            hexagonImg.color = color;
        }).setOnComplete(() => {
            ms_pulsingHexagon1.SetActive(true);
            ms_pulsingHexagon2.SetActive(true);

            PulseEffect(ms_pulsingHexagon1, 0f, Vector3.one * 1.4f, 1.3f, 1000);
            PulseEffect(ms_pulsingHexagon2, 0.65f, Vector3.one * 1.4f, 1.3f, 1000);

            EnableUIBlocker(false);

            if (challengesController.IsChallengeToClaim() && ballShopController.IsBallAviable()) {
                ms_challengesButton.gameObject.transform.localScale = Vector3.one;
                LeanTween.scale(ms_challengesButton.gameObject, Vector3.one * 1.1f, 0.3f).setLoopPingPong();
            }
            if (PlayerPrefsX.GetBool("newBall")) {
                ms_ballsButton.gameObject.transform.localScale = Vector3.one;
                LeanTween.scale(ms_ballsButton.gameObject, Vector3.one * 1.1f, 0.3f).setLoopPingPong();
            }

        }).setDelay(0.25f + delay);
    }
    #endregion

    #endregion

    #region Ball Screen Anmations In / Out
    // This function shows all rows
    private void ShowBallScreen(float delay) {
        // Refreshes the items, shows the screen and slides the seven cached rows back: row i
        // starts at 0.1 i s and takes 0.25 - 0.03 i s, so row 6 runs from 0.6 to 0.67 s after
        // delay, when the layout group is turned back on and the blocker cleared.
        PlayClickSound();
        SetBallUIItems();
        ballScreen.gameObject.SetActive(true);

        LeanTween.move(bs_header.GetComponent<RectTransform>(), new Vector3(0f, -30f, 0f), 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(delay + 0.2f);

        for (int i = 0; i < rows.Length; i++) {
            if (i == rows.Length - 1) {
                LeanTween.move(rows[i].GetComponent<RectTransform>(), rowPositions[i], (i * -0.03f) + 0.25f).setDelay(i * 0.1f + delay).setEase(LeanTweenType.easeOutCirc).setOnComplete(() => {
                    ballScreenVLG.enabled = true;   // updating scroll contents height
                    EnableUIBlocker(false);
                });
                bs_BackButtonCG.gameObject.SetActive(true);
                LeanTween.value(0f, 1f, 0.9f).setOnUpdate((float a) => {
                    bs_BackButtonCG.alpha = a;
                }).setDelay(0.4f + delay);
            } else {
                LeanTween.move(rows[i].GetComponent<RectTransform>(), rowPositions[i], (i * -0.03f) + 0.25f).setDelay(i * 0.1f + delay).setEase(LeanTweenType.easeOutCirc);
            }
        }
    }

    // This function hides all rows
    private void HideBallScreen(float delay) {
        // Rows leave in reverse order: the j-th to go waits 0.07 j s and takes 0.25 + 0.02 j s, so
        // row 0 leaves last and finishes at about 0.79 s, when the screen is deactivated. The
        // layout group is off so the rows can be moved freely.
        EnableUIBlocker(true);

        int j = 0;
        ballScreenVLG.enabled = false;
        LeanTween.move(bs_header.GetComponent<RectTransform>(), new Vector3(0f, 450f, 0f), 0.3f).setEase(LeanTweenType.easeInBack).setDelay(delay + 0.1f);

        for (int i = rows.Length - 1; i >= 0; i--) {        // last row leaves first
            if (i == 0) {
                LeanTween.move(rows[i].GetComponent<RectTransform>(), rowsOutPosition, (j * 0.02f) + 0.25f).setDelay(j * 0.07f + delay).setEase(LeanTweenType.easeInExpo).setOnComplete(() => {
                    ballScreen.gameObject.SetActive(false);
                });
                LeanTween.value(1f, 0f, 0.6f).setOnUpdate((float a) => {
                    bs_BackButtonCG.alpha = a;
                }).setOnComplete(() => {
                    bs_BackButtonCG.gameObject.SetActive(false);
                }).setDelay(j * 0.07f + delay);
            } else {
                LeanTween.move(rows[i].GetComponent<RectTransform>(), rowsOutPosition, (j * 0.02f) + 0.25f).setDelay(j * 0.07f + delay).setEase(LeanTweenType.easeInExpo);
            }

            j++;
        }
    }
    #endregion

    #region CanvasGroup Fader - Used everywhere, interpolates alpha of CanvasGroup and sets object to inActive afterwards

    /// <summary>
    /// Fading out tweens alpha from 1 to 0 and deactivates at the end. Fading in activates the
    /// object at once and tweens from 0 to 1 after delay, so until then the group keeps whatever
    /// alpha it had.
    /// </summary>
    private void CanvasGroupFader(float time, float delay, CanvasGroup cg, bool fadeOut) {
        if (fadeOut) {
            LeanTween.value(1f, 0f, time).setOnComplete(() => {
                cg.gameObject.SetActive(false);
            }).setOnUpdate((float a) => {
                cg.alpha = a;
            }).setDelay(delay);
        } else {
            cg.gameObject.SetActive(true);
            LeanTween.value(0f, 1f, time).setOnUpdate((float a) => {
                cg.alpha = a;
            }).setDelay(delay);
        }
    }

    #endregion

    #region CanvasScreens In / Out - Challenges Screen
    /// <summary>
    /// Bonus and percentage shrink from 0.1 s, the outlines vanish at 0.7 and 0.9 s, and from 1 s
    /// the header, back button, bottom buttons and text slide or fade out. The screen is
    /// deactivated when the target score collapses, 1.45 s after delay.
    /// </summary>
    private void HideChallengesScreen(float delay) {
        EnableUIBlocker(true);
        StartCoroutine(ChallengesScreenHexagonOutlineOutAnimation(delay));
        LeanTween.move(chs_header.GetComponent<RectTransform>(), new Vector3(0f, 450, 0f), 0.3f).setEase(LeanTweenType.easeInBack).setDelay(delay + 1f);

        LeanTween.value(1f, 0f, 0.3f).setOnUpdate((float a) => {
            chs_backBtnCG.alpha = a;
        }).setDelay(delay + 1f);
        LeanTween.move(chs_bottomButtons.gameObject.GetComponent<RectTransform>(), new Vector3(0f, -1500f, 0f), 0.3f).setEase(LeanTweenType.easeInBack).setDelay(delay + 1f);

        LeanTween.move(chs_bottomTextGO.GetComponent<RectTransform>(), new Vector3(1200f, 390f, 0f), 0.3f).setEase(LeanTweenType.easeInBack).setDelay(delay + 1f);
        LeanTween.scale(chs_targetScore, new Vector3(1f, 0f, 1f), 0.45f).setEase(LeanTweenType.easeInBack).setOnComplete(() => {
            challengesScreen.SetActive(false);
        }).setDelay(delay + 1f);
    }

    IEnumerator ChallengesScreenHexagonOutlineOutAnimation(float delay) {
        yield return new WaitForSeconds(0.1f + delay);
        LeanTween.scale(chs_actualBonus, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0.3f);
        LeanTween.scale(chs_totalPerc, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack);

        yield return new WaitForSeconds(0.6f);
        chs_hexagonOutline2.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        chs_hexagonOutline1.SetActive(false);
    }

    /// <summary>
    /// Refreshes challenge data, then slides the header, bottom buttons and text in from delay and
    /// scales the target score to a y scale of -1. The outline sequence it starts shows the
    /// outlines at 0.5 and 0.8 s and clears the blocker 1.6 s after delay.
    /// </summary>
    private void ShowChallengesScreen(float delay) {
        PlayClickSound();
        challengesController.SetScreen();

        challengesScreen.SetActive(true);

        LeanTween.move(chs_header.GetComponent<RectTransform>(), new Vector3(0f, -30f, 0f), 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(delay);

        LeanTween.value(0f, 1f, 0.3f).setOnUpdate((float a) => {
            chs_backBtnCG.alpha = a;
        }).setDelay(delay);
        LeanTween.move(chs_bottomButtons.gameObject.GetComponent<RectTransform>(), new Vector3(0f, -900f, 0f), 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(delay);

        LeanTween.move(chs_bottomTextGO.GetComponent<RectTransform>(), new Vector3(0f, 390f, 0f), 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(delay);
        LeanTween.scale(chs_targetScore, new Vector3(1f, -1f, 1f), 0.45f).setEase(LeanTweenType.easeOutBack).setDelay(delay);

        StartCoroutine(ChallengesScreenHexagonOutlineInAnimation(delay));

    }
    IEnumerator ChallengesScreenHexagonOutlineInAnimation(float delay) {
        yield return new WaitForSeconds(0.5f + delay);
        chs_hexagonOutline1.SetActive(true);

        yield return new WaitForSeconds(0.3f);
        chs_hexagonOutline2.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        LeanTween.scale(chs_actualBonus, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
        LeanTween.scale(chs_totalPerc, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
            EnableUIBlocker(false);
        }).setDelay(0.3f);
    }
    #endregion

    #endregion

    #endregion
}
