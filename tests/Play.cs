using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// The game's state is static, as in Unity: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example's scene and commands. Each test starts as a new process would:
/// PlayerPrefs cleared, the game's static fields as first set, a new scene.
/// </summary>
public abstract class Play
{
    protected Game game;
    protected Scene scene => game.scene;
    protected UIController ui => game.scene.uiController;

    protected Play()
    {
        PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), "basket-fly-tests-PlayerPrefs.txt");
        // Every test starts with no saved keys, as on a first install.
        PlayerPrefs.DeleteAll();
        // The first start picks its language from this culture; tests that need another set it
        // after the constructor.
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
    }

    /// <summary>A start of the game, as a new process: it finds only what PlayerPrefs kept.</summary>
    protected void Start()
    {
        foreach (Type type in typeof(GameController).Assembly.GetTypes())
        {
            if (type.Name.StartsWith("<"))
            {
                continue;
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Constants and readonly fields keep their values; every other static goes back to
                // zero or null before the initializer runs again.
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            if (type.TypeInitializer != null)
            {
                // the static initializer again (reflection's Invoke runs it only once)
                DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
                ILGenerator il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }
        game = new Game();
        Run("wait 7.5");    // the splash
    }

    /// <summary>A start after the first game was played: the main menu.</summary>
    protected void LaterStart()
    {
        // Without this the start plays a first game with the tutorial hand.
        PlayerPrefsX.SetBool("isFirstTimePlaying", false);
        Start();
    }

    /// <summary>Commands as typed into the example; each must be taken without complaint.</summary>
    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            // Game.Run gives null for a command taken and a message, e.g. "pauseBtnCG is not on
            // screen", for one refused.
            Assert.Null(game.Run(command));
        }
    }

    /// <summary>The side whose basket is in.</summary>
    protected string InSide => scene.basketsController.leftBasketTriggers.activeSelf ? "left" : "right";

    /// <summary>The ball drops through the basket that is in; the next basket comes in.</summary>
    protected void Score()
    {
        Run("hit " + InSide + "ScoreTrigger", "wait 1");
    }

    /// <summary>The timer runs out, the ball hits the floor: the result screen.</summary>
    protected void EndGame()
    {
        Run("wait 6");
        Assert.True(scene.ball.isBuzzerBeater);
        Run("hit floor", "wait 3");
    }
}
