/*
 * Plays stages as a player past the tutorial: a stage loads its scene, fog and character; the
 * joystick walks and runs; generators repair while the character stands close and open the exit
 * door once all are done; and repair time depends on level and skin. The InPlay helpers read
 * positions and the repair bar from GameHost.Show lines and steer with the joystick, whose frame
 * centre is at (140, 110). WalkTo assumes a walk speed of 5.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FoW;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayTests : GameTest
{
    // A player past the tutorial picks the first stage at this level in StageScene.
    static MainSceneController StartStage(int level)
    {
        // With highLevel one below, the offered level is the one asked for, so selectBtn starts
        // that level.
        UserData.current.stageList[0].highLevel = level - 1;
        OpenStages();
        Run("click selectBtn");
        // Unlike GameTest.StartStage, this returns at once, before play has begun, so the tests
        // wait 2 s themselves.
        return MainSceneController.current;
    }

    [Fact]
    public void StageLoadsAndStarts()
    {
        UserData.current.headEquip = 500004; // hp 10
        var c = StartStage(2);
        Assert.Equal("Abandoned Factory", Label("stageNameLabel"));
        Assert.Null(Label("timeLabel"));
        Run("wait 2");
        Assert.True(SceneManager.GetSceneByName("Stage_11002").isLoaded);
        Assert.True(c.isNightStage && Camera.main.GetComponent<FogOfWar>().enabled);
        Assert.Equal(7f, c.character.GetComponent<FogOfWarUnit>().radius);
        Assert.Equal(new Vector3(0, 0, 0), InPlay.Me);
        Assert.Equal(210, c.character.hp);
        Assert.Equal("bar hpBar: 1.00", Show().Find(l => l.StartsWith("bar hpBar")));
        Assert.Equal(3, InPlay.All("Generator").Distinct().Count());
        Assert.True(c.sr != null && c.mr != null && c.isGaming);
        Assert.Equal("00:00", Label("timeLabel"));
        Run("wait 2");
        Assert.Equal("00:02", Label("timeLabel"));
        c.character.hurt(42, null); // an enemy's hit and kill
        c.addScore(15);
        // Losing 42 of 210 hp leaves 168, which is 0.80 of the bar.
        Assert.Contains("bar hpBar: 0.80", Show());
        Assert.Equal("15", Label("scoreLabel"));
    }

    [Fact]
    public void MovingAndRunning()
    {
        StartStage(1);
        Run("wait 2");
        var cam = Camera.main.transform;
        Run("touch joyStick 340 110"); // right of the frame at (140, 110)
        Run("wait 0.9");
        Assert.Equal(5, InPlay.Me.x, 0.2);
        Assert.Equal(InPlay.Me.x, cam.position.x, 0.2); // a frame behind
        Run("press runTap");
        Run("wait 10.9"); // runs 10 s at 8, then walks
        Assert.Equal(90, InPlay.Me.x, 0.3);
        Assert.Equal(30, cam.position.x); // moveLimit.xMax
        Run("release runTap");
        Run("wait 2.9"); // walking, 3 s of running back
        Run("press runTap");
        Run("wait 3.9");
        Run("release joyStick");
        // After the release, 3 s of walking at 5 earn back 3 s of running at 8, and the last
        // second is walking again: 90 + 15 + 24 + 5 = 134.
        Assert.Equal(90 + 5 * 3 + 8 * 3 + 5 * 1, InPlay.Me.x, 0.5);
        var stop = InPlay.Me;
        Run("wait 1");
        // With the joystick released, the character stays where it stopped.
        Assert.Equal(stop, InPlay.Me);
        InPlay.WalkTo(stop + new Vector3(0, 0, 10), 5); // up the screen: away from the camera
        Assert.Equal(stop.x, InPlay.Me.x, 0.1);
        // The drag points straight up the screen, so only z changes, by the 10 units less the 5
        // kept as the stop.
        Assert.Equal(stop.z + 5, InPlay.Me.z, 0.3);
        Assert.Equal(0, InPlay.Me.y);
    }

    [Fact]
    public void GeneratorRepairedAndDoorOpened()
    {
        var c = StartStage(1);
        Run("wait 2");
        InPlay.Tough();
        Assert.Contains(Show(), l => l.StartsWith("object EdgeIndicator_Generator"));
        Assert.DoesNotContain(Show(), l => l.StartsWith("object EdgeIndicator_VictoryPoint"));
        var gens = InPlay.All("Generator").OrderBy(g => g.magnitude).ToList();
        InPlay.WalkTo(gens[0], 5.5f);
        Run("wait 1");
        Assert.Equal(0, c.generators.Sum(g => g.elapsed)); // 5 or more away
        InPlay.WalkTo(gens[0], 4);
        Run("wait 5");
        Assert.Equal(0.5, InPlay.Bar().Value, 0.05); // 10 s at level 1
        Run("wait 5.2");
        // The bar is gone once the repair is done.
        Assert.Null(InPlay.Bar());
        var door = GameObject.FindGameObjectWithTag("Door").transform.GetChild(0).gameObject;
        InPlay.WalkTo(gens[1], 4);
        Run("wait 10.2");
        // Two repaired generators leave the door's first child inactive; the third turns it on.
        Assert.False(door.activeSelf);
        InPlay.WalkTo(gens[2], 4);
        Run("wait 10.2");
        Assert.True(door.activeSelf);
        // With every generator repaired, no generator indicator remains, and the exit's indicator,
        // absent before, now shows.
        Assert.DoesNotContain(Show(), l => l.StartsWith("object EdgeIndicator_Generator"));
        InPlay.WalkTo(InPlay.Me + new Vector3(0, 0, 30), 5);
        Assert.True(InPlay.All("EdgeIndicator_VictoryPoint")[0].y < 0); // behind the camera: bottom edge
        var exit = InPlay.All("VictoryPoint")[0];
        // At 3.4 from the exit the stage is still ongoing; at 2 it is won and nextBtn shows.
        InPlay.WalkTo(exit, 3.4f);
        Assert.Equal(kGameStatus.ongoing, c.stageStatus);
        InPlay.WalkTo(exit, 2);
        Assert.Contains("button nextBtn", Show());
        var at = InPlay.Me;
        Run("touch joyStick 340 110");
        // Once the stage has ended, the joystick no longer moves the character.
        Assert.Equal(at, InPlay.Me);
    }

    [Fact]
    public void RepairTimeFollowsLevelAndMechanic()
    {
        UserData.current.skinInUse = 100002; // mechanic 10
        var c = StartStage(5);
        Run("wait 2");
        Assert.True(SceneManager.GetSceneByName("Stage_11001").isLoaded);
        Assert.False(c.isNightStage || Camera.main.GetComponent<FogOfWar>().enabled);
        // At level 5 each repair takes 10 + 3 = 13 s, cut by the mechanic skin's 10% to 11.7 s.
        Assert.All(c.generators, g => Assert.Equal((10 + 3) * 0.9f, g.duration, 0.001));
    }
}

// Host helpers of the play tests: where objects stand, the repair bar, walking with the joystick.
static class InPlay
{
    static readonly CultureInfo inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// Fields 3 to 5 of each space-split line are x, y and z; every object with that name is
    /// returned, in the order Show lists them.
    /// </summary>
    public static List<Vector3> All(string name) =>
        GameHost.Show().Where(l => l.StartsWith("object " + name + " at ")).Select(l => l.Split(' '))
            .Select(a => new Vector3(float.Parse(a[3], inv), float.Parse(a[4], inv), float.Parse(a[5], inv))).ToList();

    /// <summary>
    /// Indexing [0] throws when no Character line is shown.
    /// </summary>
    public static Vector3 Me => All("Character")[0];

    /// <summary>
    /// Null when no repair bar is shown, both before a repair starts and after it ends.
    /// </summary>
    public static float? Bar() =>
        GameHost.Show().Where(l => l.StartsWith("bar GeneratorProgress")).Select(l => (float?)float.Parse(l.Split(' ')[2], inv)).FirstOrDefault();

    // Drags the joystick towards `to` (screen up is +z) at walk speed and lets go `stop` short of it.
    public static void WalkTo(Vector3 to, float stop)
    {
        // y is dropped so only the ground direction counts; the drag is 200 pixels from the frame
        // centre, with screen x as world x and screen y as world z.
        var d = to - Me;
        d.y = 0;
        var drag = d.normalized * 200;
        GameHost.Run(string.Format(inv, "touch joyStick {0} {1}", 140 + drag.x, 110 + drag.z));
        // The wait is the distance to cover at speed 5, less 0.1 s; a 10-unit walk with stop 5
        // waits 0.9 s.
        GameHost.Run(string.Format(inv, "wait {0}", (d.magnitude - stop) / 5 - 0.1f));
        GameHost.Run("release joyStick");
    }

    // Enemies have their own tests: here the character outlasts them.
    public static void Tough()
    {
        var ch = MainSceneController.current.character;
        // Both are set, so hp never ends up above hpMax.
        ch.hpMax = ch.hp = 100000;
    }

    // The door opens once the generators are repaired; the character then stands in it.
    public static void EnterDoor()
    {
        var c = MainSceneController.current;
        // Setting elapsed to duration completes every repair; the half-second wait lets the door
        // open before the character is placed on the victory point.
        foreach (var g in c.generators) g.elapsed = g.duration;
        GameHost.Run("wait 0.5");
        c.character.transform.position = c.vp.transform.position;
    }

    /// <summary>
    /// The name of the first root object whose name starts with GuidePanel_, or null.
    /// </summary>
    public static string Panel() => Engine.Roots().Select(g => g.name).FirstOrDefault(n => n.StartsWith("GuidePanel_"));
}
