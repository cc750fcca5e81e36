/*
 * Drives the main menu as a player: the buttons and labels shown at boot, the screens opening and
 * closing, the ad reward with its recharge timer, charges regained while the game was closed, and
 * the quit prompt. Restarts happen either in-process with GameHost.Boot or with RunHost as a
 * separate program on the same data folder.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void BootsToTheMenu()
    {
        var screen = Show();
        foreach (var btn in new[] { "startGameBtn", "settingBtn", "equipmentBtn", "skinBtn", "supplyBtn", "iapCoinBtn", "adsBtn", "leaderBorardBtn" })
            Assert.Contains("button " + btn, screen);
        Assert.Equal("0", Label("coinLabel"));
        // A new player has 10 ad charges; while all charges are full there is no countdown label.
        Assert.Equal("10x", Label("adsCntLabel"));
        Assert.Null(Label("adsTimeLabel"));
        Assert.True(SceneManager.GetSceneByName("Stage_Main").isLoaded);
        Assert.Equal(100001, MenuSceneController.current.characterModel.modelId);
        // A scene fader covers the boot and is gone after one second.
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<SceneFader>());
        Run("wait 1");
        Assert.Null(UnityEngine.Object.FindObjectOfType<SceneFader>());
        // Clicking a name that is not on screen answers with "no" and the name.
        Assert.Equal("no nosuchthing", Run("click nosuchthing"));
        Assert.Contains("button startGameBtn", RunHost("show\n"));
    }

    [Fact]
    public void ButtonsOpenTheirScreensOverTheMenu()
    {
        foreach (var (btn, scene) in new[] { ("settingBtn", "SettingScene"), ("equipmentBtn", "EquipmentScene"),
            ("skinBtn", "SkinScene"), ("supplyBtn", "SupplyScene"), ("iapCoinBtn", "IapCoinScene") })
        {
            Run("click " + btn);
            Assert.True(SceneManager.GetSceneByName(scene).isLoaded, scene);
            Run("click backBtn"); // touches are still blocked
            Assert.True(SceneManager.GetSceneByName(scene).isLoaded, scene);
            // After half a second touches are accepted, and backBtn closes the screen.
            Run("wait 0.5");
            Run("click backBtn");
            Assert.False(SceneManager.GetSceneByName(scene).isLoaded, scene);
            Assert.Contains("button startGameBtn", Show());
        }
        int shown = Social.leaderboardShown;
        Run("click leaderBorardBtn");
        Assert.Equal(shown + 1, Social.leaderboardShown);

        Run("click startGameBtn"); // the tutorial first
        Assert.True(SceneManager.GetSceneByName("MainScene").isLoaded);
        // The guide is not complete, so the start button opens MainScene at stage 10000, level 1.
        Assert.Equal((10000, 1), (UserData.current.stageInUse, UserData.current.stageLevel));
        GameHost.Boot();
        // After a reboot with the guide marked done, the same button opens StageScene.
        Guider.current.flag.completeGuide = true;
        Run("click startGameBtn");
        Assert.True(SceneManager.GetSceneByName("StageScene").isLoaded);
    }

    [Fact]
    public void AdsGiveCoinsAndCountDown()
    {
        AndroidActivity.videoFails = true;
        Run("click adsBtn");
        // A failed video gives no coins and keeps all 10 charges.
        Assert.Equal(("0", "10x"), (Label("coinLabel"), Label("adsCntLabel")));
        AndroidActivity.videoFails = false;
        Run("wait 0.5");
        Run("click adsBtn");
        // A watched video gives 200 coins, spends a charge and starts a two-hour countdown.
        Assert.Equal(("200", "9x", "02:00:00"), (Label("coinLabel"), Label("adsCntLabel"), Label("adsTimeLabel")));
        Run("wait 1");
        Assert.Equal("01:59:59", Label("adsTimeLabel"));
        Run("wait 1");
        Assert.Equal("01:59:58", Label("adsTimeLabel"));
        Engine.Run(7198, 0.5f); // one charge back every 7200 s of play
        // The 2 s waited plus 7198 s run make the full 7200 s, so the charge is back, the count is
        // full and the timer label is gone.
        Assert.Equal("10x", Label("adsCntLabel"));
        Assert.Null(Label("adsTimeLabel"));

        UserData.current.adsCnt = 1;
        Run("click adsBtn");
        // Spending the last charge hides the ads button.
        Assert.DoesNotContain("button adsBtn", Show());
        Assert.Equal("0x", Label("adsCntLabel"));
    }

    [Fact]
    public void ChargesEarnedWhileClosedAreAddedAtStart()
    {
        var ud = UserData.current;
        double now = Utils.dateToTotalSeconds(DateTime.Now);
        (ud.adsCnt, ud.adsCdStartTime) = (5, now - 2 * 7200 - 100);
        GameHost.Boot();
        Assert.Equal("7x", Label("adsCntLabel"));
        Assert.StartsWith("01:58:", Label("adsTimeLabel"));
        (ud.adsCnt, ud.adsCdStartTime) = (9, now - 3 * 7200);
        // Nine charges plus three elapsed periods would make 12, but the count stops at 10.
        GameHost.Boot();
        Assert.Equal("10x", Label("adsCntLabel"));
    }

    [Fact]
    public void EscapeAsksBeforeQuitting()
    {
        Run("key Escape");
        Assert.Contains("button confirmBtn", Show());
        Run("click cancelBtn");
        Assert.DoesNotContain("button confirmBtn", Show());
        Run("key Escape");
        Run("click confirmBtn");
        Assert.True(Engine.quitRequested);
        // The separate process quits on confirm before it reads show, so it prints nothing.
        Assert.Equal("", RunHost("key Escape\nclick confirmBtn\nshow\n"));
    }
}
