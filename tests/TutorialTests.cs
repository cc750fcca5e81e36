/*
 * Plays the first-run tutorial on Stage_10000, where each guide panel stops time until its okBtn
 * is pressed. It checks that the panels come in a fixed order with set delays, and that the guide
 * flag is set by a win but not by a loss.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>
    /// Asserts that the named guide panel is the one open and time is stopped, dismisses it, and
    /// confirms no panel remains.
    /// </summary>
    static void Ok(string panel)
    {
        Assert.Equal("GuidePanel_" + panel + "(Clone)", InPlay.Panel());
        Assert.Equal(0, Time.timeScale);
        Run("click okBtn");
        Assert.Null(InPlay.Panel());
    }

    [Fact]
    public void StepsInOrderUpToAWin()
    {
        Run("click startGameBtn");
        Run("wait 2.4"); // the fade, then 1 s of play
        Assert.True(SceneManager.GetSceneByName("Stage_10000").isLoaded);
        Assert.Null(InPlay.Panel());
        Run("wait 0.3");
        var time = Label("timeLabel");
        Run("wait 2");
        // The timer label does not change for 2 s while the JoyStick panel waits, because time is
        // stopped.
        Assert.Equal(time, Label("timeLabel"));
        Ok("JoyStick");
        Run("wait 9");
        Assert.DoesNotContain(Show(), l => l.StartsWith("object Enemy") || l.StartsWith("object Supply"));
        // Generators sorted by distance from the origin; walking to the nearest one brings up the
        // Generator panel.
        var gens = InPlay.All("Generator").OrderBy(g => g.magnitude).ToList();
        InPlay.WalkTo(gens[0], 0);
        Ok("Generator");
        Run("wait 1.8");
        Assert.Null(InPlay.Panel());
        Run("wait 0.3");
        // The Enemy panel comes 2.1 s after the Generator one, and the Supply panel 8.1 s after
        // that, once enemies exist.
        Ok("Enemy");
        Run("wait 7.8");
        Assert.Null(InPlay.Panel());
        Run("wait 0.3");
        Ok("Supply");
        Assert.Contains(Show(), l => l.StartsWith("object Enemy"));
        InPlay.WalkTo(gens[1], 4);
        Run("wait 10.2");
        InPlay.WalkTo(gens[2], 4);
        Run("wait 10.2");
        Ok("Door");
        InPlay.WalkTo(InPlay.All("VictoryPoint")[0], 2);
        Assert.Contains("button nextBtn", Show());
        Assert.True(Guider.current.flag.completeGuide);
        // Once the guide is complete, starting a game opens stage selection.
        Assert.Contains("button selectBtn", RunHost("click startGameBtn\nwait 1\nshow\n"));
    }

    [Fact]
    public void LosingStopsTheSteps()
    {
        Run("click startGameBtn");
        Run("wait 3");
        Ok("JoyStick");
        InPlay.WalkTo(InPlay.All("Generator").OrderBy(g => g.magnitude).First(), 0);
        Ok("Generator");
        Run("wait 1");
        var ch = MainSceneController.current.character;
        ch.hurt(ch.hp, null); // an enemy's last hit
        // After the loss, retrying restarts from the JoyStick panel, leaves the flag unset and
        // keeps three generators; entering the door still wins and sets the flag.
        Run("click retryBtn"); // the run is lost; the tutorial starts over
        Run("wait 1.2");
        Ok("JoyStick");
        Run("wait 3");
        Assert.Null(InPlay.Panel());
        Assert.False(Guider.current.flag.completeGuide);
        Assert.Equal(3, InPlay.All("Generator").Count); // the retried stage can still be won
        InPlay.EnterDoor();
        Run("wait 0.5");
        Assert.Contains("button nextBtn", Show());
        Assert.True(Guider.current.flag.completeGuide);
    }
}
