/*
 * Checks that saved progress is read back by a new process: the test changes data in-process,
 * saves it and reboots, then compares a tour of every screen against the same tour run through
 * RunHost. A corrupt save file and cleanAllCache each leave a new player with 10 ad charges and no
 * coins.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class SaveTests : GameTest
{
    // A player's look at every screen that shows what is saved.
    const string Tour = "show\nclick startGameBtn\nwait 0.5\nshow\ncenter Frozen Harbor\nshow\nclick challengeNode\nshow\n"
        + "click backBtn\nwait 0.5\nclick skinBtn\nwait 0.5\nshow\nclick backBtn\nclick supplyBtn\nwait 0.5\nshow\n"
        + "click backBtn\nclick equipmentBtn\nwait 0.5\nshow\nclick backBtn\nclick settingBtn\nwait 0.5\nshow\n";

    /// <summary>
    /// The countdown label ticks between the two runs, so it is left out of the comparison.
    /// </summary>
    static string[] Lines(string output) =>
        output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Where(l => !l.StartsWith("label adsTimeLabel")).ToArray();

    [Fact]
    public void ProgressSurvivesARestart()
    {
        Run("click adsBtn");
        Run("wait 0.5");
        Run("click settingBtn");
        Run("wait 0.5");
        Run("toggle soundToggle");
        Run("click backBtn");
        var ud = UserData.current;
        ud.coin += 4800;
        ud.medal = 12;
        ud.stageList[1].unlock = true;
        ud.stageList[0].highLevel = 2;
        ud.stageList[0].getChallengeInfo(2).completeLv = 2;
        ud.skinList[1].unlock = true;
        ud.skinInUse = ud.skinList[1].skinId;
        ud.supplyList[0].level = 3;
        ud.inventoryList[0].cnt = 4;
        ud.headEquip = 500004;
        // Both the user data and the guide flag are written before the in-process reboot, so the
        // separate process reads the same files.
        ud.saveIntoFile();
        Guider.current.flag.completeGuide = true;
        Guider.current.serialize();
        GameHost.Boot();
        var before = Lines(string.Join("\n", Tour.Split('\n').Select(Run)));

        string restarted = RunHost(Tour);
        Assert.Equal(before, Lines(restarted));
        // The 5000 coins are the 200 from the ad plus the 4800 added.
        foreach (var line in new[] { "label adsCntLabel: 9x", "label coinLabel: 5000", "label stageLevelLabel: Lv. 3", "label levelLabel: 2",
            "button selectBtn", "label medalLabel: 12/10", "label nameLabel: Engineer", "label levelLabel: Lv. 3",
            "label inventoryCntLabel: 4", "toggle soundToggle: off" })
            Assert.Contains(line, before);
        // The restarted process still shows the cooldown, a few seconds into its two hours.
        Assert.Contains("label adsTimeLabel: 01:59:5", restarted);
    }

    [Fact]
    public void ACorruptSaveIsDropped()
    {
        Run("click adsBtn");
        string path = UserData.current.getFilePath();
        File.WriteAllText(path, "not a save");
        string screen = RunHost("show\n");
        // Unreadable content makes the game start as a new player and delete the file.
        Assert.Contains("label adsCntLabel: 10x\nlabel coinLabel: 0", screen);
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void CleanAllCacheDeletesTheSave()
    {
        Run("click adsBtn");
        AppDelegate.cleanAllCache();
        Assert.False(File.Exists(UserData.current.getFilePath()));
        Assert.Contains("label adsCntLabel: 10x\nlabel coinLabel: 0", RunHost("show\n"));
    }
}
