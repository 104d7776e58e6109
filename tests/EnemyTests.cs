/*
 * Drives enemy, weapon and missile behaviour frame by frame through the Engine stepping harness
 * and checks where things end up. Static helpers build a ship (also stored as
 * DataObject.Instance.player), enemy data, enemies wired to that ship and to their
 * MoveOnPathScript, projectiles, firing weapon bases and missiles. Each test combines them,
 * advances time with Engine.Step or Engine.Run, and reads the scene by counting prefab clones or
 * finding components. The ship is made first because Spawn hands it to both the enemy and its
 * mover. Trigger raises PUSH_ENEMY or PLAYER_DEAD through MyEventManager to act on everything
 * spawned.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Move = MoveOnPathScript.EnemyMoveType;

public class EnemyTests : GameTest
{
    /// <summary>
    /// Puts the body_w1 ship prefab at (x, y) with z 1 and stores it as DataObject.Instance.player,
    /// so code that reads the player from DataObject sees this ship; the default y of -3 places it
    /// below the origin.
    /// </summary>
    internal static PlayerControl Ship(float x = 0f, float y = -3f)
    {
        PlayerControl ship = Object.Instantiate(Resources.Load<PlayerControl>("Player/body_w1"));
        ship.transform.position = new Vector3(x, y, 1f);
        DataObject.Instance.player = ship;
        return ship;
    }

    /// <summary>
    /// Only hp, damage, speed and move type come from the arguments; the first three constructor
    /// arguments are fixed at 0, 0 and null. Each named path is attached at the same speed, path 1
    /// with true and path 2 with false as the last flag, and a null name leaves that path unset.
    /// </summary>
    internal static TBEnemy Data(Move move, int hp = 10, int damage = 10, float speed = 10f, string path1 = null, string path2 = null)
    {
        TBEnemy data = new TBEnemy(0, 0f, null, hp, damage, speed, move);
        if (path1 != null)
            data.SetPath1(path1, speed, true);
        if (path2 != null)
            data.SetPath2(path2, speed, false);
        return data;
    }

    // A loop type without a path makes no move at all.
    internal static Enemy Spawn(PlayerControl ship, Vector3 at, TBEnemy data = null, bool boss = false, string prefab = "E_Dozen")
    {
        // The box, boss and spider tests pass no data, so their enemies get this pathless loop
        // type and hold still while only their firing is checked.
        data = data ?? Data(Move.MOVE_PATH1_LOOP);
        Enemy enemy = Object.Instantiate(Resources.Load<Enemy>("Enemy/" + prefab));
        enemy.transform.position = at;
        enemy.SetBoss(boss);
        enemy.SetPlayer(ship);
        enemy.SetData(data);
        // The ship and data go separately to the Enemy and to its MoveOnPathScript component; the
        // movement tests need the mover to have both.
        enemy.GetComponent<MoveOnPathScript>().SetPlayer(ship);
        enemy.GetComponent<MoveOnPathScript>().SetTBEnemy(data);
        return enemy;
    }

    /// <summary>
    /// Tests pair weapon id 1 with the weapon_m1 prefab and id 6 with weapon_b; the table entry is
    /// looked up through DataObject.
    /// </summary>
    internal static WeaponProjectile Shot(int weapon, Vector3 at, Vector3 target, string prefab = "weapon_m1")
    {
        WeaponProjectile shot = Object.Instantiate(Resources.Load<WeaponProjectile>("Weapon/" + prefab));
        shot.transform.position = at;
        shot.SetWeapon(DataObject.Instance.GetTBWeapon(weapon));
        shot.SetTarget(target);
        return shot;
    }

    /// <summary>
    /// Firing starts at once, so projectiles appear as soon as the engine steps; callers keep the
    /// base to stop, restart or destroy it.
    /// </summary>
    internal static WeaponBase Weapon(int id)
    {
        WeaponBase weapon = Object.Instantiate(Resources.Load<WeaponBase>("WeaponBase"));
        weapon.SetTBWeapon(DataObject.Instance.GetTBWeapon(id));
        weapon.StartFire();
        return weapon;
    }

    internal static int Count(string name)
    {
        // Instantiate appends "(Clone)" to names, so Count("effect_hitNormal") counts live
        // instances of that prefab.
        return Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)");
    }

    internal static void Trigger(MyEventManager.MyEventType type)
    {
        MyEventManager.Instance.TriggerEvent(type, new MyEventData());
    }

    // Runs until the object is gone (at most the given seconds) and returns where it was last.
    static Vector3 LastPosition(Component c, float seconds)
    {
        Vector3 last = c.transform.position;
        // seconds * 60 caps the steps, 120 for 2 seconds, and the loop ends early once Unity's
        // overloaded == reports the component destroyed; last holds the position before the final
        // step the object survived.
        for (int i = 0; i < seconds * 60 && c != null; i++)
        {
            last = c.transform.position;
            Engine.Step();
        }
        // Fails if the object outlived the limit, so a caller's position check only ever sees
        // removed objects.
        Assert.True(c == null);
        return last;
    }

    /// <summary>
    /// Unlike Spawn, the missile is given no ship; it gets pathless data at Data's default hp,
    /// damage and speed.
    /// </summary>
    internal static E_Missile Missile(Vector3 at, Vector3 target)
    {
        E_Missile missile = Object.Instantiate(Resources.Load<E_Missile>("Enemy/Weapon/emissile"));
        missile.transform.position = at;
        missile.SetData(Data(Move.MOVE_NO_PATH));
        missile.SetTarget(target);
        return missile;
    }

    // The first frame moves twice (Start, then end of frame): 1/6 in from the edge at speed 5.
    static bool OnEdge(Vector3 p)
    {
        // Either coordinate reaching its bound counts, so sides and corners both pass.
        return Mathf.Abs(p.x) >= 9.3f || Mathf.Abs(p.y) >= 5.8f;
    }

    // A path named beside the no-path type is not followed.
    [Theory]
    [InlineData(null)]
    [InlineData("path_loop")]
    public void Job11_NoPathEnemyChasesTheShipFromAnEdge(string path1)
    {
        PlayerControl ship = Ship();
        // Spawned at the origin with speed 1; after one step the enemy has been moved out to an
        // edge, with or without the path name.
        Enemy enemy = Spawn(ship, Vector3.zero, Data(Move.MOVE_NO_PATH, speed: 1f, path1: path1));
        Engine.Step();
        Assert.True(OnEdge(enemy.transform.position));
        // Measured after the jump to the edge so the next check covers only chasing.
        float start = Vector3.Distance(enemy.transform.position, ship.transform.position);

        Engine.Run(1f);

        // At speed 1 for one second the gap shrinks by 1, compared to one decimal place: a 9.5
        // start gap should read about 8.5.
        Assert.Equal(start - 1f, Vector3.Distance(enemy.transform.position, ship.transform.position), 1);
    }

    [Fact]
    public void Job12_ShotKillsEnemyForScoreAndDrop()
    {
        // The weapon from Weapon(1) must bring 12 hp to zero within half a second for the score
        // and drop checks to hold.
        Enemy enemy = Spawn(Ship(), new Vector3(0f, 3f, 0f), Data(Move.MOVE_PATH1_LOOP, hp: 12));
        Weapon(1);

        Engine.Run(0.5f);

        Assert.True(enemy == null);
        Assert.Equal(3, DataObject.Instance.CurrentScore);
        Assert.Single(Object.FindObjectsOfType<Item>());
    }

    [Fact]
    public void Job13_BoxWarnsThenFiresLiveBeams()
    {
        // At 1.1 s the box shows four warning markers and no live beam; one second later all four
        // are replaced by beams tagged eLaser.
        Spawn(Ship(), new Vector3(0f, 3f, 0f), prefab: "E_Box");

        Engine.Run(1.1f);
        Assert.Equal(4, Count("elaserFixReady"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("eLaser"));

        Engine.Run(1f);
        Assert.Equal(0, Count("elaserFixReady"));
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("eLaser").Length);
    }

    [Fact]
    public void BossFiresMissilesAndSpiderALiveBeam()
    {
        PlayerControl ship = Ship(0f, -5f);
        Spawn(ship, new Vector3(-5f, 3f, 0f), prefab: "E_Boss");
        Spawn(ship, new Vector3(5f, 3f, 0f), prefab: "E_Spider");

        // At 0.3 s only the spider's beam is live and the boss has sent no missile yet.
        Engine.Run(0.3f);
        Assert.Single(GameObject.FindGameObjectsWithTag("eLaser"));
        Assert.Empty(Object.FindObjectsOfType<E_Missile>());

        // Missiles leave every 0.3 s from three points, beginning 1 s after the boss starts.
        Engine.Run(1.1f);
        // By 1.4 s in all, volleys have left at 1.0 s and 1.3 s, three missiles each, giving six;
        // the next would leave at 1.6 s.
        Assert.Equal(6, Object.FindObjectsOfType<E_Missile>().Length);
        Assert.Equal(2, Count("elaserFixReady"));
    }

    [Fact]
    public void ShotDamageFollowsWeaponLevelAndKillDropsOneItem()
    {
        PlayerControl ship = Ship();
        // The ship's Start turns the guard off.
        Engine.Step();
        // Set after the first step, so the ship's Start has already run and the level, magnet,
        // guard and state stay in force during the shots.
        DataObject.Instance.SetWeaponLevel(1, 3);
        DataObject.Instance.UseMagnet();
        DataObject.Instance.guard = true;
        DataObject.Instance.CurrentState = 2;
        // Level 3 of M1 deals 10 + 3 * 2 = 16.
        Enemy tough = Spawn(ship, new Vector3(-3f, 0f, 0f), Data(Move.MOVE_PATH1_LOOP, hp: 17));
        Enemy weak = Spawn(ship, new Vector3(3f, 0f, 0f), Data(Move.MOVE_PATH1_LOOP, hp: 16));
        // Each shot starts one unit below its enemy and flies straight up; only the first is kept,
        // to check it is used up on impact.
        WeaponProjectile first = Shot(1, new Vector3(-3f, -1f, 0f), new Vector3(-3f, 6f, 0f));
        // Two shots reach the weak one in the same step: it dies once.
        Shot(1, new Vector3(3f, -1f, 0f), new Vector3(3f, 6f, 0f));
        Shot(1, new Vector3(3f, -1f, 0f), new Vector3(3f, 6f, 0f));

        Engine.Run(0.2f);

        Assert.True(first == null);
        Assert.True(tough != null);
        Assert.True(weak == null);
        // Score 3 and a single expire effect both show the weak enemy died once despite the second
        // hit.
        Assert.Equal(3, DataObject.Instance.CurrentScore);
        Assert.Equal(1, Count("effect_expireEnemy"));
        // Single() also fails if the double hit dropped a second item.
        TBItem drop = Object.FindObjectsOfType<Item>().Single().GetItem();
        Assert.Contains(drop.item_type, new[] { TBItem.ITEM_TYPE_HEAL, TBItem.ITEM_TYPE_COIN });
        // Only coin drops have their value checked, 90 to 110 inclusive.
        if (drop.item_type == TBItem.ITEM_TYPE_COIN)
            Assert.InRange(drop.value, 90, 110);
    }

    [Fact]
    public void BombDamagesEnemiesWithinRadiusOne()
    {
        PlayerControl ship = Ship();
        // Bomb damage is 30; enemy colliders have radius 0.5.
        Enemy hit = Spawn(ship, new Vector3(0f, 2f, 0f), Data(Move.MOVE_PATH1_LOOP, hp: 30));
        // Centres 1.4 and 1.6 right of the first enemy: with radius 0.5 colliders their nearest
        // edges lie 0.9 and 1.1 from its centre, either side of radius one.
        Enemy near = Spawn(ship, new Vector3(1.4f, 2f, 0f), Data(Move.MOVE_PATH1_LOOP, hp: 30));
        Enemy far = Spawn(ship, new Vector3(1.6f, 2f, 0f), Data(Move.MOVE_PATH1_LOOP, hp: 30));
        // Fired straight up from the origin, the bomb meets the enemy at (0, 2) first.
        WeaponProjectile bomb = Shot(6, Vector3.zero, new Vector3(0f, 6f, 0f), "weapon_b");

        Engine.Run(0.3f);

        Assert.True(bomb == null);
        Assert.True(hit == null);
        Assert.True(near == null);
        Assert.True(far != null);
    }

    [Fact]
    public void BeamHitsEveryFourthStepAndArAndBeamSurviveHits()
    {
        PlayerControl ship = Ship(5f, -3f);
        Spawn(ship, new Vector3(0f, 3f, 0f), Data(Move.MOVE_PATH1_LOOP, hp: 1000));
        WeaponBase beam = Weapon(7);
        // Counting begins one step after firing starts.
        Engine.Step();
        int[] hits = new int[9];
        // Each step's count minus the count before it gives new hit effects only, though older
        // effects may still exist.
        for (int i = 0; i < hits.Length; i++)
        {
            int before = Count("effect_hitNormal");
            Engine.Step();
            hits[i] = Count("effect_hitNormal") - before;
        }
        // Hits on steps 0, 4 and 8 of the nine, one every fourth step, all from one lasting
        // projectile.
        Assert.Equal(new[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 }, hits);
        Assert.NotNull(Object.FindObjectsOfType<WeaponProjectile>().Single());

        // Stopped, the beam leaves no collider behind; started again, it has one.
        beam.StopFire();
        Engine.Step();
        Assert.Empty(Object.FindObjectsOfType<WeaponProjectile>());
        beam.StartFire();
        Engine.Step();
        Assert.Single(Object.FindObjectsOfType<WeaponProjectile>());

        // Destroying the beam base and stepping once clears its projectile before weapon 11 is
        // tried.
        Object.Destroy(beam.gameObject);
        Engine.Step();
        // A 1 hp enemy at the origin dies at the first touch of weapon 11's projectile.
        Enemy touched = Spawn(ship, Vector3.zero, Data(Move.MOVE_PATH1_LOOP, hp: 1));
        WeaponBase follow = Weapon(11);
        Engine.Run(0.2f);
        Assert.True(touched == null);
        // The projectile outlives the hit that killed the enemy.
        Assert.NotNull(Object.FindObjectsOfType<WeaponProjectile>().Single());
        // Stopping and starting in the same frame must still leave one projectile, not two.
        follow.StopFire();
        follow.StartFire();
        Engine.Step();
        Assert.Single(Object.FindObjectsOfType<WeaponProjectile>());
    }

    [Fact]
    public void LoopTypesComeBackToTheirFirstPoint()
    {
        PlayerControl ship = Ship();
        Enemy one = Spawn(ship, Vector3.zero, Data(Move.MOVE_PATH1_LOOP, path1: "path_loop"));
        // The second enemy runs path_exit before it starts looping path_loop.
        Enemy two = Spawn(ship, Vector3.zero, Data(Move.MOVE_PATH1_PATH2_LOOP, path1: "path_exit", path2: "path_loop"));
        Vector3 first = new Vector3(-6f, 4f, 0f);
        // A lap of path_loop is 30 long, 3 s at speed 10; both pass its first point once before 2 s.
        Engine.Run(2f);
        // Seeded at 99, larger than any gap on screen, so the first step always lowers it.
        float nearOne = 99f, nearTwo = 99f;
        // 180 steps is 3 s, one full lap, so each enemy must pass the first point again in this
        // window.
        for (int i = 0; i < 180; i++)
        {
            Engine.Step();
            nearOne = System.Math.Min(nearOne, Vector3.Distance(one.transform.position, first));
            nearTwo = System.Math.Min(nearTwo, Vector3.Distance(two.transform.position, first));
        }

        Assert.True(one != null && two != null);
        // A step at speed 10 covers about 0.17, so 0.6 leaves room for frames falling either side
        // of the point.
        Assert.InRange(nearOne, 0f, 0.6f);
        Assert.InRange(nearTwo, 0f, 0.6f);
    }

    [Fact]
    public void DestroyTypesAreRemovedAtTheirLastPoint()
    {
        PlayerControl ship = Ship();
        Enemy one = Spawn(ship, Vector3.zero, Data(Move.MOVE_PATH1_DESTROY, path1: "path_exit"));
        Enemy two = Spawn(ship, Vector3.zero, Data(Move.MOVE_PATH1_PATH2_DESTROY, path1: "path_exit", path2: "path_r02"));

        // The second enemy gets 5 s because it runs two paths before removal; each must vanish
        // within 0.8 of its last path point.
        Assert.InRange(Vector3.Distance(LastPosition(one, 2f), new Vector3(-8f, 5f, 0f)), 0f, 0.8f);
        Assert.InRange(Vector3.Distance(LastPosition(two, 5f), new Vector3(-8f, -1f, 0f)), 0f, 0.8f);
    }

    [Fact]
    public void AttackTypeChasesOnlyAfterThreeSecondsOnPathTwo()
    {
        PlayerControl ship = Ship();
        Enemy enemy = Spawn(ship, Vector3.zero, Data(Move.MOVE_PATH1_PATH2_ATTACK, path1: "path_exit", path2: "path_r01"));

        // path_exit ends where path_r01 begins; path 2 starts near 0.8 s, its laps end near 3 s and 6.7 s.
        Engine.Run(5f);
        // Past the three seconds on path two (near 3.8 s) it is still up on the path at 5 s, since
        // the lap ending near 6.7 s is not yet done.
        Assert.True(enemy.transform.position.y > 0.9f);

        Engine.Run(5f);
        // By 10 s it sits on the ship, to two decimal places.
        Assert.Equal(0f, Vector3.Distance(enemy.transform.position, ship.transform.position), 2);
    }

    [Fact]
    public void NoPathEnemyIsRemovedPastAnEdge()
    {
        // The ship at y -7 is below the edge bound, so chasing it carries the enemy out past the
        // bottom, where it is removed within 4 s.
        Enemy enemy = Spawn(Ship(0f, -7f), Vector3.zero, Data(Move.MOVE_NO_PATH, speed: 5f));
        Engine.Step();
        Assert.True(OnEdge(enemy.transform.position));

        Engine.Run(4f);

        Assert.True(enemy == null);
    }

    [Fact]
    public void PushKnocksEnemyAwayFromTheShipThenItResumes()
    {
        Enemy enemy = Spawn(Ship(), Vector3.zero, Data(Move.MOVE_PATH1_LOOP, path1: "path_loop"));
        // 0.4 s along path_loop gives a reference position before the push.
        Engine.Run(0.4f);
        Vector3 pushed = enemy.transform.position;

        Trigger(MyEventManager.MyEventType.PUSH_ENEMY);
        Engine.Run(0.5f);
        // Knocked along the line from the ship through the enemy to the top edge.
        Assert.Equal(6f, enemy.transform.position.y, 2);
        // Left of the reference means it moved off its path along the line from the ship.
        Assert.True(enemy.transform.position.x < pushed.x);

        Engine.Run(0.5f);
        // Another half second later it is right of the reference again, back on its path.
        Assert.True(enemy.transform.position.x > pushed.x);
    }

    [Fact]
    public void PlayerDeathSendsPathEnemiesBackAndRemovesOthers()
    {
        PlayerControl ship = Ship();
        // Speed 1 keeps all three near their starts after the first second.
        Enemy loop = Spawn(ship, Vector3.zero, Data(Move.MOVE_PATH1_LOOP, speed: 1f, path1: "path_loop"));
        Enemy exit = Spawn(ship, Vector3.zero, Data(Move.MOVE_PATH1_DESTROY, speed: 1f, path1: "path_exit"));
        Enemy free = Spawn(ship, Vector3.zero, Data(Move.MOVE_NO_PATH, speed: 1f));
        Engine.Run(1f);

        Trigger(MyEventManager.MyEventType.PLAYER_DEAD);
        // One step after PLAYER_DEAD the pathless enemy is already gone.
        Engine.Step();

        Assert.True(free == null);
        // Each path enemy flies back and is removed within 1 s: the loop one near path_loop's
        // first point (-6, 4), the exit one near (-8, 5), where path_exit ended in the destroy
        // test.
        Assert.InRange(Vector3.Distance(LastPosition(loop, 1f), new Vector3(-6f, 4f, 0f)), 0f, 0.8f);
        Assert.InRange(Vector3.Distance(LastPosition(exit, 1f), new Vector3(-8f, 5f, 0f)), 0f, 0.8f);
    }

    [Fact]
    public void MissileFliesToItsTargetAndIsPushedAwayFromTheShip()
    {
        Ship();
        E_Missile missile = Missile(Vector3.zero, new Vector3(9.5f, 0f, 0f));
        Engine.Run(1f);
        // After 1 s from the origin the missile is at x 5 to 5.1, short of its target at 9.5.
        Assert.InRange(missile.transform.position.x, 5f, 5.1f);
        // It is then removed at the target, its last x between 9.4 and 9.5.
        Assert.InRange(LastPosition(missile, 1f).x, 9.4f, 9.5f);

        missile = Missile(Vector3.zero, new Vector3(9.5f, 0f, 0f));
        Engine.Step();
        Trigger(MyEventManager.MyEventType.PUSH_ENEMY);
        Engine.Run(0.5f);
        // The push sends it away from the ship at (0, -3), so upward: y reaches 3.9 to 4.3 in half
        // a second and it is removed at y 5.8 to 6, the top edge.
        Assert.InRange(missile.transform.position.y, 3.9f, 4.3f);
        Assert.InRange(LastPosition(missile, 0.5f).y, 5.8f, 6f);
    }
}
