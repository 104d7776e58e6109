/*
 * Drives the play scene through the GameTest harness and checks what the player sees and feels.
 * Play starts the game and presses play; Drop, Laser and Trigger then place items, lasers and
 * joystick input around the ship. RunClearing steps frames while deleting every enemy, so waves
 * and timers move on without any kills. The tests check wave banners and scores, the ship's
 * loadout, dragging and aiming, weapon volleys and special shots, item effects and their timers,
 * the guard rules, the laser hit rhythm, the healing cap and the death screen. Results are read
 * from the game's text dump from Type("show") and from singletons such as DataObject.Instance and
 * PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Move = MoveOnPathScript.EnemyMoveType;

public class PlayTests : GameTest
{
    /// <summary>
    /// Starts the game and clicks play on UIMain. It waits 0.1 s before looking up the
    /// PlayerControl, so the lookup comes after the click has been handled.
    /// </summary>
    static PlayerControl Play()
    {
        StartGame();
        Type("click UIMain OnClickPlay", "wait 0.1");
        return Find<PlayerControl>();
    }

    /// <summary>
    /// Loads and clones the Item prefab and places it at the given point with a TBItem of that type
    /// and value. Dropping it on the ship's own position lets a single Engine.Step pick it up.
    /// </summary>
    static Item Drop(int type, int value, Vector3 at)
    {
        Item item = Object.Instantiate(Resources.Load<Item>("Item"));
        item.transform.position = at;
        item.SetData(new TBItem(type, value));
        return item;
    }

    /// <summary>
    /// The fixed laser gets enemy data with the looping path move, taken from EnemyTests.Data, so
    /// it can be set down at any point.
    /// </summary>
    static E_LaserFixed Laser(Vector3 at)
    {
        E_LaserFixed laser = Object.Instantiate(Resources.Load<E_LaserFixed>("Enemy/Weapon/elaserFix"));
        laser.transform.position = at;
        laser.SetData(EnemyTests.Data(Move.MOVE_PATH1_LOOP));
        return laser;
    }

    /// <summary>
    /// The event's listeners act at once: the joystick test checks the ship's position right after
    /// the trigger, with no frame stepped.
    /// </summary>
    static void Trigger(MyEventManager.MyEventType type, Vector2 value)
    {
        MyEventManager.Instance.TriggerEvent(type, new MyEventData(value));
    }

    // Runs the seconds, removing every enemy each frame in place of kills.
    static void RunClearing(float seconds, HashSet<string> seen = null)
    {
        // Assumes 60 frames a second, so RunClearing(0.5f) runs 30 steps. Enemies are removed
        // after each step, so nothing stays alive long enough to touch the ship.
        for (int i = 0; i < seconds * 60; i++)
        {
            Engine.Step();
            foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>())
            {
                // The "boss " prefix matches the names Job08 expects. seen is optional and is
                // skipped when null.
                seen?.Add((enemy.IsBoss() ? "boss " : "") + enemy.name);
                Object.Destroy(enemy.gameObject);
            }
        }
    }

    static void AssertNear(Vector3 expected, Vector3 actual)
    {
        // Allows 0.01 units of drift and puts both vectors in the failure message.
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
    }

    [Fact]
    public void Job08_WavesComeFromTheTablesAndWrapToWaveOne()
    {
        Play();
        var seen = new HashSet<UIStage>();
        var banners = new List<string>();
        var enemies = new HashSet<string>();
        // Runs at most 40 s of frames and stops as soon as four banners are found. Each UIStage is
        // counted only once, and only after its label has text.
        for (int i = 0; i < 40 * 60 && banners.Count < 4; i++)
        {
            RunClearing(1f / 60, enemies);
            foreach (UIStage stage in Object.FindObjectsOfType<UIStage>())
            {
                string text = stage.GetComponentInChildren<UILabel>().text;
                if (!string.IsNullOrEmpty(text) && seen.Add(stage))
                    banners.Add(text + ", score " + DataObject.Instance.CurrentScore);
            }
        }

        // The score grows by 1000 with each wave even though enemies are only removed, and the
        // fourth banner shows the waves starting over at Wave 1.
        Assert.Equal(new[] { "Wave 1, score 0", "Wave 2, score 1000", "Wave 3, score 2000", "Wave 1, score 3000" }, banners);
        // Every one of the four boss names must turn up among the enemies seen, and at least one
        // plain enemy must appear as well.
        Assert.Superset(new HashSet<string> { "boss E_Box(Clone)", "boss E_Dozen(Clone)", "boss E_Boss(Clone)", "boss E_Spider(Clone)" }, enemies);
        Assert.Contains(enemies, name => !name.StartsWith("boss "));
    }

    [Fact]
    public void Job09_ShipComesFromTheLastBodyAndFollowsTheDrag()
    {
        // The prefs are set before Play so the ship is built from them. The three LAST_WEAPON keys
        // ending in 3 hold 1, 2 and 4, which show up as weapon_m1, weapon_m3 and weapon_w.
        PlayerPrefs.SetInt("body_3", 1);
        PlayerPrefs.SetInt("LAST_BODY", 3);
        PlayerPrefs.SetInt("LAST_WEAPON13", 1);
        PlayerPrefs.SetInt("LAST_WEAPON23", 2);
        PlayerPrefs.SetInt("LAST_WEAPON33", 4);
        PlayerControl ship = Play();
        Assert.Equal(new[] { "weapon_m1", "weapon_m3", "weapon_w" }, new[] { ship.GetWeapon1().GetSprite(), ship.GetWeapon2().GetSprite(), ship.GetWeapon3().GetSprite() });
        // A damage-50 enemy placed on the ship takes away a quarter of its HP.
        EnemyTests.Spawn(ship, ship.transform.position, EnemyTests.Data(Move.MOVE_PATH1_LOOP, hp: 1000, damage: 50));
        Engine.Step();
        // Body 3 has 200 HP.
        Assert.Contains("UIPlay(Clone)/HP: 0.75", Type("show"));

        // The ship stands at (0, -3): screen (640, 180), 60 pixels a unit.
        Type("mouse 640 180", "wait 0.1", "mouse 700 120", "wait 0.5");
        // A drag of (+60, -60) pixels moves the ship from (0, -3) to (1, -4). The z of 1 stays
        // unchanged.
        AssertNear(new Vector3(1f, -4f, 1f), ship.transform.position);
        // The drag goes far past the corner, but the ship stops at (9, -5.5), the limit the test
        // expects it to be held at.
        Type("mouse 1280 0", "wait 1", "mouse up");
        AssertNear(new Vector3(9f, -5.5f, 1f), ship.transform.position);
    }

    [Fact]
    public void ShipFollowsTheJoystickAndTurnsToTheNearestEnemy()
    {
        PlayerControl ship = Play();
        // 1.2 * 50 pixels make one unit.
        Trigger(MyEventManager.MyEventType.PLAYER_MOVE, new Vector2(1.2f, 0f));
        // The ship moves one unit right from (0, -3).
        AssertNear(new Vector3(1f, -3f, 1f), ship.transform.position);
        // After 30 frames of rightward rotation input, the ship's z angle reads 270.
        for (int i = 0; i < 30; i++)
        {
            Trigger(MyEventManager.MyEventType.PLAYER_ROTATION, new Vector2(1f, 0f));
            Engine.Step();
        }
        Assert.Equal(270f, ship.transform.eulerAngles.z, 1);

        // The ship is at (1, -3), so the enemy at (-3, -3) is 4 away and the one at (6, -3) is 5
        // away. The ship turns to the nearer one on its left, which gives 90.
        EnemyTests.Spawn(ship, new Vector3(-3f, -3f, 0f));
        EnemyTests.Spawn(ship, new Vector3(6f, -3f, 0f));
        Engine.Run(1f);
        Assert.Equal(90f, ship.transform.eulerAngles.z, 1);
    }

    /// <summary>
    /// Each row gives a weapon id and the number of projectiles it leaves after one step. For
    /// example, weapon 2 fires three and weapon 3 fires two.
    /// </summary>
    [Theory]
    [InlineData(1, 1)]
    [InlineData(2, 3)]
    [InlineData(3, 2)]
    [InlineData(4, 4)]
    [InlineData(5, 1)]
    [InlineData(6, 1)]
    [InlineData(7, 1)]
    [InlineData(8, 1)]
    [InlineData(11, 1)]
    public void Job10_WeaponFiresItsVolley(int weapon, int shots)
    {
        EnemyTests.Weapon(weapon);
        Engine.Step();
        Assert.Equal(shots, Object.FindObjectsOfType<WeaponProjectile>().Length);
    }

    [Fact]
    public void HomingShotTurnsToAnEnemyAndGrowingShotGrows()
    {
        PlayerControl ship = EnemyTests.Ship(5f, -3f);
        // 1.5 beside the line: out of a straight shot's reach, within the homing scan of 2.
        Enemy target = EnemyTests.Spawn(ship, new Vector3(1.5f, 2f, 0f), EnemyTests.Data(Move.MOVE_PATH1_LOOP, hp: 1));
        // Both shots fly straight up: weapon 5 from the origin, and weapon 8 from three units to
        // the left.
        EnemyTests.Shot(5, Vector3.zero, new Vector3(0f, 6f, 0f), "weapon_u");
        WeaponProjectile growing = EnemyTests.Shot(8, new Vector3(-3f, 0f, 0f), new Vector3(-3f, 6f, 0f), "weapon_a");

        Engine.Run(0.4f);

        // The target has 1 HP, so it is destroyed within 0.4 s only if the homing shot turned
        // toward it.
        Assert.True(target == null);
        // After 0.4 s the growing shot's scale should be about 1.4.
        Assert.InRange(growing.transform.localScale.x, 1.35f, 1.45f);
    }

    [Fact]
    public void PushMagnetAndFollowingWeapons()
    {
        int pushes = 0;
        // Counts PUSH_ENEMY events raised by weapon 9.
        MyEventManager.Instance.StartListening(MyEventManager.MyEventType.PUSH_ENEMY, e => pushes++);
        EnemyTests.Weapon(9);
        WeaponBase magnet = EnemyTests.Weapon(10);
        WeaponBase follow = EnemyTests.Weapon(11);
        // Weapon 10 turns the magnet on while firing, and StopFire turns it off again.
        Assert.True(DataObject.Instance.isMagnet());
        magnet.StopFire();
        Assert.False(DataObject.Instance.isMagnet());

        follow.transform.position = new Vector3(2f, 1f, 0f);
        // C waits 10 - damage 4 = 6 s between pushes.
        Engine.Run(5.9f);
        // After the follow weapon is moved, its projectile sits on the weapon's new position.
        AssertNear(follow.transform.position, Object.FindObjectOfType<WeaponProjectile>().transform.position);
        // No push comes in the first 5.9 s, and exactly one comes by 6.1 s.
        Assert.Equal(0, pushes);
        Engine.Run(0.2f);
        Assert.Equal(1, pushes);
        Assert.Equal(1, EnemyTests.Count("weapon_c"));
    }

    [Fact]
    public void ShotsVanishAtThePlayAreaEdge()
    {
        // Each weapon fires its first volley and then stops, leaving one shot of each of the four
        // kinds.
        foreach (int weapon in new[] { 1, 5, 6, 8 })
            EnemyTests.Weapon(weapon).StopFire();

        Engine.Run(0.5f);
        // After 0.5 s all four shots are still below y = 6. After a further 0.5 s every shot has
        // been removed at the edge.
        Assert.Equal(4, Object.FindObjectsOfType<WeaponProjectile>().Count(s => s.transform.position.y < 6f));
        Engine.Run(0.5f);
        Assert.Empty(Object.FindObjectsOfType<WeaponProjectile>());
    }

    [Fact]
    public void Job14_CoinPickupAddsAndShowsCoins()
    {
        PlayerControl ship = Play();
        Drop(TBItem.ITEM_TYPE_COIN, 70, ship.transform.position);

        Engine.Step();

        // The pickup writes the coin total straight into the COIN pref.
        Assert.Equal(70, PlayerPrefs.GetInt("COIN"));
        Assert.Contains("UIPlay(Clone)/Coin: 70", Type("show"));
    }

    [Fact]
    public void ItemsDriftDownAndAMagnetPullsThemToTheShip()
    {
        EnemyTests.Ship();
        Item item = Drop(TBItem.ITEM_TYPE_COIN, 1, Vector3.zero);
        Engine.Run(0.5f);
        // After 0.5 s the item has fallen to between -0.3 and -0.2, which is about half a unit per
        // second.
        Assert.InRange(item.transform.position.y, -0.3f, -0.2f);

        DataObject.Instance.UseMagnet();
        Engine.Run(0.5f);
        // With the magnet on, the item comes down much faster, ending between -2.3 and -2 after
        // the next 0.5 s.
        Assert.InRange(item.transform.position.y, -2.3f, -2f);
    }

    [Fact]
    public void GuardAndMagnetPickupsLastTwentySeconds()
    {
        PlayerControl ship = Play();
        CircleCollider2D body = ship.GetComponent<CircleCollider2D>();
        Drop(TBItem.ITEM_TYPE_GUARD, 0, ship.transform.position);
        Drop(TBItem.ITEM_TYPE_MAGNET, 0, ship.transform.position);
        Engine.Step();
        // The guard widens the ship's collider from 3 to 4.5.
        Assert.Equal(4.5f, body.radius);

        // Both effects are still on at 19.8 s and both are off by 20.2 s, when the radius is back
        // to 3.
        RunClearing(19.8f);
        Assert.True(DataObject.Instance.guard && DataObject.Instance.isMagnet());
        RunClearing(0.4f);
        Assert.False(DataObject.Instance.guard || DataObject.Instance.isMagnet());
        Assert.Equal(3f, body.radius);
    }

    [Fact]
    public void GuardStopsEnemiesMissilesAndLasersButNotBosses()
    {
        PlayerControl ship = EnemyTests.Ship();
        Vector3 at = ship.transform.position;
        // The ship's Start turns the guard off.
        Engine.Step();
        DataObject.Instance.guard = true;
        Enemy enemy = EnemyTests.Spawn(ship, at);
        E_Missile missile = EnemyTests.Missile(at, Vector3.zero);
        E_LaserFixed laser = Laser(at);
        Engine.Run(0.2f);
        // Within 0.2 s the guard removes the enemy and the missile, and the ship takes no damage,
        // the laser included.
        Assert.True(enemy == null && missile == null);
        Assert.Equal(1f, ship.GetHPProgress());

        Object.Destroy(laser.gameObject);
        EnemyTests.Spawn(ship, at, boss: true);
        Engine.Step();
        // A boss still costs 0.1 of the ship's HP through the guard.
        Assert.Equal(0.9f, ship.GetHPProgress());

        DataObject.Instance.guard = false;
        missile = EnemyTests.Missile(at, Vector3.zero);
        Engine.Step();
        // Without the guard, the missile is used up on contact and costs another 0.1.
        Assert.True(missile == null);
        Assert.Equal(0.8f, ship.GetHPProgress());
    }

    [Fact]
    public void LaserHitsEveryFourthStepAndHealingStopsAtMaxHp()
    {
        PlayerControl ship = EnemyTests.Ship();
        Vector3 at = ship.transform.position;
        E_LaserFixed laser = Laser(at);
        // Records HP progress after each of ten frames under the laser.
        float[] hp = new float[10];
        for (int i = 0; i < hp.Length; i++)
        {
            Engine.Step();
            hp[i] = ship.GetHPProgress();
        }
        // Frame 1 is the first contact (enter); contact steps 1, 5 and 9 come in frames 2, 6 and 10.
        Assert.Equal(new[] { 1f, 0.9f, 0.9f, 0.9f, 0.9f, 0.8f, 0.8f, 0.8f, 0.8f, 0.7f }, hp);

        Object.Destroy(laser.gameObject);
        Drop(TBItem.ITEM_TYPE_HEAL, 10, at);
        Engine.Step();
        Assert.Equal(0.8f, ship.GetHPProgress());
        // A heal of 500 brings the progress to exactly 1, not beyond.
        Drop(TBItem.ITEM_TYPE_HEAL, 500, at);
        Engine.Step();
        Assert.Equal(1f, ship.GetHPProgress());
    }

    [Fact]
    public void Job15_ContactTakesHpAndDeathOpensTheDeadScreen()
    {
        PlayerControl ship = Play();
        // A damage-60 hit leaves 0.4 of the ship's HP.
        EnemyTests.Spawn(ship, ship.transform.position, EnemyTests.Data(Move.MOVE_PATH1_LOOP, damage: 60));
        Engine.Step();
        Assert.Contains("UIPlay(Clone)/HP: 0.4", Type("show"));

        // A second damage-60 hit is more than the 40% left, so the dead screen must open within
        // 0.1 s.
        EnemyTests.Spawn(ship, ship.transform.position, EnemyTests.Data(Move.MOVE_PATH1_LOOP, damage: 60));
        Type("wait 0.1");

        Assert.NotNull(Find<UIDead>());
        // The ship is gone already, so resetting the player has nothing to remove.
        EnemyTests.Trigger(MyEventManager.MyEventType.PLAYER_RESETTING);
    }
}
