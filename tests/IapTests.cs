/*
 * Checks buying with real money through the game's purchase flow: an Android coin pack paid
 * through AndroidActivity, and an iPhone stage unlock and restore through FakeStore. Each test
 * boots the game in the base constructor and then drops the store service, so a purchase can only
 * succeed once the test opens the store or queues a payment. A failed purchase shows its reason in
 * the OSD label and changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class IapTests : GameTest, IDisposable
{
    // The store service starts anew with each test, as at an app start.
    public IapTests() { Dispose(); }

    /// <summary>
    /// Runs from the constructor, after the base constructor has booted the game, and again when
    /// xUnit disposes the test, so neither the store nor the controller's static instance carries
    /// over between tests.
    /// </summary>
    public void Dispose()
    {
        FakeStore.Close();
        typeof(IapController).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    [Fact]
    public void BuysACoinPackOnAndroidOnlyWhenPaid()
    {
        Run("click iapCoinBtn");
        Run("wait 1");
        var screen = Show();
        Assert.Equal(new[] { "Handful of Coins", "Bag of Coins", "Chest of Coins", "Vault of Coins" },
            screen.Where(l => l.StartsWith("label nameLabel: ")).Select(l => l.Substring(17)));
        Assert.Equal(new[] { "1200", "6300", "13200", "28800" },
            screen.Where(l => l.StartsWith("label coinLabel: ")).Skip(1).Select(l => l.Substring(17)));
        Assert.Equal("￥6.00", Label("priceLabel"));

        // No payment is queued, so this buy fails and coins stay at 0; after PayNext the next pay
        // call succeeds and adds the first pack's 1200.
        Run("click buyBtn");
        Assert.Equal("purchase failed, id = com.game.item2200081", Label("OSD"));
        Assert.Equal(0, UserData.current.coin);

        AndroidActivity.PayNext();
        Run("click buyBtn");
        Assert.Equal(1200, UserData.current.coin);
        Assert.Equal("1200", Label("coinLabel"));
        Assert.Contains(AndroidActivity.calls, c => c == "pay");
        Run("click backBtn");
        Assert.DoesNotContain("button buyBtn", Show());
        // A separate process on the same data folder shows the 1200, so the purchase was saved.
        Assert.Contains("label coinLabel: 1200", RunHost("show\n"));
    }

    [Fact]
    public void UnlocksAStageThroughTheStoreOnIPhone()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        OpenStages();
        Run("center Frozen Harbor");
        Run("click iapUnlockBtn");
        // Before FakeStore.Open and init, the iPhone path has no store, so the unlock button
        // reports that instead of buying.
        Assert.Equal("purchase failed, iap not initialized", Label("OSD"));

        FakeStore.Open(new Dictionary<string, string> { { "com.game.item12000", "$1.99" } });
        IapController.current.init();
        // Centring another stage and then this one again refreshes the unlock panel, so it shows
        // the store's price.
        Run("center Night City");
        Run("center Frozen Harbor");
        Assert.Equal("$1.99", Label("iapUnlockPriceLabel"));
        Run("wait 2");
        Run("click iapUnlockBtn");
        Assert.Equal("purchase failed, id = com.game.item12000", Label("OSD"));
        Assert.False(UserData.current.stageList[1].unlock);

        FakeStore.PayNext();
        Run("click iapUnlockBtn");
        Assert.True(UserData.current.stageList[1].unlock);
        Assert.Contains("button selectBtn", Show());
        Assert.DoesNotContain("button iapUnlockBtn", Show());
        // The stage unlock is paid through the store, not with coins.
        Assert.Equal(0, UserData.current.coin);
    }

    [Fact]
    public void RestoreWithNothingToRestoreChangesNothing()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        FakeStore.Open(new Dictionary<string, string> { { "com.game.item12000", "$1.99" } });
        Run("click settingBtn");
        Run("wait 1");
        Run("click restoreBtn");
        Assert.Equal(0, UserData.current.coin);
        // With nothing bought, only the first stage and the first skin are unlocked, as they are
        // for a new player.
        Assert.Equal(new[] { true, false, false }, UserData.current.stageList.Select(s => s.unlock));
        Assert.Equal(new[] { true, false, false }, UserData.current.skinList.Select(s => s.unlock));
    }
}
