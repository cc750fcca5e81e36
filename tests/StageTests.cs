/*
 * Opens the stage screen with OpenStages after seeding UserData.current. It then checks the stage
 * list, how far the level can be stepped, coin unlocking, and the medal-paid coin stage, including
 * which scene is loaded afterwards.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests : GameTest
{
    /// <summary>
    /// For each ChallengeItem under the challenge node, in child order, reports whether its
    /// completion sprite is shown.
    /// </summary>
    static bool[] Markers() =>
        Object.FindObjectOfType<StageSceneController>().challengeNode.GetComponentsInChildren<ChallengeItem>()
            .Select(c => c.completeSp.enabled).ToArray();

    [Fact]
    public void SelectsAStageAndALevelWithinBounds()
    {
        var first = UserData.current.stageList[0];
        first.highLevel = 3;
        first.getChallengeInfo(1).completeLv = 4;
        first.getChallengeInfo(2).completeLv = 2;
        // Stage 13000 is shown first as Night City, which is still locked, so selectBtn is absent.
        UserData.current.stageInUse = 13000;
        OpenStages();
        var screen = Show();
        foreach (var name in new[] { "Abandoned Factory", "Frozen Harbor", "Night City" })
            Assert.Contains("button " + name, screen);
        Assert.Equal("Night City", Label("nameLabel"));
        Assert.Equal("8000", Label("coinUnlockPriceLabel"));
        Assert.Equal("￥18.00", Label("iapUnlockPriceLabel"));
        Assert.DoesNotContain("button selectBtn", screen);

        Run("center Abandoned Factory");
        Assert.Equal("Lv. 4", Label("stageLevelLabel"));
        // Substring(18) drops "label levelLabel: " (6 + 10 + 2 characters), leaving each
        // challenge's completeLv: 4, 2, 0.
        Assert.Equal(new[] { "4", "2", "0" }, Show().Where(l => l.StartsWith("label levelLabel")).Select(l => l.Substring(18)));
        Assert.Equal(new[] { true, false, false }, Markers());
        // Lv. 4 is the top here, one above highLevel 3. The fourth lvDown press from 4 stays at
        // the floor of Lv. 1.
        Run("click lvUpBtn");
        Assert.Equal("Lv. 4", Label("stageLevelLabel"));
        for (int i = 0; i < 4; i++) Run("click lvDownBtn");
        Assert.Equal("Lv. 1", Label("stageLevelLabel"));
        // A marker is set when a challenge's completeLv is at least the shown level. At Lv. 1 that
        // holds for 4 and 2; at Lv. 3 it holds only for 4.
        Assert.Equal(new[] { true, true, false }, Markers());
        Run("click lvUpBtn");
        Run("click lvUpBtn");
        Assert.Equal(new[] { true, false, false }, Markers());

        Run("click selectBtn");
        Assert.True(SceneManager.GetSceneByName("MainScene").isLoaded);
        Assert.Equal(11000, UserData.current.stageInUse);
        // Two lvUp presses from Lv. 1 make Lv. 3, and 11000 is Abandoned Factory.
        Assert.Equal(3, UserData.current.stageLevel);
        Assert.Equal("Abandoned Factory", Label("stageNameLabel"));
    }

    [Fact]
    public void UnlocksWithCoinsOnlyWhenThereAreEnough()
    {
        // 5000 is below Night City's 8000. Frozen Harbor then costs 3000 and leaves 2000.
        UserData.current.coin = 5000;
        OpenStages();
        Run("center Night City");
        Run("click coinUnlockBtn");
        Assert.Contains("button okBtn", Show());
        Assert.Equal("5000", Label("coinLabel"));
        Assert.False(UserData.current.stageList[2].unlock);
        Run("click okBtn");
        Assert.DoesNotContain("button okBtn", Show());

        Run("center Frozen Harbor");
        Run("click coinUnlockBtn");
        Assert.Contains("button selectBtn", Show());
        Assert.DoesNotContain("button coinUnlockBtn", Show());
        Assert.Equal("2000", Label("coinLabel"));
        Assert.Contains("label coinLabel: 2000", RunHost("show\n"));

        // Back to the menu, which skips its fade-in this time.
        Run("click backBtn");
        Assert.Contains("button startGameBtn", Show());
        // Returning from the stage screen brings the menu back with no SceneFader object.
        Assert.Null(Object.FindObjectOfType<SceneFader>());
    }

    [Fact]
    public void ChallengePanelSpendsTenMedalsOnTheCoinStage()
    {
        // With 9 medals, one short of 10, the coin stage spends nothing and StageScene stays
        // loaded.
        UserData.current.medal = 9;
        OpenStages();
        Run("click challengeNode");
        Assert.Equal("9/10", Label("medalLabel"));
        Run("click coinStageBtn");
        Assert.Equal(9, UserData.current.medal);
        Assert.True(SceneManager.GetSceneByName("StageScene").isLoaded);

        UserData.current.medal = 12;
        // Removes the panel left from the refused attempt before the challenge node opens a new
        // one.
        Object.Destroy(Object.FindObjectOfType<ChallengePanel>().gameObject);
        Run("click challengeNode");
        Assert.Equal("12/10", Label("medalLabel"));
        Run("click coinStageBtn");
        // 12 minus 10 leaves 2, and the coin stage is 10001 at level 1.
        Assert.Equal(2, UserData.current.medal);
        Assert.Equal(10001, UserData.current.stageInUse);
        Assert.Equal(1, UserData.current.stageLevel);
        Assert.True(SceneManager.GetSceneByName("MainScene").isLoaded);
    }
}
