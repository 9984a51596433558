using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game (shared/JOBS.md), from where the player starts it.</summary>
public class JobTests : Play
{
    [Fact]
    public void Launch_FirstStartPlaysWithTheTutorialHand_LaterStartShowsTheMainMenuWithTheBestScore()
    {
        // A first start has no saved keys, so the game opens straight into play with the tutorial
        // hand instead of the menu.
        Start();
        Assert.True(ui.inGameScreen.activeSelf);
        Assert.False(ui.splashScreen.activeSelf);
        Assert.False(ui.mainMenu.activeSelf);
        Assert.True(ui.tutorialHandCG.gameObject.activeSelf);
        Assert.Equal(scene.soundManager.gameMusic, scene.soundManager.musicSource.clip);
        // The pause button is not shown in this first game, so Run gets the complaint and the time
        // scale stays 1.
        Assert.Equal("pauseBtnCG is not on screen", game.Run("UIController.PauseGame"));
        Assert.Equal(1f, Time.timeScale);
        // One basket of 2 points; the second start below shows it as the best score.
        Score();
        EndGame();

        // The finished game saved isFirstTimePlaying as false, so this start opens the main menu.
        Start();
        Assert.True(ui.mainMenu.activeSelf);
        Assert.False(ui.inGameScreen.activeSelf);
        Assert.False(ui.tutorialHandCG.gameObject.activeSelf);
        Assert.Equal("2", ui.ms_bestScoreValueText.text);
        // No ball was chosen, so the menu shows ball 0.
        Assert.Same(ui.ballUISprites[0], ui.ms_BallImg.sprite);
        Assert.Equal(scene.soundManager.menuMusic, scene.soundManager.musicSource.clip);
        Assert.True(scene.soundManager.musicSource.isPlaying);
    }

    [Fact]
    public void Game_TapJumps_BasketsScoreWithComboAndFire_TheBuzzerBeaterEndsOnTheFloor()
    {
        Start();
        Rigidbody2D body = scene.ball.GetComponent<Rigidbody2D>();
        Run("tap");
        Assert.True(body.velocity.y > 0f);
        // The jump goes toward the basket that is in: x falls when it is on the left.
        Assert.Equal(InSide == "left", body.velocity.x < 0f);
        Assert.Contains(scene.soundManager.tap, scene.soundManager.soundSource.played);

        string side = InSide;
        Score();
        // A first basket counts 2, and the next basket comes in on the other side.
        Assert.Equal(2, scene.scoreController.score);
        Assert.NotEqual(side, InSide);
        // Score waited one second after the timer restarted, so the bar is down a little but still
        // above half.
        Assert.InRange(ui.timerImage.fillAmount, 0.5f, 0.95f);
        Assert.Equal(scene.backgroundController.backgroundColors[1], scene.backgroundController.background.color);

        Score();
        Score();
        // Points are the combo count plus one: 2 + 3 + 4 = 9, and the third clean basket sets the
        // ball on fire.
        Assert.Equal(9, scene.scoreController.score);
        Assert.Equal("COMBO x3", scene.scoreController.comboText.text);
        Assert.Same(scene.ball.ballOnFireSprite, scene.ball.ballSpriteRender.sprite);
        Assert.True(scene.ball.firePS.isPlaying);

        bool left = InSide == "left";
        // A basket made on fire blackens that basket's skin and starts its carbon particles.
        Run("hit " + InSide + "ScoreTrigger");
        Spine.Unity.SkeletonAnimator burnt = left ? scene.basketsController.leftBasketSkeletonAnimator : scene.basketsController.rightBasketSkeletonAnimator;
        Assert.Equal("Layer 0_black", burnt.Skeleton.skinName);
        Assert.True((left ? scene.basketsController.leftCarbonPS : scene.basketsController.rightCarbonPS).isPlaying);
        Run("wait 1");

        // Touching the rim breaks the combo: the fourth basket gave 5 (14 in all), this one only
        // 1, so 15.
        Run("hit " + InSide + "BasketCollider1");
        Score();
        Assert.Equal(0, scene.scoreController.combo);
        Assert.Equal(15, scene.scoreController.score);
        Assert.Same(scene.ball.ballSprite, scene.ball.ballSpriteRender.sprite);

        // Six seconds run the timer out: the ball becomes the buzzer beater and time slows to 0.5.
        Run("wait 6");
        Assert.True(scene.ball.isBuzzerBeater);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Contains(scene.soundManager.buzzer, scene.soundManager.soundSource.played);
        // Landing as the buzzer beater ends the game; the result screen comes after three seconds
        // and 15 is saved as best.
        Run("hit floor", "wait 3");
        Assert.True(ui.resultScreen.activeSelf);
        Assert.False(scene.ball.isBuzzerBeater);
        Assert.Equal(15, PlayerPrefs.GetInt("bestScore"));
    }

