/*
 * Sets up runs on stage 11000 level 1 and checks enemy behaviour in them: wave limits, chasing,
 * melee and ranged hits, freezing, slows and damage over time, deaths and the combo. Play.Start
 * goes through the menu, gives every inventory prop a count and, when quiet, stops the enemy
 * points and the supply rabbit so that only enemies placed by Play.Spawn act. Each test then
 * advances time with Run or Engine.Run and reads hp, speed, labels and child counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Play on stage 11000, level 1, started through the menu and the stage list.
public static class Play
{
    public static MainSceneController C => MainSceneController.current;

    // Props are given before the run; quiet stops the enemy points and the supply rabbit.
    public static MainSceneController Start(bool quiet = true, int props = 1)
    {
        foreach (var p in UserData.current.inventoryList) p.cnt = props;
        GameTest.StartStage();
        if (quiet)
        {
            // Without this the enemy points would add waves that change hp and counts the tests
            // check.
            foreach (var p in C.enemyPoints) p.stopSpawn();
            C.sr.stopSupply();
        }
        return C;
    }

    // An enemy as EnemyPoint makes one.
    public static Enemy Spawn(int type, float x, float z)
    {
        // The prefab is instantiated under enemyNode and placed on the ground plane at y 0; the
        // type is set right after, before the enemy's next frame.
        var go = (GameObject)Object.Instantiate(Resources.Load("Prefab/Enemy"));
        CommonUI.addChild(C.enemyNode, go);
        go.transform.position = new Vector3(x, 0, z);
        var e = go.GetComponent<Enemy>();
        e.enemyType = type;
        return e;
    }

    /// <summary>
    /// Only root objects are counted, which is where the skill bullets checked below end up.
    /// </summary>
    public static int Count(string name) => Engine.Roots().Count(g => g.name == name);
}

public class EnemyTests : GameTest
{
    [Fact]
    public void WaveIsCappedAtEnemyNumMax()
    {
        var c = Play.Start(quiet: false);
        // At level 1 this gives 15 + 5 * 2 / 2 = 20.
        Assert.Equal(20, c.enemyNumMax); // 15 + 5 * (level + 1) / 2
        // The 19 enemies stand near x 200, far from the points, so exactly one slot is left and
        // spawned enemies are told apart by x below 100.
        for (int i = 0; i < 19; i++) Play.Spawn(1, 200, 200 + i);
        // 7.5 s in 0.25 s steps stays under the 8 s first delay, so nothing is spawned yet.
        Engine.Run(7.5f, 0.25f);
        Assert.Equal(19, c.enemyNode.transform.childCount);
        Engine.Run(1, 0.25f); // the first waves, after firstDelay 8 s
        var spawned = c.enemyNode.GetComponentsInChildren<Enemy>().Where(e => e.transform.position.x < 100).ToList();
        Assert.Single(spawned);
        Assert.Contains(c.enemyPoints, p => Vector3.Distance(p.transform.position, spawned[0].transform.position) < 6);
        // After game over the remaining enemies are removed within the 30 s run.
        c.gameOver();
        Engine.Run(30, 0.25f);
        Assert.Equal(0, c.enemyNode.transform.childCount);
    }

    [Fact]
    public void EnemyChasesHitsAndIsKilled()
    {
        var c = Play.Start();
        var e = Play.Spawn(1, 6, 0);
        var far = Play.Spawn(2, 0, -12);
        Run("wait 0.1");
        Assert.Equal((100, 10, 2f, 3.5f, 10, 5), (e.hp, e.attackPower, e.attackRange, e.moveSpeed, e.score, e.dropCoin));
        Assert.Equal(Enemy.kMoveMode.jump, far.moveMode);
        Run("wait 1");
        Assert.True(e.transform.position.x < 3);
        Run("wait 1.5");
        // One melee hit of attack power 10 takes hp from 200 to 190.
        Assert.Equal(190, c.character.hp);

        Run("click propIcon 1"); // the bomb: 100 within 15
        Assert.True(e.isDying);
        Assert.Equal("Die", e.model.lastAction);
        Assert.Equal("10", Label("scoreLabel"));
        Assert.Equal(1, c.combo);
        Assert.Equal(50, far.hp);
        Assert.True(far.isHurting);
        Assert.Equal("Hurt", far.model.lastAction);
        var coin = c.supplyNode.GetComponentInChildren<Supply>();
        // The dropped coin is supply 220008 carrying the enemy's dropCoin of 5.
        Assert.Equal((220008, 5), (coin.info.supplyId, (int)coin.extra));
        Run("wait 2");
        // The destroyed enemy compares equal to null through the engine's Object equality.
        Assert.True(e == null);
        Assert.False(far.isHurting);

        Run("touch joyStick 240 100"); // walk right, onto the coin
        Run("wait 0.4");
        Run("release joyStick");
        Assert.Equal(5, UserData.current.coin);
        Assert.Equal("+5", Label("numLabel"));
    }

    [Fact]
    public void BulletEnemyShootsFromRange()
    {
        var c = Play.Start();
        var e = Play.Spawn(3, -10, 0);
        Run("wait 1");
        // A ranged enemy stays at its spot, within 1 of x -10, and attacks with bullets instead.
        Assert.Equal(-10, e.transform.position.x, 1);
        Assert.Equal(1, Play.Count("Skill_Bullet(Clone)"));
        Run("wait 3");
        Assert.Equal(192, c.character.hp);
    }

    [Fact]
    public void FrozenEnemyNeitherMovesNorAttacks()
    {
        var c = Play.Start();
        var melee = Play.Spawn(1, 5, 0);
        var gun = Play.Spawn(3, -9, 0);
        Run("click propIcon 2"); // the freeze: 10 within 10, every enemy frozen for 3 s
        // The freeze deals 10 to each enemy in reach, leaving 90 and 70.
        Assert.Equal((90, 70), (melee.hp, gun.hp));
        var at = melee.transform.position;
        Run("wait 2.5");
        Assert.True(melee.isFrozen() && gun.isFrozen());
        Assert.Equal(at, melee.transform.position);
        Assert.Equal(200, c.character.hp);
        Assert.Equal(0, Play.Count("Skill_Bullet(Clone)"));
        Run("wait 1");
        Assert.False(melee.isFrozen());
        // When the 3 s freeze ends the agent's speed is back to the type's 3.5.
        Assert.Equal(3.5f, melee.agent.speed);
        Run("wait 2");
        Assert.True(melee.transform.position.x < at.x);
        Assert.True(c.character.hp < 200);
    }

    [Fact]
    public void SlowAndDamageOverTime()
    {
        Play.Start();
        var e = Play.Spawn(1, 30, 0);
        Run("wait 0.1");
        var d = new GameObject("Debuff").AddComponent<Debuff>();
        d.transform.parent = e.findEnemyBody();
        d.target = e;
        d.moveSlow = 0.5f;
        d.dotDamage = 7;
        d.dotCycle = 1;
        d.totalTime = 2.5f;
        Run("wait 0.1");
        // A moveSlow of 0.5 halves 3.5 to 1.75.
        Assert.Equal(1.75f, e.agent.speed);
        var weaker = new GameObject("Debuff").AddComponent<Debuff>();
        weaker.transform.parent = e.findEnemyBody();
        weaker.target = e;
        weaker.debuffName = "Weaker";
        weaker.moveSlow = 0.2f;
        weaker.totalTime = 1;
        Run("wait 0.1");
        // The weaker slow of 0.2 would give 2.8, so only the strongest active slow sets the speed.
        Assert.Equal(1.75f, e.agent.speed); // the stronger slow holds, also once the weaker ends
        Run("wait 1");
        Assert.Equal(1.75f, e.agent.speed);
        Run("wait 1.1");
        // About 2.3 s after the debuff was added, two ticks of 7 at a 1 s cycle leave 100 - 14 =
        // 86.
        Assert.Equal(86, e.hp);
        Run("wait 0.5");
        // After totalTime 2.5 the debuff ends, the speed is restored and the list is emptied.
        Assert.Equal(3.5f, e.agent.speed);
        Assert.Empty(e.debuffList);
    }

    [Fact]
    public void KillsBuildTheCombo()
    {
        var c = Play.Start(props: 2);
        // Ten enemies in a row at z 10 are all within the bomb's reach, so one bomb kills ten at
        // once.
        for (int i = 0; i < 10; i++) Play.Spawn(1, i - 5, 10);
        Run("click propIcon 1");
        Assert.Equal((10, 10), (c.combo, c.highCombo));
        Assert.Equal("10", Label("comboLabel"));
        Assert.True(c.character.nameBoard.emotion.activeSelf);
        Run("wait 2.8");
        Assert.Equal("10", Label("comboLabel"));
        Run("wait 0.4");
        // The combo times out about 3 s after the last kill, hiding the label and resetting the
        // combo to 0.
        Assert.Null(Label("comboLabel"));
        Assert.Equal(0, c.combo);

        Run("wait 7");
        Play.Spawn(1, 0, 10);
        Run("click propIcon 1");
        // A later single kill starts a new combo of 1 while highCombo keeps 10, and a combo of 1
        // shows no label.
        Assert.Equal((1, 10), (c.combo, c.highCombo));
        Assert.Null(Label("comboLabel"));
    }
}
