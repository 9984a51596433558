/*
 * These tests seed PlayerPrefs before a start, drive the game with command strings, and check
 * scene objects, static fields and the stored prefs. LaterStart marks the first game as played, so
 * the main menu opens. Start alone opens the first game, unless an earlier start in the same test
 * already stored isFirstTimePlaying as false. Run fails the test when a command is refused, so the
 * error paths call game.Run directly and compare the refusal text it returns.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Play
{
    /// <summary>
    /// Builds the array stored under aviableAchievedBonuses: one entry per target score, 1 where
    /// claimed and 0 elsewhere, so Claimed(0, 2) gives {1, 0, 1, 0, ...}. An index at or past
    /// targetScores.Length throws, and a duplicate index only sets the same entry again.
    /// </summary>
    private static int[] Claimed(params int[] indices)
    {
        int[] claimed = new int[ChallengesController.targetScores.Length];
        foreach (int i in indices)
        {
            claimed[i] = 1;
        }
        return claimed;
    }

    /// <summary>
    /// Skips the first-game tutorial through LaterStart, then starts play and waits a second before
    /// the test scores.
    /// </summary>
    private void StartGame()
    {
        LaterStart();
        Run("UIController.StartGame", "wait 1");
    }

    #region ScoreController

    [Fact]
    public void Score_TheLastBallScoresDouble()
    {
        // There are fifty-one ball slots, with the first and the last unlocked and the last one
        // chosen. The expected 10 is the two baskets' 2 and 3, doubled.
        int[] unlocked = new int[51];
        unlocked[0] = unlocked[50] = 1;
        PlayerPrefsX.SetIntArray("unlockedBalls", unlocked);
        PlayerPrefs.SetInt("actualBallIndex", 50);
        StartGame();
        Score();
        Score();
        Assert.Equal((2 + 3) * 2, scene.scoreController.score);
    }

    [Fact]
    public void Score_BeatingTheBestScoreShowsConfettiAndNewHighScoreOnceAGame()
    {
        // With a stored best of 3, the first basket's 2 stays below it, so there is no confetti.
        // The second basket passes it and starts the confetti, while the combo text still reads
        // COMBO x2. NEW HIGH SCORE is expected on the third basket only, and the fourth goes back
        // to the combo text.
        PlayerPrefs.SetInt("bestScore", 3);
        StartGame();
        Score();
        Assert.False(scene.scoreController.confettiPS.isPlaying);
        Score();
        Assert.True(scene.scoreController.confettiPS.isPlaying);
        Assert.Equal("COMBO x2", scene.scoreController.comboText.text);
        Score();
        Assert.Equal("NEW HIGH SCORE", scene.scoreController.comboText.text);
        Score();
        Assert.Equal("COMBO x4", scene.scoreController.comboText.text);
    }

    #endregion

    #region ChallengesController

    [Fact]
    public void Challenges_ShowTheFirstFiveUnclaimedTargets_FewerAtTheEnd()
    {
        // With the first and third targets claimed, the five items show the first five unclaimed
        // targets in order, and the current target is the first of them.
        PlayerPrefsX.SetIntArray("aviableAchievedBonuses", Claimed(0, 2));
        LaterStart();
        Run("UIController.FromMainScreenToChallenges", "wait 3");
        Assert.Equal(new[] { "50", "150", "200", "230", "260" }, scene.challengesController.achievmentItems.Select(i => i.itemText.text));
        Assert.Equal("50", scene.challengesController.actualTargetScoreText.text);

        // Claiming indices 0 to 34 leaves two targets, so only two of the five items stay on. This
        // Start is not a first game: the LaterStart above stored isFirstTimePlaying as false, and
        // PlayerPrefs are not cleared between starts. No best score was stored, so the 4000 target
        // cannot be claimed and its button is off.
        PlayerPrefsX.SetIntArray("aviableAchievedBonuses", Claimed(Enumerable.Range(0, 35).ToArray()));
        Start();
        Run("UIController.FromMainScreenToChallenges", "wait 3");
        AchievmentItem[] items = scene.challengesController.achievmentItems;
        Assert.Equal(new[] { true, true, false, false, false }, items.Select(i => i.gameObject.activeSelf));
        Assert.Equal(new[] { "4000", "5000" }, items.Take(2).Select(i => i.itemText.text));
        Assert.False(items[0].button.interactable);
    }

    [Fact]
    public void Challenges_AClaimBelow100ShowsTheNewPercentage()
    {
        // A best of 60 lets one claim go through. The stored 10 becomes 30, the fill reads 30 of
        // 100, and the next target shown is 50. Below 100 the unlock button stays off, so
        // UnlockBall is refused with that text and the static keeps 30.
        PlayerPrefs.SetInt("bestScore", 60);
        PlayerPrefs.SetInt("totalPercentage", 10);
        LaterStart();
        Run("UIController.FromMainScreenToChallenges", "wait 3", "ChallengesController.ClaimBonus", "wait 1");
        Assert.Equal("30%", scene.challengesController.totalPercentageText.text);
        Assert.Equal(0.3f, scene.challengesController.totalPercentageIndicator.fillAmount, 4);
        Assert.False(scene.challengesController.totalPercentageBtn.interactable);
        Assert.Equal("50", scene.challengesController.actualTargetScoreText.text);
        Assert.Equal("totalPercentageBtn is not interactable", game.Run("ChallengesController.UnlockBall"));
        Assert.Equal(30, ChallengesController.totalPercentage);
    }

    [Fact]
    public void Challenges_ClaimingTheLastTargetLeavesNone_AndTheMenuButtonOff()
    {
        // Every target but the last is claimed, and the best of 6000 is above the last target of
        // 5000. With no percentage stored, that claim is expected to leave totalPercentage at 100
        // and no target at all. So every item is off, the target text is empty and the bonus
        // button hides.
        PlayerPrefsX.SetIntArray("aviableAchievedBonuses", Claimed(Enumerable.Range(0, 36).ToArray()));
        PlayerPrefs.SetInt("bestScore", 6000);
        LaterStart();
        Run("UIController.FromMainScreenToChallenges", "wait 3", "ChallengesController.ClaimBonus", "wait 1");
        Assert.Equal(100, ChallengesController.totalPercentage);
        Assert.All(scene.challengesController.achievmentItems, i => Assert.False(i.gameObject.activeSelf));
        Assert.Equal(string.Empty, scene.challengesController.actualTargetScoreText.text);
        Assert.False(scene.challengesController.bonusButtonGO.activeSelf);
        Assert.Equal("OPEN", scene.challengesController.totalPercentageText.text);

        // With nothing left to claim, the main menu's challenges button is expected to be off.
        Run("UIController.FromChallengesToMainScreen", "wait 3");
        Assert.True(ui.mainMenu.activeSelf);
        Assert.False(ui.ms_challengesButton.interactable);
    }

    [Fact]
    public void Challenges_TheFirstGameFillsTheBar_AboveAndBelowTenPoints()
    {
        // Fresh PlayerPrefs make this the first game. One basket gives a best of 2, and the bar is
        // expected to fill at once, the ball to be claimable and the first-game flag to be stored
        // as false.
        Start();
        Score();
        EndGame();
        Assert.Equal(100, ChallengesController.totalPercentage);
        Assert.Equal(2, PlayerPrefs.GetInt("bestScore"));
        Assert.Equal("OPEN", ui.resultScreen_totalPercentageText.text);
        Assert.True(ui.resultScreen_claimBallButton.interactable);
        Assert.False(PlayerPrefsX.GetBool("isFirstTimePlaying"));

        // Clearing every key makes the next start a first game again, and four baskets are
        // expected to give a best of 14. Right after the ball lands the bar reads 99%; only three
        // seconds later is 100 stored and OPEN shown.
        PlayerPrefs.DeleteAll();
        Start();
        Score();
        Score();
        Score();
        Score();
        Run("wait 6", "hit floor");
        Assert.Equal("99%", ui.resultScreen_totalPercentageText.text);
        Run("wait 3");
        Assert.Equal(100, PlayerPrefs.GetInt("totalPercentage"));
        Assert.Equal(14, PlayerPrefs.GetInt("bestScore"));
        Assert.Equal("OPEN", ui.resultScreen_totalPercentageText.text);
    }

    #endregion

    #region TimerController

    [Fact]
    public void Timer_EachRestartIsShorter_DownToMinTime()
    {
        // After the first basket the time is maxTime, and after the second it is 0.975 of it. A
        // hundred more restarts multiply by 0.975^100, about 0.08, so any maxTime under about 12.6
        // times minTime reaches the floor. The range accepts minTime itself or one last 0.975 step
        // below it.
        StartGame();
        Score();
        Assert.Equal(scene.timerController.maxTime, scene.timerController.currentTime);
        Score();
        Assert.Equal(scene.timerController.maxTime * 0.975f, scene.timerController.currentTime, 4);

        for (int i = 0; i < 100; i++)
        {
            scene.timerController.RestartTimer();
        }
        Assert.InRange(scene.timerController.currentTime, scene.timerController.minTime * 0.975f, scene.timerController.minTime);
    }

    #endregion

    #region LocalizationManager

    [Fact]
    public void Localization_AnUnknownLanguageFallsBackToEnglish_AMissingIdIsEmpty()
    {
        // No node has a Japanese field, so the language falls back to English: its TAP text shows
        // and index 0 is stored. An unknown id, or an unknown language code with a known id, gives
        // an empty string rather than a throw.
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("ja-JP");
        Start();
        Assert.Equal("TAP", ui.tapText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("languageIdx"));
        Assert.Equal(string.Empty, LocalizationManager.i.GetText("NO_SUCH_ID"));
        Assert.Equal(string.Empty, LocalizationManager.i.GetText("xx", LString.BEST));
    }

    #endregion

    #region BallShopController

    [Fact]
    public void BallShop_NoBallLeftToUnlock_NeitherTheChallengesNorTheClaimButtonOpen()
    {
        // All 51 balls are unlocked while the bar is full and the best is 60. The main menu
        // refuses the challenges screen. After a game the claim button is hidden, the result
        // screen's challenges button is refused, and the stored percentage stays 100.
        PlayerPrefsX.SetIntArray("unlockedBalls", Enumerable.Repeat(1, 51).ToArray());
        PlayerPrefs.SetInt("totalPercentage", 100);
        PlayerPrefs.SetInt("bestScore", 60);
        LaterStart();
        Assert.Equal("ms_challengesButton is not interactable", game.Run("UIController.FromMainScreenToChallenges"));
        Run("UIController.StartGame", "wait 1");
        Score();
        EndGame();
        Assert.False(ui.resultScreen_claimBallButton.gameObject.activeSelf);
        Assert.Equal("resultScreen_challengesBtn is not on screen", game.Run("UIController.FromResultScreenToChallenges"));
        Assert.Equal(100, PlayerPrefs.GetInt("totalPercentage"));
    }

    #endregion

    #region Ball, touch and pause

    /// <summary>
    /// Reads the public Transform field named side plus name from BasketsController and returns its
    /// world position; for example, left and OffTheBoardTo give leftOffTheBoardTo.
    /// </summary>
    private Vector3 Point(string side, string name)
    {
        return ((Transform)typeof(BasketsController).GetField(side + name).GetValue(scene.basketsController)).position;
    }

    [Fact]
    public void Ball_TheShotsKindDecidesItsEffect()
    {
        StartGame();
        BasketsController baskets = scene.basketsController;
        // Each shot kind gets its own local point, the same on both sides, so the trail's end
        // position shows which kind was chosen whichever basket is in.
        baskets.leftOffTheBoardTo.localPosition = baskets.rightOffTheBoardTo.localPosition = new Vector2(1f, 1f);
        baskets.leftHighShotTo.localPosition = baskets.rightHighShotTo.localPosition = new Vector2(2f, 2f);
        baskets.leftBasketCleanShotTo.localPosition = baskets.rightBasketCleanShotTo.localPosition = new Vector2(3f, 3f);

        // The point is read before scoring, since Score brings the other basket in and changes
        // InSide.
        Vector3 to = Point(InSide, "OffTheBoardTo");
        // Hitting the plank and then rim collider 2 before the score makes an off-the-board shot.
        // It is drawn to that point, resets the combo and plays the special-shot sound.
        Run("hit " + InSide + "BasketPlankCollider", "hit " + InSide + "BasketCollider2");
        Score();
        Assert.Equal(to, baskets.offTheBoardTrailGO.transform.position);
        Assert.Equal(0, scene.scoreController.combo);
        Assert.Contains(scene.soundManager.specialShot, scene.soundManager.soundSource.played);

        to = Point(InSide, "HighShotTo");
        // Raising the ball to height 6 and back before the score makes a high shot, drawn by the
        // same trail as off-the-board shots.
        Run("ball 0 6", "ball 0 0");
        Score();
        Assert.Equal(to, baskets.offTheBoardTrailGO.transform.position);

        // A score with no hit is a clean shot on its own trail; after the high shot the combo is
        // expected to be 2.
        to = Point(InSide, "BasketCleanShotTo");
        Score();
        Assert.Equal(to, baskets.cleanShotTrailGO.transform.position);
        Assert.Equal(2, scene.scoreController.combo);

        scene.soundManager.soundSource.played.Clear();
        // Touching rim collider 1 makes the next score play only the net-wish sound and resets the
        // combo to 0.
        Run("hit " + InSide + "BasketCollider1");
        Score();
        Assert.Equal(new[] { scene.soundManager.netWish }, scene.soundManager.soundSource.played);
        Assert.Equal(0, scene.scoreController.combo);
    }

    [Fact]
    public void Ball_LeavesOneSideForTheOther_TheFloorEndsOnlyTheBuzzerBeater_ABasketSavesIt()
    {
        StartGame();
        // The radius is half the collider's width. The ball wraps to just beyond the opposite
        // screen edge: the left trigger sends it in at the right, the right trigger sends it in at
        // the left, and it keeps its height of 2. The shadow follows its x and is scaled below 1.
        float radius = scene.ball.circleCollider.bounds.size.x / 2f;
        Run("ball -1 2", "hit leftTrigger");
        Assert.Equal(new Vector3(GameController.mainCameraRightSide + radius, 2f, 0f), scene.ball.transform.position);
        Assert.Equal(scene.ball.transform.position.x, scene.ballShadow.transform.position.x);
        Assert.True(scene.ballShadow.transform.localScale.x < 1f);
        Run("hit rightTrigger");
        Assert.Equal(GameController.mainCameraLeftSide - radius, scene.ball.transform.position.x);

        Score();
        // While time is left, a floor hit only plays its sound; the result screen waits for the
        // buzzer beater.
        Run("hit floor");
        Assert.Contains(scene.soundManager.floor, scene.soundManager.soundSource.played);
        Assert.False(ui.resultScreen.activeSelf);

        // After 6 seconds the timer is out and the ball is a buzzer beater. A basket then clears
        // that, and play goes on at time scale 1.3 with the timer bar between half and 0.95 full.
        Run("wait 6");
        Assert.True(scene.ball.isBuzzerBeater);
        Score();
        Assert.False(scene.ball.isBuzzerBeater);
        Assert.Equal(1.3f, Time.timeScale);
        Assert.InRange(ui.timerImage.fillAmount, 0.5f, 0.95f);
    }

    [Fact]
    public void Touch_InTheFirstGameATapHidesTheTutorialHandForAWhile()
    {
        // Fresh PlayerPrefs make this the first game, where TouchHandler also starts the
        // tutorial-hand timer. The hand is gone half a second after a tap and is back three
        // seconds after it.
        Start();
        Run("tap", "wait 0.5");
        Assert.False(ui.tutorialHandCG.gameObject.activeSelf);
        Run("wait 2.5");
        Assert.True(ui.tutorialHandCG.gameObject.activeSelf);
    }

    [Fact]
    public void Pause_OnlyAGameInPlayPauses()
    {
        // Going to the background from the menu, or from the result screen after a game, shows no
        // pause screen. The time scale stays as it was: 1 in the menu, 1.3 after the game.
        LaterStart();
        Run("background", "wait 1");
        Assert.False(ui.pauseScreenGO.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Run("UIController.StartGame", "wait 1");
        Score();
        EndGame();
        Run("background", "wait 1");
        Assert.False(ui.pauseScreenGO.activeSelf);
        Assert.Equal(1.3f, Time.timeScale);
    }

    #endregion
}