    [Fact]
    public void Pause_FreezesTimeAndTweens_ContinueRestartAndHomeDoTheirs()
    {
        LaterStart();
        Run("UIController.StartGame", "wait 1");
        Score();
        float fill = ui.timerImage.fillAmount;

        // At time scale 0 the timer bar must not move in these two seconds, while the pause screen
        // still comes in.
        Run("UIController.PauseGame", "wait 2");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(fill, ui.timerImage.fillAmount);
        Assert.True(ui.pauseScreenGO.activeSelf);

        Run("UIController.ContinueGame", "wait 1");
        // Continue puts back the play speed of 1.3, not 1, and the timer runs again.
        Assert.Equal(1.3f, Time.timeScale);
        Assert.True(ui.timerImage.fillAmount < fill);
        Assert.False(ui.pauseScreenGO.activeSelf);

        // The app going to the background pauses a game in play the same way.
        Run("background", "wait 2");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(ui.pauseScreenGO.activeSelf);

        Run("UIController.RestartGame", "wait 1");
        Assert.Equal(1.3f, Time.timeScale);
        Assert.Equal(0, scene.scoreController.score);
        Assert.False(ui.pauseScreenGO.activeSelf);
        Assert.True(scene.ball.ballSpriteRender.enabled);
        // The abandoned game's 2 points were kept as the best score on restart.
        Assert.Equal(2, PlayerPrefs.GetInt("bestScore"));

        Run("UIController.PauseGame", "wait 2", "UIController.BackToMenuFromPause", "wait 2");
        Assert.True(ui.mainMenu.activeSelf);
        Assert.False(ui.pauseScreenGO.activeSelf);
        // On the menu the ball is hidden.
        Assert.False(scene.ball.ballSpriteRender.enabled);
        Assert.Equal(scene.soundManager.menuMusic, scene.soundManager.musicSource.clip);
    }

    [Fact]
    public void ResultScreen_TheScoreMovesTheBar_PlayAgainHomeAndChallenges()
    {
        // The four baskets below make 2 + 3 + 4 + 5 = 14 points, which take a saved 50% to 51%.
        PlayerPrefs.SetInt("totalPercentage", 50);
        LaterStart();
        Run("UIController.StartGame", "wait 1");
        Score();
        Score();
        Score();
        Score();
        EndGame();
        Assert.True(ui.resultScreen.activeSelf);
        Assert.Equal("51%", ui.resultScreen_totalPercentageText.text);
        Assert.Equal(0.51f, ui.resultScreen_totalPercImg.fillAmount, 3);
        // The claim button opens only at 100%.
        Assert.False(ui.resultScreen_claimBallButton.interactable);

        Run("UIController.PlayFromResultScreen", "wait 1");
        Assert.False(ui.resultScreen.activeSelf);
        Assert.True(scene.ball.ballSpriteRender.enabled);
        Assert.Equal(0, scene.scoreController.score);
        Score();
        EndGame();

        Run("UIController.FromResultScreenToMainScreen", "wait 2");
        Assert.False(ui.resultScreen.activeSelf);
        Assert.True(ui.mainMenu.activeSelf);
        Run("UIController.StartGame", "wait 1");
        Score();
        EndGame();

        Run("UIController.FromResultScreenToChallenges", "wait 3");
        Assert.False(ui.resultScreen.activeSelf);
        Assert.True(ui.challengesScreen.activeSelf);
    }

