// The console example: it plays Unity's part for the game on the stand-ins of stubs/. It builds the scene,
// runs the frames at the game's 30 frames a second, and hands the game the player's taps, keys and button
// presses and the physics' contacts, typed one a line; after each it prints what a player sees and hears.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drives the scene from typed commands and prints its state. The scene is built in the field
/// initializer, before the constructor runs its first frame.
/// </summary>
public class Game
{
    /// <summary>
    /// Every command advances at least one frame of this length; Wait turns seconds into frames,
    /// e.g. 0.5 s gives 15 frames.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    public readonly Scene scene = Scene.Build();
    /// <summary>
    /// Handheld.vibrations as of the last Describe; a higher count adds " (vibrate)" once, and the
    /// new count is stored.
    /// </summary>
    private int vibrations;

    /// <summary>
    /// Prints the state, then runs each non-blank line until input ends or the game asks to quit. A
    /// line is echoed with "&gt; ", then its message is printed, and the state is printed again
    /// even after an error.
    /// </summary>
    public static void Main()
    {
        Game game = new Game();
        Console.Write(game.Describe());
        string line;
        // The quit flag is checked before reading, so a command that makes the game quit ends the
        // loop without reading another line.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            try
            {
                string said = game.Run(line);
                if (said != null)
                {
                    Console.WriteLine(said);
                }
            }
            catch (Exception e)
            {
                // Press calls handlers through MethodInfo.Invoke, which wraps what they throw in
                // TargetInvocationException; the inner exception's message is shown instead.
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
            Console.Write(game.Describe());
        }
        if (Application.quitRequested)
        {
            Console.WriteLine("the game quit");
        }
    }

    /// <summary>
    /// Runs before Main's first Describe, so the first printed state already follows one frame.
    /// </summary>
    public Game()
    {
        Engine.Frame(FrameTime);    // the scene loads: Awake, Start
    }

    #region Commands

