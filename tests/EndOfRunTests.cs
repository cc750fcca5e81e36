/*
 * Drives whole runs on stage 11000 from start to end through the shared GameTest helpers:
 * StartStage begins a run, Run feeds clicks and waits, and Show and Label read back the visible
 * widgets. Die ends the current life by dealing the character its remaining hp, so each test
 * reaches the end-of-run panel the way combat would. The tests then check the revive, retry, menu,
 * victory and coin-stage branches against the screen, Time.timeScale, UserData.current and the
 * recorded AndroidActivity calls.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndOfRunTests : GameTest
{
    static MainSceneController Ctrl => MainSceneController.current;

    // An enemy blow that takes the hp left.
    static void Die()
    {
        // Passing the current hp as damage always brings hp to exactly zero, whatever hpMax is;
        // the short wait lets the following frames react to the death.
        Ctrl.character.hurt(Ctrl.character.hp, null);
        Run("wait 0.1");
    }

    /// <summary>
    /// Each request for an interstitial shows up as one "unityCallJava" entry in the recorded Java
    /// calls, so this counts them.
    /// </summary>
    static int Interstitials => AndroidActivity.calls.Count(c => c == "unityCallJava");

    [Fact]
    public void DeathReviveAndSecondDeath()
    {
        StartStage();
        Die();
        var screen = Show();
        Assert.Contains("label killLabel: 0", screen);
        Assert.Contains("label levelLabel: Lv. 1", screen);
        Assert.Matches(@"^00:0\d$", Label("timeLabel"));
        Assert.Equal("11000", GameObject.Find("GameOverPanel(Clone)").GetComponent<GameOverPanel>().stageSp.spriteName);
        string time = Label("timeLabel");
        // The panel sets timeScale to 0, so two seconds of waiting must leave the clock text
        // unchanged.
        Run("wait 2");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(time, Label("timeLabel"));

        Run("click adReviveBtn");
        Assert.DoesNotContain("button retryBtn", Show());
        // Substring(11) drops the 11-character prefix "bar hpBar: " and leaves the fill value, so
        // a revive restores the bar to 0.60.
        Assert.Equal("0.60", Show().First(l => l.StartsWith("bar hpBar")).Substring(11));
        Run("wait 2");
        Assert.True(Ctrl.isGaming);
        Assert.NotEqual(time, Label("timeLabel"));

        Die();
        screen = Show();
        Assert.Contains("button retryBtn", screen);
        // The revive can be used only once per run, so the second death shows retry and no revive
        // button.
        Assert.DoesNotContain("button adReviveBtn", screen);
        Assert.Equal(kGameStatus.failed, Ctrl.stageStatus);
        Assert.False(Ctrl.isGaming);

        Run("click adCoinBtn");
        Assert.Equal(200, UserData.current.coin);
        Assert.DoesNotContain("button adCoinBtn", Show());
        Run("click menuBtn");
        Assert.Contains("button startGameBtn", Show());
        Assert.Equal("200", Label("coinLabel"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RetryStartsAgainAndEveryFourthEndAsksForAnInterstitial()
    {
        StartStage();
        for (int run = 1; run <= 4; run++)
        {
            Run("wait 1.5");
            Ctrl.addScore(30);
            Die();
            // Each retry is a new end of run; only the fourth one, when run equals 4, adds one
            // interstitial request.
            Assert.Equal(run == 4 ? 1 : 0, Interstitials);
            Run("click retryBtn");
            Assert.DoesNotContain("button retryBtn", Show());
            Assert.Equal("00:00", Label("timeLabel"));
            Assert.Equal("0", Label("scoreLabel"));
            // After a retry the stage is rebuilt with its three generators and full hp, with the
            // clock and score back at zero.
            Assert.Equal(3, InPlay.All("Generator").Count);
            Assert.Equal(Ctrl.character.hpMax, Ctrl.character.hp);
            Assert.Equal(kGameStatus.ongoing, Ctrl.stageStatus);
        }
        Assert.Equal(1, Time.timeScale);
        InPlay.EnterDoor();
        Run("wait 0.5");
        Assert.Contains("button nextBtn", Show());
    }

    [Fact]
    public void VictoryGivesMedalsForNewLevelsReportsSavesAndShares()
    {
        Social.scores.Clear();
        var stage = UserData.current.stageList[0];
        // Stage progress is set up before the run so that clearing level 3 counts as new progress
        // for the medal count checked below.
        stage.highLevel = 2;
        stage.getChallengeInfo(2).completeLv = 1;
        stage.getChallengeInfo(3).completeLv = 3;
        StartStage();
        Run("wait 5"); // past 5 s of play the screenshot is taken
        Ctrl.highCombo = 30;
        InPlay.EnterDoor();
        Run("wait 1");
        // One second after the door, the combo label is still counting up toward 30, so it shows a
        // value strictly between 1 and 29.
        Assert.InRange(int.Parse(Label("comboLabel")), 1, 29);
        Run("wait 1.5");

        var screen = Show();
        Assert.Contains("label levelLabel: Lv. 3", screen);
        Assert.Contains("label comboLabel: 30", screen);
        Assert.Equal(3, screen.Count(l => l == "label levelLabel: 3"));
        Assert.Equal(3 + 2, UserData.current.medal);
        Assert.Equal(3, Social.scores["stage_11000"]);
        // Reading the save back into a fresh UserData replaces UserData.current, so the next
        // assertions check what was written to disk.
        new UserData().deserialize(); // the save read back
        Assert.Equal(3, UserData.current.stageList[0].highLevel);
        Assert.Equal(5, UserData.current.medal);

        Run("click shareBtn");
        var share = GameObject.Find("ShareMenu(Clone)").GetComponent<ShareMenu>();
        Assert.NotNull(share.screenShot.mainTexture);
        Assert.Same(Ctrl.screenShot, share.screenShot.mainTexture);
        Assert.Equal("30", share.comboLabel.text);
        Assert.Equal("Lv. 3", share.levelLabel.text);
        Run("click wechatSessionBtn");
        Assert.Contains("shareImage", AndroidActivity.calls);
        Assert.True(File.Exists(Path.Combine(dataPath, "share.png")));

        Run("click nextBtn");
        Assert.Equal("Lv. 4", Label("stageLevelLabel"));
    }

    [Fact]
    public void CoinStageHidesRetryAndPaysHalfTheKills()
    {
        UserData.current.medal = 10;
        OpenStages();
        Run("click challengeNode");
        Run("click coinStageBtn");
        Run("wait 3");
        // The coin stage runs under id 10001 and its entry uses up all 10 medals set above.
        Assert.Equal(10001, UserData.current.stageInUse);
        Die();
        var screen = Show();
        Assert.DoesNotContain("button retryBtn", screen);
        Assert.Contains("button menuBtn", screen);
        Run("click adReviveBtn");

        Ctrl.totalKill = 7;
        InPlay.EnterDoor();
        Run("wait 2.5");
        // Half of 7 kills, rounded down, gives 3 coins.
        Assert.Equal("7 kills, +3 coins", Label("coinBonusLabel"));
        Assert.Equal(3, UserData.current.coin);
        Assert.Equal(0, UserData.current.medal);
    }
}