    [Fact]
    public void ResultScreen_At100PercentTheClaimButtonUnlocksABall()
    {
        // A full bar: any finished game shows OPEN and enables the claim button.
        PlayerPrefs.SetInt("totalPercentage", 100);
        LaterStart();
        Run("UIController.StartGame", "wait 1");
        Score();
        EndGame();
        Assert.True(ui.resultScreen_claimBallButton.interactable);
        Assert.Equal("OPEN", ui.resultScreen_totalPercentageText.text);

        Run("ChallengesController.UnlockBall");
        // While the unlock runs the UI blocker is on, so leaving at once is refused.
        Assert.Equal("the UI blocker is on", game.Run("UIController.FromBallUnlockToMainScren"));
        Run("wait 1");
        Assert.True(ui.ballUnlockingScreen.activeSelf);
        // Ball 0 plus the new one; the unlock spends the full 100%, leaving 0.
        Assert.Equal(2, BallShopController.unlockedBalls.Sum());
        Assert.Equal(0, PlayerPrefs.GetInt("totalPercentage"));
        Assert.True(PlayerPrefsX.GetBool("newBall"));
    }

    [Fact]
    public void Challenges_AReachedTargetIsClaimed_AnItemShowsItsTarget_OpenUnlocksABall()
    {
        // Best 60 reaches the targets 10 and 50 but not 100, so item 2 refuses the click.
        PlayerPrefs.SetInt("bestScore", 60);
        PlayerPrefs.SetInt("totalPercentage", 90);
        LaterStart();
        Run("UIController.FromMainScreenToChallenges", "wait 3");
        Assert.True(ui.challengesScreen.activeSelf);
        Assert.Equal(new[] { "10", "50", "100", "150", "200" }, scene.challengesController.achievmentItems.Select(i => i.itemText.text));
        Assert.Equal("button is not interactable", game.Run("AchievmentItem[2].OnAchievmentItemClick"));

        Run("AchievmentItem[1].OnAchievmentItemClick");
        Assert.Equal("50", scene.challengesController.actualTargetScoreText.text);
        Assert.EndsWith("20%", scene.challengesController.bonusText.text);
        Assert.True(scene.challengesController.bonusButtonGO.activeSelf);

        // Each claim here adds 20%: 90 + 20 = 110; the 50 leaves the list and 230 joins its end.
        Run("ChallengesController.ClaimBonus", "wait 1");
        Assert.Equal(110, ChallengesController.totalPercentage);
        Assert.Equal(new[] { "10", "100", "150", "200", "230" }, scene.challengesController.achievmentItems.Select(i => i.itemText.text));
        Assert.Equal("OPEN", scene.challengesController.totalPercentageText.text);
        Assert.True(scene.challengesController.totalPercentageBtn.interactable);
        // Index 1 of the claimed flags is the target 50.
        Assert.Equal(1, PlayerPrefsX.GetIntArray("aviableAchievedBonuses")[1]);

        // This claim takes the 10: 110 + 20 = 130; the next target, 100, is out of reach, so the
        // button goes.
        Run("ChallengesController.ClaimBonus", "wait 1");
        Assert.Equal("100", scene.challengesController.actualTargetScoreText.text);
        Assert.False(scene.challengesController.bonusButtonGO.activeSelf);
        Assert.Equal("bonusButtonGO is not on screen", game.Run("ChallengesController.ClaimBonus"));
        Assert.Equal(130, ChallengesController.totalPercentage);

        // Unlocking spends 100 of the 130, leaving 30.
        Run("ChallengesController.UnlockBall", "wait 2");
        Assert.True(ui.ballUnlockingScreen.activeSelf);
        Assert.Equal(30, PlayerPrefs.GetInt("totalPercentage"));
        Assert.Equal(2, PlayerPrefsX.GetIntArray("unlockedBalls").Sum());

        // every target claimed: the bar still shows what is banked
        PlayerPrefsX.SetIntArray("aviableAchievedBonuses", Enumerable.Repeat(1, 37).ToArray());
        // 37 flags, one for every target, so no claim is left open.
        LaterStart();
        Assert.Equal("30%", scene.challengesController.totalPercentageText.text);
        Assert.False(scene.challengesController.totalPercentageBtn.interactable);
    }