    /// <summary>Runs one typed command; returns what the host has to say about it, or null.</summary>
    public string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait":
                // The invariant culture makes "0.5" parse the same under any locale.
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                return null;
            case "tap":
                return Tap();
            case "back":
                // Escape is held down for exactly the one frame that follows.
                Input.SetKeyDown(KeyCode.Escape);
                Engine.Frame(FrameTime);
                return null;
            case "background":
                // Calls the pause handler directly and runs no frame.
                scene.uiController.OnApplicationPause();
                return null;
            case "hit":
                return Hit(words[1]);
            case "ball":
                // Moves the ball to x y, then runs one frame so the game sees the new position.
                scene.ball.transform.position = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                Engine.Frame(FrameTime);
                return null;
            default:
                // Any other first word is read as a button press.
                return Press(words);
        }
    }

    /// <summary>
    /// The frame count is rounded, so 0.01 s gives 0 frames. The loop stops early if the game
    /// quits, and a negative time runs no frames.
    /// </summary>
    public void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !Application.quitRequested; i--)
        {
            Engine.Frame(FrameTime);
        }
    }

    private string Tap()
    {
        string said = null;
        // A tap reaches the touch handler only when that handler is active and the UI blocker is
        // off; either way a frame runs.
        if (scene.touchHandler.gameObject.activeInHierarchy && !scene.uiController.uiBlocker.activeInHierarchy)
        {
            scene.touchHandler.OnPointerDown(new PointerEventData());
        }
        else
        {
            said = "the tap met no target";
        }
        Engine.Frame(FrameTime);
        return said;
    }

    /// <summary>
    /// Takes the first object in Engine.objects with this name that carries a Collider2D. A
    /// disabled or inactive collider gives a message and runs no frame. Trigger colliders get a
    /// trigger contact, the others a collision, both with the ball.
    /// </summary>
    private string Hit(string name)
    {
        Collider2D collider = Engine.objects.Where(o => o.name == name).Select(o => o.GetComponent<Collider2D>()).FirstOrDefault(c => c != null);
        if (collider == null || !collider.enabled || !collider.gameObject.activeInHierarchy)
        {
            return "no contact with " + name;
        }
        if (collider.isTrigger)
        {
            Engine.SendTrigger(scene.ball.gameObject, collider);
        }
        else
        {
            Engine.SendCollision(scene.ball.gameObject, collider);
        }
        Engine.Frame(FrameTime);
        return null;
    }

    /// <summary>A button press: Type.Method [arg] or Type[i].Method [arg], on the scene's component.</summary>
    private string Press(string[] words)
    {
        // For example, "AchievmentItem[1].OnAchievmentItemClick" gives type AchievmentItem, index
        // 1 and method OnAchievmentItemClick; without brackets the index is 0.
        Match match = Regex.Match(words[0], @"^(\w+)(?:\[(\d+)\])?\.(\w+)$");
        Type type = match.Success ? typeof(GameController).Assembly.GetType(match.Groups[1].Value) : null;
        MethodInfo method = type?.GetMethod(match.Groups[3].Value, BindingFlags.Public | BindingFlags.Instance);
        if (method == null)
        {
            return "unknown command: " + words[0];
        }
        List<Component> components = Components(type);
        // The index counts into Components(type), the scene's instances in the order they were
        // made.
        int index = match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 0;
        if (index >= components.Count)
        {
            return "there is no " + match.Groups[1].Value + "[" + index + "]";
        }
        string refused = Refused(match.Groups[1].Value + "." + match.Groups[3].Value, components[index], words.Length > 1 ? words[1] : null);
        if (refused != null)
        {
            Engine.Frame(FrameTime);
            return refused;
        }
        // Each parameter gets words[1] converted to its type, or without an argument a default
        // instance of its type, e.g. 0 for an int. Words after the second are ignored.
        object[] args = method.GetParameters().Select(p => words.Length > 1
            ? Convert.ChangeType(words[1], p.ParameterType, CultureInfo.InvariantCulture)
            : Activator.CreateInstance(p.ParameterType)).ToArray();
        method.Invoke(components[index], args);
        Engine.Frame(FrameTime);
        return null;
    }

    /// <summary>Why the event system would not send the press, or null: it clicks only a button on screen, interactable and not under the UI blocker.</summary>
    private string Refused(string handler, Component component, string arg)
    {
        GameObject button = ButtonOf(handler, component, arg);
        if (button == null)
        {
            return "no button calls " + handler;
        }
        if (scene.uiController.uiBlocker.activeInHierarchy)
        {
            return "the UI blocker is on";
        }
        if (!button.activeInHierarchy || ScaledAway(button.transform))
        {
            return button.name + " is not on screen";
        }
        Button uiButton = button.GetComponent<Button>();
        return uiButton != null && !uiButton.interactable ? button.name + " is not interactable" : null;
    }

    /// <summary>The button that calls a handler, as the Unity scene's OnClick lists wire them.</summary>
    private GameObject ButtonOf(string handler, Component component, string arg)
    {
        UIController ui = scene.uiController;
        ChallengesController challenges = scene.challengesController;
        return handler switch
        {
            "UIController.StartGame" => ui.ms_PlayButtonHaxagon,
            "UIController.FromMainScreenToChallenges" => ui.ms_challengesButton.gameObject,
            "UIController.FromMainScreenToBallScreen" => ui.ms_ballsButton.gameObject,
            "UIController.PauseGame" => ui.pauseBtnCG.gameObject,
            "UIController.ContinueGame" => ui.pauseScreen_playButton,
            "UIController.RestartGame" => ui.pauseScreen_restartButton,
            "UIController.BackToMenuFromPause" => ui.pauseScreen_homeButton,
            "UIController.PlayFromResultScreen" => ui.resultScreen_playButton,
            "UIController.FromResultScreenToMainScreen" => ui.resultScreen_homeButton,
            "UIController.FromResultScreenToChallenges" => ui.resultScreen_challengesBtn,
            "UIController.FromChallengesToMainScreen" => ui.chs_backBtnCG.gameObject,
            "UIController.FromBallScreenToMainScreen" => ui.bs_BackButtonCG.gameObject,
            "UIController.FromBallUnlockToMainScren" => ui.ballUnlockScreen_homeBtn,
            "UIController.FromBallUnlockToChallenges" => ui.ballUnlockScreen_challengesBtn,
            "UIController.SettingsButtonPressed" => ui.settingsButtons[0].gameObject,
            "SoundManager.TurnOnOffMusic" => ui.settingsButtons[1].gameObject,
            "SoundManager.TurnOnOffSound" => ui.settingsButtons[2].gameObject,
            "UIController.TurnVibrationOnOff" => ui.settingsButtons[3].gameObject,
            "UIController.OnInstructionButtonClick" => ui.settingsButtons[4].gameObject,
            "UIController.OnAboutButtonClick" => ui.settingsButtons[5].gameObject,
            "UIController.LanguageButtonPressed" => ui.settingsButtons[6].gameObject,
            "TextManager.ChangeLanguage" => ui.languageButtons[int.Parse(arg ?? "0")].gameObject,
            "ChallengesController.ClaimBonus" => challenges.bonusButtonGO,
            "ChallengesController.UnlockBall" => ui.resultScreen.activeInHierarchy ? ui.resultScreen_claimBallButton.gameObject : challenges.totalPercentageBtn.gameObject,
            "AchievmentItem.OnAchievmentItemClick" => ((AchievmentItem)component).button.gameObject,
            "BallUIItem.OnBallItemClick" => component.gameObject,
            _ => null,
        };
    }

    /// <summary>The scene's components of a type, in the order they were made; the prefabs' templates left out.</summary>
    public List<Component> Components(Type type)
    {
        MethodInfo getComponent = typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(type);
        return Engine.objects
            .Where(o => !o.transform.IsChildOf(scene.prefabs))
            .Select(o => (Component)getComponent.Invoke(o, null))
            .Where(c => c != null)
            .ToList();
    }

    #endregion

    #region What the player sees and hears

    /// <summary>
    /// Lists the active screens, then every visible non-empty text with its line breaks flattened,
    /// the ball and basket positions, the timer and time scale, the sounds since the previous call
    /// and the music.
    /// </summary>
    public string Describe()
    {
        UIController ui = scene.uiController;
        StringBuilder said = new StringBuilder("screens:");
        // Of the settings and language button rows, only the last button of each is checked.
        foreach (GameObject screen in new[] { ui.splashScreen, ui.mainMenu, ui.inGameScreen, ui.pauseScreenGO, ui.resultScreen, ui.challengesScreen,
            ui.ballUnlockingScreen, ui.ballScreen.gameObject, ui.commonScreen_instructionWindow, ui.commonScreen_aboutWindow, ui.pauseBtnCG.gameObject,
            ui.tutorialHandCG.gameObject, ui.uiBlocker, ui.settingsButtons[ui.settingsButtons.Length - 1].gameObject,
            ui.languageButtons[ui.languageButtons.Length - 1].gameObject })
        {
            if (screen.activeInHierarchy)
            {
                said.Append(' ').Append(screen.name);
            }
        }
        said.AppendLine();

        foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            TMP_Text text = o.GetComponent<TMP_Text>();
            // World-space TextMeshPro text counts only within the camera's vertical range, so the
            // ring score text that Scene parks at y = 100 is left out.
            if (text != null && !string.IsNullOrEmpty(text.text) && !ScaledAway(o.transform) && (!(text is TextMeshPro) || Mathf.Abs(o.transform.position.y) < GameController.mainCameraTop))
            {
                said.AppendLine(o.name + ": " + text.text.Replace(Environment.NewLine, " "));
            }
        }
        if (ui.mainMenu.activeInHierarchy)
        {
            said.AppendLine("ms_BallImg: " + ui.ms_BallImg.sprite.name);
        }
        if (ui.ballUnlockingScreen.activeInHierarchy)
        {
            said.AppendLine("ballUnlockScreen_ballImg: " + ui.ballUnlockScreen_ballImg.sprite?.name);
        }
        if (ui.ballScreen.gameObject.activeInHierarchy)
        {
            // One entry per ball shop item, formatted by BallItem.
            said.AppendLine("balls: " + string.Join(" ", Components(typeof(BallUIItem)).Cast<BallUIItem>().Select(BallItem)));
        }

        Ball ball = scene.ball;
        said.AppendLine("ball: " + Position(ball.transform) + (ball.ballSpriteRender.enabled ? " " + ball.ballSpriteRender.sprite?.name : " hidden")
            + "   leftBasket: " + Position(scene.basketsController.leftBasket.transform)
            + "   rightBasket: " + Position(scene.basketsController.rightBasket.transform));
        said.AppendLine("timer: " + ui.timerImage.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)
            + "   time scale: " + Time.timeScale.ToString(CultureInfo.InvariantCulture));

        // The played list is cleared after it is read, so each description shows only the sounds
        // since the previous one.
        List<AudioClip> sounds = scene.soundManager.soundSource.played;
        said.AppendLine("sounds: " + string.Join(" ", sounds.Select(s => s.name)) + (Handheld.vibrations > vibrations ? " (vibrate)" : ""));
        sounds.Clear();
        vibrations = Handheld.vibrations;
        AudioSource music = scene.soundManager.musicSource;
        said.AppendLine("music: " + (music.isPlaying ? music.clip.name : "off"));
        return said.ToString();
    }

    /// <summary>
    /// Walks up from the object through its parents; a zero x or y scale anywhere on that path
    /// hides it, as with the result buttons that Scene scales to zero.
    /// </summary>
    private static bool ScaledAway(Transform transform)
    {
        for (; transform != null; transform = transform.parent)
        {
            if (transform.localScale.x == 0f || transform.localScale.y == 0f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Two decimals in the invariant culture: (1.5, -2) prints as "(1.50, -2.00)".
    /// </summary>
    private static string Position(Transform transform)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", transform.position.x, transform.position.y);
    }

    /// <summary>
    /// Index, then L while the lock icon is active and * while the selected background is active:
    /// "7L" or "3*". activeSelf ignores the parents' state.
    /// </summary>
    private static string BallItem(BallUIItem item)
    {
        return item.ballIndex + (item.lockIcon.activeSelf ? "L" : "") + (item.selectedBG.activeSelf ? "*" : "");
    }

    #endregion
}
