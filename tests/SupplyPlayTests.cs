/*
 * Starts a stage with Play.Start, spawns enemies at given x and z positions, and fires props
 * through their propIcon buttons. It then checks enemy and character HP, cooldown displays and
 * spawned objects, after advancing time with wait or Engine.Run. The figures in the inline
 * comments are the damage, durations and ranges that the assertions expect.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SupplyPlayTests : GameTest
{
    /// <summary>
    /// Collects current HP in argument order, for array comparisons.
    /// </summary>
    static int[] Hp(params Enemy[] es) => es.Select(e => e.hp).ToArray();

    [Fact]
    public void PickingUpEachSupply()
    {
        UserData.current.supplyList[0].level = 2; // bomb: 130
        var c = Play.Start();
        // Enemies from Spawn(2, ...) drop to 20 after 130 bomb damage, so they start at 150; those
        // from Spawn(1, ...) start at 100.
        var a = Play.Spawn(2, 0, 9.5f);
        var b = Play.Spawn(2, 9.5f, 0);
        var far = Play.Spawn(1, -30, 0);
        Run("wait 0.1");
        Run("click propIcon 1");
        Assert.Equal(new[] { 20, 20 }, Hp(a, b));

        Run("click propIcon 2"); // freeze: 10, and 3 s frozen
        Assert.Equal(new[] { 10, 10 }, Hp(a, b));
        // The enemy 30 away is frozen yet keeps 100 HP, so the freeze reaches farther than its
        // damage.
        Assert.True(a.isFrozen() && b.isFrozen() && far.isFrozen());
        Assert.Equal(100, far.hp);
        Run("wait 3");
        Assert.False(a.isFrozen() || b.isFrozen());

        // 200 - 30 + 50 would be 220, so the heal is capped at 200, while the label still shows
        // +50.
        c.character.hurt(30, null);
        Run("click propIcon 4"); // heal: 50, up to the maximum
        Assert.Equal(200, c.character.hp);
        Assert.Equal("+50", Label("numLabel"));

        c.character.transform.forward = Vector3.forward;
        Run("click propIcon 5"); // torpedo: four lines, 2 a frame
        // Facing forward, the four torpedo lines point forward, right, back and left, within 0.01;
        // one second later both 10-HP enemies are at 0.
        var dirs = Engine.Roots().Where(g => g.GetComponent<Skill_Line>() != null).Select(g => g.transform.forward).ToList();
        Assert.Equal(4, dirs.Count);
        foreach (var d in new[] { Vector3.forward, Vector3.right, Vector3.back, Vector3.left })
            Assert.Contains(dirs, f => Vector3.Distance(f, d) < 0.01f);
        Run("wait 1");
        Assert.Equal(new[] { 0, 0 }, Hp(a, b));

        Run("click propIcon 6"); // gun: an archer tower for 8 s
        var tower = c.supplyNode.GetComponentInChildren<ArcherTower>();
        Assert.Equal((5, 10f), (tower.damage, tower.range));
        // The tower is still there at 7.8 s and gone by 8.2 s, which brackets its 8 s life.
        Run("wait 7.8");
        Assert.True(tower != null);
        Run("wait 0.4");
        Assert.True(tower == null);
    }

    [Fact]
    public void SupplyRabbitDropsSuppliesNearTheCharacter()
    {
        var c = Play.Start();
        c.sr.startSupply();
        // No supply exists at 5.4 s and one exists by 5.7 s. It lands within 6.2 of the character,
        // and its info is one of the saved supply entries, compared by reference.
        Run("wait 5.4");
        Assert.Equal(0, c.supplyNode.transform.childCount);
        Run("wait 0.3");
        var s = c.supplyNode.GetComponentInChildren<Supply>();
        Assert.InRange(Vector3.Distance(s.transform.position, c.character.transform.position), 0, 6.2f);
        Assert.Contains(UserData.current.supplyList, i => i == s.info);
    }

    [Fact]
    public void ShieldMakesTheCharacterImmune()
    {
        var c = Play.Start();
        // 2.3 away is inside the shield's 2.5 range.
        var e = Play.Spawn(1, 2.3f, 0);
        Run("click propIcon 3"); // shield: 20 to enemies within 2.5, pushed back, 5 s immune
        Assert.Equal(80, e.hp);
        Assert.True(e.transform.position.x > 2.3f);
        Run("wait 4.5");
        // At 4.5 s the enemy is attacking yet the character keeps 200 HP; at 6.5 s, after the 5 s
        // immunity, it has taken damage.
        Assert.Equal("Attack", e.model.lastAction);
        Assert.Equal(200, c.character.hp);
        Run("wait 2");
        Assert.True(c.character.hp < 200);
    }

    [Fact]
    public void UsingAPropStartsItsCooldown()
    {
        var c = Play.Start(props: 2);
        var item = c.inventoryPanel.GetComponentInChildren<InventoryItem>();
        // With two of each prop, six count labels read 2.
        Assert.Equal(6, Show().Count(l => l == "label cntLabel: 2"));
        Run("click propIcon 1");
        Assert.Equal("1", item.cntLabel.text);
        Assert.Equal(1, Play.Count("Skill_Circle(Clone)"));
        Run("wait 5");
        // Five seconds into the cooldown the mask is half filled, compared to one decimal place,
        // which implies a 10 s cooldown; a click during it leaves the count at 1.
        Assert.Equal(0.5f, item.cdMask.fillAmount, 1);
        Run("click propIcon 1");
        Assert.Equal("1", item.cntLabel.text);
        Run("wait 5");
        Run("click propIcon 1");
        Assert.Equal("0", item.cntLabel.text);
        Assert.Equal(Color.gray, item.propIcon.color);
        // After the last prop is used, the count reads 0 and the icon is grey, so a later click
        // casts nothing.
        Run("wait 10.5");
        Run("click propIcon 1");
        Assert.Equal(0, Play.Count("Skill_Circle(Clone)"));

        // A new game clears the cooldowns.
        Run("click propIcon 4");
        // 999 damage ends the run, and retrying starts a game with every cooldown mask at 0.
        c.character.hurt(999, null);
        Run("click retryBtn");
        Assert.True(c.isGaming);
        Assert.All(c.inventoryPanel.GetComponentsInChildren<InventoryItem>(), i => Assert.Equal(0, i.cdMask.fillAmount));
    }

    [Fact]
    public void MeteorsFallAroundTheCharacter()
    {
        var c = Play.Start();
        float start = Time.time;
        Engine.Run(119, 0.25f);
        Assert.Equal(0, Play.Count("Skill_Circle(Clone)"));
        while (Play.Count("Skill_Circle(Clone)") == 0) Run("wait 0.1");
        // No meteor appears after Engine.Run(119, 0.25f). Polling in 0.1 s steps finds the first
        // one at 120 s, to whole-second precision.
        Assert.Equal(120, Time.time - start, 0);
        var meteor = Engine.Roots().First(g => g.name == "Skill_Circle(Clone)").transform.position;
        var ch = c.character.transform.position;
        Assert.InRange(Vector3.Distance(meteor, ch), 0.01f, 6.2f);
        Run("wait 1.7");
        var e = Play.Spawn(1, meteor.x, meteor.z);
        Run("wait 0.1");
        // An enemy placed under the meteor 1.7 s after it appears is untouched at 1.8 s and dead
        // by 2.1 s; the character loses 100 only if it is within 5 of the impact.
        Assert.Equal((100, 200), (e.hp, c.character.hp));
        Run("wait 0.3");
        Assert.Equal(0, e.hp);
        Assert.Equal(Vector3.Distance(meteor, ch) < 5 ? 100 : 200, c.character.hp);

        // The next wave, of two, comes 60 s after this one.
        Engine.Run(58, 0.25f);
        Assert.Equal(0, Play.Count("Skill_Circle(Clone)"));
        Engine.Run(3, 0.25f);
        Assert.Equal(2, Play.Count("Skill_Circle(Clone)"));
    }

    [Fact]
    public void GunTowerShootsTheNearestEnemyItSees()
    {
        var c = Play.Start();
        var near = Play.Spawn(1, 5, 0);
        var next = Play.Spawn(1, -8, 0);
        var away = Play.Spawn(1, 0, 40);
        Run("click propIcon 6");
        Run("wait 1");
        // The tower hits the enemy 5 away first and the one 8 away later, but never the one 40
        // away, beyond its range of 10.
        Assert.True(near.hp < 100);
        Assert.Equal(100, next.hp);
        Run("wait 2");
        Assert.True(near.hp == 0 && next.hp < 100);
        Assert.Equal(100, away.hp);
    }

    [Fact]
    public void BoltAndRainWhenCast()
    {
        var c = Play.Start();
        var first = Play.Spawn(1, 0, 4);
        var second = Play.Spawn(1, 0, -1.5f);
        var apart = Play.Spawn(1, -10, 18);
        Run("wait 0.1");
        var bolt = Skill_Bolt.create();
        bolt.cast();
        Run("wait 0.5");
        // The bolt takes 50 from each enemy near the character and none from the one at (-10, 18);
        // four LightingBolt components sit on the character and those two enemies.
        Assert.Equal(new[] { 50, 50, 100 }, Hp(first, second, apart));
        Assert.Equal(4, new Component[] { c, first, second }.Sum(o => o.GetComponentsInChildren<LightingBolt>().Length));

        var rain = Skill_Rain.create(); // 30 a wave, 5 waves, 3 around a point 4 ahead
        c.character.transform.forward = Vector3.forward;
        rain.cast();
        Run("wait 2.6");
        // Facing forward, the rain's waves finish the enemy at z 4, near the point 4 ahead, but
        // miss the one behind at z -1.5.
        Assert.Equal(new[] { 0, 50, 100 }, Hp(first, second, apart));
    }
}