    [Fact]
    public void BallUnlockScreen_OnToChallenges_AndHome()
    {
        // 200% pays for two unlocks of 100 each; with ball 0 that makes three balls.
        PlayerPrefs.SetInt("totalPercentage", 200);
        LaterStart();
        // The wait of 7 lets the unlock run to its end, after which the challenges button is
        // shown.
        Run("UIController.FromMainScreenToChallenges", "wait 3", "ChallengesController.UnlockBall", "wait 7");
        Assert.True(ui.ballUnlockScreen_challengesBtn.activeSelf);

        Run("UIController.FromBallUnlockToChallenges", "wait 3");
        Assert.False(ui.ballUnlockingScreen.activeSelf);
        Assert.True(ui.challengesScreen.activeSelf);

        Run("ChallengesController.UnlockBall", "wait 7", "UIController.FromBallUnlockToMainScren", "wait 2");
        Assert.False(ui.ballUnlockingScreen.activeSelf);
        Assert.True(ui.mainMenu.activeSelf);
        Assert.Equal(3, BallShopController.unlockedBalls.Sum());
    }

    [Fact]
    public void BallScreen_AnUnlockedBallBecomesThePlayersBall_ALockedOneChangesNothing()
    {
        // 51 balls, of which only 0 and 43 are unlocked.
        int[] unlocked = new int[51];
        unlocked[0] = unlocked[43] = 1;
        PlayerPrefsX.SetIntArray("unlockedBalls", unlocked);
        PlayerPrefsX.SetBool("newBall", true);
        LaterStart();
        Run("UIController.FromMainScreenToBallScreen", "wait 2");
        Assert.True(ui.ballScreen.gameObject.activeSelf);
        // Opening the ball screen clears the new-ball mark.
        Assert.False(PlayerPrefsX.GetBool("newBall"));

        Run("BallUIItem[43].OnBallItemClick");
        Assert.Equal(43, PlayerPrefs.GetInt("actualBallIndex"));
        Assert.Same(ui.ballSprites[43], scene.ball.ballSpriteRender.sprite);
        Assert.Same(ui.ballOnFireSprites[43], scene.ball.ballOnFireSprite);
        Assert.Equal(ui.fireStartColors[8], scene.ball.firePS.main.startColor.color);
        BallUIItem[] items = game.Components(typeof(BallUIItem)).Cast<BallUIItem>().ToArray();
        Assert.True(items[43].selectedBG.activeSelf);
        Assert.False(items[0].selectedBG.activeSelf);

        // Ball 7 is locked: the click leaves the chosen ball at 43.
        Run("BallUIItem[7].OnBallItemClick");
        Assert.Equal(43, BallShopController.actualBallIndex);
        Assert.True(items[7].lockIcon.activeSelf);

        Run("UIController.FromBallScreenToMainScreen", "wait 2");
        Assert.True(ui.mainMenu.activeSelf);
        Assert.False(ui.ballScreen.gameObject.activeSelf);
        Assert.Same(ui.ballUISprites[43], ui.ms_BallImg.sprite);
    }

    [Fact]
    public void Settings_MusicSoundAndVibrationSwitchAndAreSaved_InstructionAndAboutOpenAndClose()
    {
        LaterStart();
        Run("UIController.SettingsButtonPressed", "wait 1");
        Assert.True(ui.settingsButtons[ui.settingsButtons.Length - 1].gameObject.activeSelf);
        Run("SoundManager.TurnOnOffMusic", "SoundManager.TurnOnOffSound", "UIController.TurnVibrationOnOff");
        Assert.False(scene.soundManager.musicSource.isPlaying);
        Assert.True(ui.musicOffIcon.activeSelf);
        Assert.True(ui.soundsOffIcon.activeSelf);
        Assert.True(ui.vibrationOffIcon.activeSelf);

        // The three switches are saved, so a new start keeps them off.
        Start();
        Assert.False(scene.soundManager.musicSource.isPlaying);
        Assert.False(SoundManager.isSoundEnabled);
        Assert.False(GameController.isVibrationEnabled);
        Assert.True(ui.musicOffIcon.activeSelf);
        Run("UIController.StartGame", "wait 1");
        Score();
        Assert.Empty(scene.soundManager.soundSource.played);
        // With sound and vibration off a basket plays no sound and does not vibrate.
        Assert.Equal(0, Handheld.vibrations);
        // Switching again from the pause screen turns all three back on and saves them.
        Run("UIController.PauseGame", "wait 2", "UIController.SettingsButtonPressed", "wait 1", "SoundManager.TurnOnOffMusic", "SoundManager.TurnOnOffSound", "UIController.TurnVibrationOnOff");
        Assert.True(scene.soundManager.musicSource.isPlaying);
        Assert.True(PlayerPrefsX.GetBool("isMusicEnabled"));
        Assert.True(PlayerPrefsX.GetBool("isSoundEnabled"));
        Assert.True(PlayerPrefsX.GetBool("isVibrationEnabled"));
        Assert.False(ui.vibrationOffIcon.activeSelf);

        Run("UIController.OnInstructionButtonClick", "wait 1");
        Assert.True(ui.commonScreen_instructionWindow.activeSelf);
        Assert.Contains("TAP", scene.textManager.instructionText.text);
        Run("UIController.OnAboutButtonClick", "wait 1");
        Assert.False(ui.commonScreen_instructionWindow.activeSelf);
        Assert.True(ui.commonScreen_aboutWindow.activeSelf);
        Assert.Equal(Application.productName, scene.textManager.aboutGameNameText.text);
        Assert.Equal(Application.version, scene.textManager.aboutVersionText.text);
        // A second About click closes the window and goes back to the pause screen.
        Run("UIController.OnAboutButtonClick", "wait 1");
        Assert.False(ui.commonScreen_aboutWindow.activeSelf);
        Assert.True(ui.pauseScreenGO.activeSelf);
    }

    [Fact]
    public void Language_ChangesTheTexts_RussianAlsoTheFont_SavedAndFirstTakenFromTheMachine()
    {
        // A first start takes its language from the machine's UI culture: German is index 1.
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("de-DE");
        LaterStart();
        Assert.Equal("TIPPEN", ui.tapText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("languageIdx"));

        // Index 6 is Russian, which also swaps the font.
        Run("UIController.SettingsButtonPressed", "wait 1", "UIController.LanguageButtonPressed", "wait 1", "TextManager.ChangeLanguage 6");
        Assert.Equal("РЕКОРД", scene.textManager.bestText.text);
        Assert.Same(scene.textManager.russianFont, scene.textManager.bestText.font);
        Assert.Equal(6, PlayerPrefs.GetInt("languageIdx"));

        // The saved index wins over the machine culture from now on.
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        Start();
        Assert.Equal("РЕКОРД", scene.textManager.bestText.text);
        // Index 0 is English, with the normal font back.
        Run("UIController.SettingsButtonPressed", "wait 1", "UIController.LanguageButtonPressed", "wait 1", "TextManager.ChangeLanguage 0");
        Assert.Equal("BEST", scene.textManager.bestText.text);
        Assert.Same(scene.textManager.normalFont, scene.textManager.bestText.font);
    }

    [Fact]
    public void Quit_TheBackKeyOnTheMainMenuQuits()
    {
        LaterStart();
        // During a game the back key does not quit.
        Run("UIController.StartGame", "wait 2", "back");
        Assert.False(Application.quitRequested);

        // On the main menu it does.
        Run("UIController.PauseGame", "wait 2", "UIController.BackToMenuFromPause", "wait 2", "back");
        Assert.True(Application.quitRequested);
    }
}
