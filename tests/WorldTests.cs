/*
 * Tests map features and the sand, water and ice enemies, plus endless mode and its shop. Each
 * test builds its feature inside the map's scene callback through Play, so the objects exist when
 * the map loads, and then steps frames and asserts on health, state, animator clips, coins and
 * missions. The helpers create inactive objects, fill their fields and activate them last. They
 * also swap an enemy prefab's script for the class under test and register prefabs in named pools
 * that later spawns look up. Dispose resets the static MakeWaves and Hearts that some tests
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mr1;
using PathologicalGames;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Xunit;
using E = EnemyData.ENEMY_TYPE;
using Object = UnityEngine.Object;

/// <summary>Map features (houses, boom house, tortoise, laser gun, cave bullet), sand, water and ice enemies, and endless mode.</summary>
public class WorldTests : TestHost
{
    public override void Dispose()
    {
        // MakeWaves and Hearts are static on Level. The endless test sets Hearts to 1000, so both
        // are put back before the base resets the engine.
        Level.MakeWaves = Level.DefaultWaves;
        Level.Hearts = 20;
        base.Dispose();
    }

    #region Scene pieces
    // Map n as play builds it plus the feature's objects and prefabs, after its first frame.
    static void Play(int map, Action extra)
    {
        // The scene builder for "Map"+n runs Level.Build and then the test's extra objects. The
        // feature is therefore part of the loaded scene, and the one frame after Load lets every
        // Start run before the test begins.
        Engine.RegisterScene("Map" + map, () => { Level.Build(); extra(); });
        Level.Load(map);
        Engine.Frame(Level.Step);
    }

    static GameObject Off(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        // Components added while the object is inactive do not wake until a caller sets their
        // fields and activates it, which every builder here does last.
        GameObject go = Level.Obj(name, parent, x, y);
        go.SetActive(false);
        return go;
    }

    static T Ui<T>(string name, Component parent) where T : Component
    {
        return Level.Obj(name, parent.transform).AddComponent<T>();
    }

    static void Add(string pool, params GameObject[] prefabs)
    {
        // An existing pool is found through its GameObject's name, and a new one is created
        // otherwise. Helpers that add prefabs to the same pool name, such as "World1" or "Enemy",
        // therefore share one SpawnPool.
        GameObject go = GameObject.Find(pool);
        SpawnPool p = go != null ? go.GetComponent<SpawnPool>() : PoolManager.Pools.Create(pool);
        foreach (GameObject g in prefabs)
            p.Add(g.transform);
    }

    static void Clip(Animator anim, string state, string eventName)
    {
        // Each added clip lasts 0.5 s and fires eventName at 0.3 s into the state. The animator
        // must already carry Level.Clips.
        anim.GetComponent<Level.Clips>().clips.Add(new Level.Clips.Clip { state = state, length = 0.5f, eventAt = 0.3f, eventName = eventName });
    }

    // An "Enemy" pool walker with the given script in place of the plain EnemyBase.
    static T Enemy<T>(E type, string name = null) where T : EnemyBase
    {
        // The prefab's name is what pool spawns look it up by. Spawn uses the type name, and the
        // endless boss passes its own name.
        GameObject p = Level.EnemyPrefab(type);
        p.name = name ?? p.name;
        EnemyBase old = p.GetComponent<EnemyBase>();
        // When the prefab's script is not already a T, a T is added and given the old script's
        // type, points and animator. The old script is destroyed at once, so GetComponent finds
        // only the new one. A prefab that already is a T is left as it is.
        if (!(old is T))
        {
            T e = p.AddComponent<T>();
            e.enemyType = type;
            e.centerPoint = old.centerPoint;
            e.opponentPoint = old.opponentPoint;
            e.anim = old.anim;
            Object.DestroyImmediate(old);
        }
        Add("Enemy", p);
        return p.GetComponent<T>();
    }

    static EnemyBase Spawn(E type)
    {
        // Spawns from the "Enemy" pool by the type's name, starts the enemy on path0, and adds it
        // to WaveManager's list by hand so that Enemies() and the list asserts see it.
        EnemyBase e = MyPool.SpawnObj("Enemy", type.ToString()).GetComponent<EnemyBase>();
        e.Init("path0");
        WaveManager.Instance.listEnemies.Add(e);
        return e;
    }

    static List<EnemyBase> Enemies(E type)
    {
        return WaveManager.Instance.listEnemies.Where(e => e.enemyType == type).ToList();
    }

    // An allied soldier of 500 health and no armor, standing still.
    static UnitBody Ally(float x, float y)
    {
        GameObject go = Off("Soldier", null, x, y);
        go.AddComponent<CircleCollider2D>().radius = 0.2f;
        UnitBody b = Level.Body(go, go);
        go.SetActive(true);
        // Health and armor come from Init's arguments. The values here give the 500 that tests
        // subtract from.
        b.Init(go, 5, 1f, 500, 0f, 0f);
        return b;
    }

    static Tentacle Tentacle(float x, float y, int health)
    {
        GameObject go = Off("Tentacle", null, x, y);
        go.tag = "Enemy";
        Level.Body(go, go);
        go.AddComponent<CircleCollider2D>().radius = 0.2f;
        // The kinematic Rigidbody2D lets the tentacle's collider take part in trigger contacts
        // without moving under physics.
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        Tentacle t = go.AddComponent<Tentacle>();
        t.enemyType = E.TENTACLE;
        t.health = health;
        t.anim = Ui<Animator>("anim", go.transform);
        t.centerPoint = t.opponentPoint = go.transform;
        go.SetActive(true);
        return t;
    }

    static Wave Wave(float time, E type = E.SAND_SMALL)
    {
        Wave w = new Wave { timeSpawn = time, listPath = "0" };
        // One enemy of the type on path index 0. The Tortoise test builds three of these, at 0, 6
        // and 12 s.
        w.listSlot.Add(new EnemySlot { pathIndex = 0, number = 1, timeSpawn = 1f, type = type });
        return w;
    }

    static void NoErrors()
    {
        // The message lists every logged error, so a failing test shows what went wrong.
        Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
    }

    static MissionData.MISSION_STATUS Mission(MissionData.MISSION_ID id)
    {
        // List.Find returns null for an id not in the list, and reading status then throws.
        return MissionController.instance.ListMission.Find(m => m.missionID == id).status;
    }

    // SAND_FAST (blast on death), SAND_BIG (egg on its "detrung" clip), and "World1": the egg, the blasts.
    static void SandPrefabs()
    {
        Enemy<SandFast>(E.SAND_FAST);
        SandBig big = Enemy<SandBig>(E.SAND_BIG);
        // The egg point sits 0.3 left of the big enemy.
        big.spawnPoint = Level.Obj("eggPoint", big.transform, -0.3f, 0f).transform;
        Clip(big.anim, "detrung", "SpawnEgg");
        GameObject egg = Engine.NewPrefab("Egg");
        egg.AddComponent<SandEgg>().anim = egg.AddComponent<Animator>();
        // The egg is its own clip receiver, so the "break" clip calls SpawnEnemy on the egg
        // itself.
        egg.AddComponent<Level.Clips>().receiver = egg;
        Clip(egg.GetComponent<Animator>(), "break", "SpawnEnemy");
        GameObject blast = Level.PoolEffect("ExplosionFast", "World1");
        blast.AddComponent<ExplosionFast>();
        Add("World1", egg, blast, Level.PoolEffect("GroundExplosion", "World1"));
    }

    static PoisonHouse House(float x, float y)
    {
        GameObject go = Off("PoisonHouse", null, x, y);
        go.tag = "House";
        // The collider starts disabled. The house has 300 health and spawns every 2 s from its
        // door 0.4 below its centre.
        go.AddComponent<CircleCollider2D>().enabled = false;
        PoisonHouse h = go.AddComponent<PoisonHouse>();
        h.health = 300;
        h.timeSpawn = 2;
        h.spawnPosition = Level.Obj("door", go.transform, 0f, -0.4f).transform;
        // The empty slot under the house starts hidden. Once the house falls it becomes reachable,
        // as the rocket part of the test checks.
        h.emptySlot = Level.EmptySlot("HouseSlot", go.transform, go.transform.position).gameObject;
        h.emptySlot.SetActive(false);
        go.SetActive(true);
        return h;
    }
    #endregion

    [Fact]
    public void PoisonHouse_SpawnsOnceWavesStartAndFallsToARocketOrTheBoomerMan()
    {
        PoisonHouse[] houses = null;
        Animator man = null;
        Play(3, () =>
        {
            SandPrefabs();
            // Two houses, at x = −4 and x = 0. The boomer man at x = 2 is handed both of them.
            houses = new[] { House(-4f, 2.5f), House(0f, 2.5f) };
            GameObject go = Off("BoomerMan", null, 2f, 2.5f);
            man = go.AddComponent<Animator>();
            BoomerMan b = go.AddComponent<BoomerMan>();
            b.boomTime = 24f;
            b.houses = houses;
            go.SetActive(true);
        });
        Level.Run(2.5f);
        // Houses do not spawn before the waves start, whatever the time.
        Assert.Empty(WaveManager.Instance.listEnemies);
        Level.StartWaves(); // the first wave sets the wave clock to 20 s
        Level.Run(2f);
        // Two seconds after the start, each house has sent one SAND_FAST, which makes two.
        Assert.Equal(2, Enemies(E.SAND_FAST).Count);

        GameObject rocket = Off("RocketExplosion", null, -4f, 2.5f);
        // The rocket is a 0.5 trigger over the first house with a kinematic body. Init(500) is
        // called after activation and is more than the house's 300 health.
        Level.AddTrigger(rocket, 0.5f);
        rocket.AddComponent<Rigidbody2D>().isKinematic = true;
        rocket.SetActive(true);
        rocket.AddComponent<RocketExplosion>().Init(500);
        Engine.Frame(Level.Step);
        Assert.False(houses[0].gameObject.activeSelf);
        Assert.True(houses[0].emptySlot.activeInHierarchy);
        Assert.Equal(MissionData.MISSION_STATUS.WAITING_CLAIM, Mission(MissionData.MISSION_ID.DESTROY_HOUSE));
        // The destroyed house releases exactly one SAND_BIG. Killing it adds no oil, so enemies
        // from houses pay no reward.
        EnemyBase big = Assert.Single(Enemies(E.SAND_BIG));
        int oil = CoinManager.instance.Coin;
        big.TakeDamage(100000);
        Assert.Equal(oil, CoinManager.instance.Coin);

        Level.Run(1.5f);
        // The clock started at 20 s, and 20 + 2 + 1.5 = 23.5 is before boomTime 24, so nothing has
        // been thrown yet. One more second (24.5) brings the single "throw".
        Assert.Empty(man.played);
        Level.Run(1f);
        Assert.Equal(new[] { "throw" }, man.played);
        Assert.True(houses[1].gameObject.activeSelf);
        Level.Run(3f);
        Assert.False(houses[1].gameObject.activeSelf);
        // After the throw the second house falls. The one SAND_BIG in the list is alive, so that
        // house released a fresh one.
        Assert.False(Assert.Single(Enemies(E.SAND_BIG)).IsDeath());
        List<EnemyBase> fast = Enemies(E.SAND_FAST);
        Level.Run(2.5f);
        // With both houses down, no new SAND_FAST appears.
        Assert.Empty(Enemies(E.SAND_FAST).Except(fast));
        NoErrors();
    }

    [Fact]
    public void BoomHouse_TapDropsABombOnEnemiesBelowThenRearmsAfter30s()
    {
        BoomHouse house = null;
        Tentacle near = null, far = null;
        Play(8, () =>
        {
            GameObject go = Off("BoomHouse", null, 0f, 2.5f);
            go.AddComponent<CircleCollider2D>().radius = 0.4f;
            GameObject boom = Level.Obj("boom", go.transform);
            boom.AddComponent<SpriteRenderer>();
            boom.AddComponent<FollowingPath>();
            boom.AddComponent<FloatBoom>().boomSprite = new[] { Sprite.Create("boom"), Sprite.Create("boom_water") };
            house = go.AddComponent<BoomHouse>();
            house.boom = boom;
            go.SetActive(true);
            // One tentacle stands 0.5 below the house, where the bomb falls. The other is 1.5 to
            // the side, out of reach. Each has 250 health.
            near = Tentacle(0f, 2f, 250);
            far = Tentacle(1.5f, 2f, 250);
        });
        Vector3 tap = new Vector3(0f, 2.5f, 0f);
        Level.Tap(tap);
        Level.Run(0.5f);
        // The bomb takes 100 from the near tentacle only, and the bomb's scale drops to zero while
        // it is spent.
        Assert.Equal(150, near.UnitBody.Health);
        Assert.Equal(250, far.UnitBody.Health);
        Assert.Equal(Vector3.zero, house.boom.transform.localScale);
        Assert.Equal(MissionData.MISSION_STATUS.WAITING_CLAIM, Mission(MissionData.MISSION_ID.MAP8_BOOM));
        Level.Tap(tap); // not ready yet
        Level.Run(0.5f);
        Assert.Equal(150, near.UnitBody.Health);

        // Counting both 0.5 s runs, 30.5 s pass since the first tap. This crosses the 30 s rearm,
        // so the bomb's scale is back to one.
        Engine.Run(29.5f, 0.1f);
        Assert.Equal(Vector3.one, house.boom.transform.localScale);
        int before = near.UnitBody.Health; // tentacles heal meanwhile
        Level.Tap(tap);
        Level.Run(0.5f);
        // The second drop also takes 100, measured from the healed value.
        Assert.Equal(before - 100, near.UnitBody.Health);
        NoErrors();
    }

    // The slot on the tortoise is summoned two waves before moveWave. With a tower on it the
    // tortoise waits for its tentacles to die; an empty slot at moveWave kills it.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Tortoise_FreedWhenItsTentaclesDieOrLostWithAnEmptySlot(bool buildTower)
    {
        // Three waves, at 0, 6 and 12 s, so the run passes wave 2 (moveWave).
        Level.MakeWaves = () => new List<Wave> { Wave(0f), Wave(6f), Wave(12f) };
        Tortoise tor = null;
        Play(9, () =>
        {
            GameObject summon = Engine.NewPrefab("Fx_EmptySummon");
            summon.AddComponent<EmptySummon>();
            Add("Effects", summon);
            GameObject go = Off("Tortoise", null, 2.5f, 1.8f);
            tor = go.AddComponent<Tortoise>();
            // moveWave 2. The slot on the tortoise starts hidden, as do the underwater, effect,
            // flatten, confusion and death objects, which the asserts read.
            tor.moveWave = 2;
            tor.tower = Level.EmptySlot("TortoiseSlot", go.transform, go.transform.position).gameObject;
            tor.tower.SetActive(false);
            tor.anim = Ui<Animator>("anim", go.transform);
            tor.underwater = Off("underwater", go.transform);
            tor.eff = Off("eff", go.transform);
            tor.flatten = Off("flatten", go.transform);
            tor.confusion = Off("confusion", go.transform);
            tor.death = Off("death", go.transform);
            // Two tentacles of only 20 health, so the archer towers can kill them within the 7 s
            // run.
            tor.tentacles = new[] { Tentacle(1.7f, 2.6f, 20), Tentacle(3.3f, 2.6f, 20) };
            go.SetActive(true);
        });
        Level.StartWaves();
        Level.Run(1f);
        // One second after the start, the tortoise's slot can be built on and the confusion effect
        // shows.
        Assert.True(tor.tower.activeInHierarchy && tor.confusion.activeSelf);
        if (buildTower)
        {
            SlotController tower = Level.BuildTower(tor.tower.GetComponent<SlotController>(), Constant.TOWER_TYPE.ARCHER, 0);
            // An archer on an ordinary slot is built only as a range baseline for the one on the
            // tortoise.
            SlotController plain = Level.BuildTower(Level.Slots[0], Constant.TOWER_TYPE.ARCHER, 0);
            Level.Run(7f);
            Assert.All(tor.tentacles, t => Assert.True(t.IsDeath()));
            Assert.True(tor.IsFree && !tor.IsDeath && tor.underwater.activeSelf && tor.eff.activeSelf);
            // Freeing the tortoise grants one bonus medal.
            Assert.Equal(1, Constant.GetBonusMedal());
            // The tower on the tortoise gets 2.2 times a plain archer's range scale, compared to 3
            // decimals.
            Assert.Equal(plain.GetComponent<TowerBase>().AttackRange.transform.localScale.x * 2.2f,
                tower.GetComponent<TowerBase>().AttackRange.transform.localScale.x, 3);
            Level.Run(13.5f);
            // After 13.5 s more the tortoise has swum to (0.5, 0.33), still carrying the active
            // tower.
            Assert.Equal(new Vector3(0.5f, 0.33f, 0f), tor.transform.position);
            Assert.True(tower.gameObject.activeInHierarchy);
        }
        else
        {
            Level.Run(5.5f);
            // Without a tower the tortoise dies: its slot hides and its tentacles are removed
            // along with it.
            Assert.True(tor.IsDeath && !tor.IsFree && tor.death.activeSelf && !tor.tower.activeSelf);
            Assert.All(tor.tentacles, t => Assert.False(t.gameObject.activeSelf));
            Level.Run(2.1f);
            // The body is gone 2.1 s later and no medal is given.
            Assert.False(tor.gameObject.activeSelf);
            Assert.Equal(0, Constant.GetBonusMedal());
        }
        NoErrors();
    }

    [Fact]
    public void SandFast_DeathBlastHurtsAlliesAroundButNotEnemies()
    {
        Play(2, SandPrefabs);
        Level.Run(4f); // the hero has landed
        UnitBody hero = GameManager.instance.mainHero.body, away = Ally(-5f, -3f);
        // The near ally stands on the hero. The other ally, at (−5, −3), is out of the blast.
        UnitBody near = Ally(hero.transform.position.x, hero.transform.position.y);
        EnemyBase fast = Spawn(E.SAND_FAST), small = Spawn(E.SAND_SMALL);
        // Both enemies are moved so that their centre points sit on the hero, since centerPoint is
        // offset from the transform.
        fast.transform.position = small.transform.position = hero.transform.position - fast.centerPoint.localPosition;
        fast.TakeDamage(100000);
        // On death the SAND_FAST hides its model.
        Assert.False(fast.anim.gameObject.activeSelf);
        Assert.InRange(500 - near.Health, 3, 6);
        // The hero takes the same blast reduced by its armor, and only once. For example, 5 damage
        // at armor 0.2 gives FloorToInt(5 × 0.8) = 4.
        Assert.Equal(Mathf.FloorToInt((500 - near.Health) * (1f - hero.armor)), hero.healthMax - hero.Health); // hit once
        Assert.Equal(500, away.Health);
        // The SAND_SMALL next to the blast stays at 40 health, so the blast only hurts allies.
        Assert.Equal(40, small.UnitBody.Health);
        NoErrors();
    }

    [Fact]
    public void SandBig_LaysAnEggThatHatchesACoinlessSandFast()
    {
        Level.MakeWaves = () => new List<Wave> { Wave(0f, E.SAND_BIG) };
        Play(2, SandPrefabs);
        Level.StartWaves();
        // At 2.9 s the SAND_BIG is out but no egg has hatched. By 3.1 s it plays "detrung", whose
        // clip event lays the egg.
        Level.Run(2.9f);
        EnemyBase big = Assert.Single(Enemies(E.SAND_BIG));
        Assert.Empty(Enemies(E.SAND_FAST));
        Level.Run(0.2f);
        Assert.Contains("detrung", big.anim.played);
        Vector3 laying = big.transform.position;
        Level.Run(0.3f);
        // The big enemy stands still while laying.
        Assert.Equal(laying, big.transform.position);
        Level.Run(2f);
        EnemyBase fast = Assert.Single(Enemies(E.SAND_FAST));
        // The hatched SAND_FAST takes the parent's path, and killing it pays no oil.
        Assert.Equal("path0", fast.pathName);
        int oil = CoinManager.instance.Coin;
        fast.TakeDamage(100000);
        Assert.Equal(oil, CoinManager.instance.Coin);
        NoErrors();
    }

    [Fact]
    public void SandScop_PoisonsTheAttackerWhenItSurvivesTheHit()
    {
        Play(2, () => Enemy<SandScop>(E.SAND_SCOP));
        UnitBody soldier = Ally(-5f, -3f);
        EnemyBase killed = Spawn(E.SAND_SCOP), hit = Spawn(E.SAND_SCOP);
        // The soldier is passed as the attacker. A killing blow does not poison it.
        killed.TakeDamage(100000, SoundText.TEXT.MAX, 0f, soldier);
        Assert.False(soldier.IsPoison());
        hit.TakeDamage(10, SoundText.TEXT.MAX, 0f, soldier);
        // A hit the scop survives poisons the attacker.
        Assert.True(soldier.IsPoison());
        hit.InitPoison(30, 3f);
        // A scop cannot itself be poisoned.
        Assert.False(hit.IsPoison());
        Level.Run(3.5f);
        Assert.Equal(410, soldier.Health); // 30 a second for 3 s
        Assert.False(soldier.IsPoison());
        Assert.False(killed.gameObject.activeSelf); // no sand boss to eat the corpse
        NoErrors();
    }

    // The sand boss's spit: a 0.5 s arc that lands on the point it was thrown at.
    [Fact]
    public void BossExplosionBullet_LandsOnItsTargetWithinTMax()
    {
        Play(2, () =>
        {
            GameObject b = Engine.NewPrefab("BossBullet");
            BossExplosionBullet arc = b.AddComponent<BossExplosionBullet>();
            // The arc lasts tMax 0.5 s under gravity g 10.
            arc.tMax = 0.5f;
            arc.g = 10f;
            Add("World1", b, Level.PoolEffect("SandBossExplosion", "World1"), Level.PoolEffect("SandBossPoison", "World1"));
        });
        // Thrown from (−4, 0) toward (2, −1). The 0.6 s run is longer than tMax, so the bullet has
        // landed and returned to its pool.
        Transform bullet = MyPool.SpawnObj("World1", "BossBullet", new Vector3(-4f, 0f, 0f), Quaternion.identity);
        bullet.GetComponent<BossExplosionBullet>().Init(new Vector3(2f, -1f, 0f));
        Level.Run(0.6f);
        Assert.False(bullet.gameObject.activeSelf);
        // Precision 1 rounds to one decimal, so the explosion's x must round to 2.0.
        Assert.Equal(2f, GameObject.Find("SandBossExplosion").transform.position.x, 1);
        NoErrors();
    }

    [Fact]
    public void WaterKill_DrownsTheHeroForGoodButLetsEnemiesSwim()
    {
        Play(10, () =>
        {
            WaterSmall w = Enemy<WaterSmall>(E.WATER_SMALL);
            w.waterBody = Off("swim", w.transform);
            Add("World2", Level.PoolEffect("WaterExplode", "World2"));
        });
        Level.Run(4f);
        HeroUnit hero = GameManager.instance.mainHero;
        EnemyBase walker = Spawn(E.WATER_SMALL);
        Vector3 at = hero.body.transform.position;
        // The swimmer is 0.4 to the hero's side, inside the 2 × 1 trigger that is centred on the
        // hero.
        walker.transform.position = at + new Vector3(0.4f, 0f, 0f);
        GameObject water = Off("Water", null, at.x, at.y);
        water.tag = "Water";
        BoxCollider2D box = water.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(2f, 1f);
        // The kinematic body lets the water trigger register the units inside it on the next
        // frame.
        water.AddComponent<Rigidbody2D>().isKinematic = true;
        water.AddComponent<WaterKill>();
        water.SetActive(true);
        Engine.Frame(Level.Step);
        Assert.Equal(HeroUnit.STATE.DEATH, hero.State);
        Assert.Equal(0, hero.body.Health);
        Assert.Equal(150, walker.UnitBody.Health);
        // The enemy keeps its 150 health and switches to SWIM, then goes back to MOVE within 3 s.
        Assert.Equal(EnemyBase.STATE.SWIM, walker.State);
        Level.Run(3f);
        Assert.Equal(EnemyBase.STATE.MOVE, walker.State);
        Level.Run(13f);
        // Thirteen seconds later the hero is still dead, so drowning is not undone.
        Assert.Equal(HeroUnit.STATE.DEATH, hero.State);
        NoErrors();
    }

    [Fact]
    public void WaterDivide_SplitsIntoFiveSlimesThatMergeBackOrLetItDie()
    {
        Play(10, () =>
        {
            WaterDivide d = Enemy<WaterDivide>(E.WATER_DIVIDE);
            d.waterBody = Off("swim", d.transform);
            d.shadow = Level.Obj("shadow", d.transform);
            d.merge = Off("merge", d.transform).AddComponent<Animator>();
            WaterSlem s = Enemy<WaterSlem>(E.WATER_SLEM);
            s.waterBody = Off("swim", s.transform);
            s.shadow = Level.Obj("shadow", s.transform);
            s.divideBullet = Off("fly", s.transform).AddComponent<Animator>();
            Add("World2", Level.PoolEffect("DivideDie", "World2"), Level.PoolEffect("WaterExplode", "World2"));
        });
        EnemyBase divide = Spawn(E.WATER_DIVIDE);
        divide.TakeDamage(100000);
        WaterSlem[] slems = Object.FindObjectsOfType<WaterSlem>();
        Assert.Equal(5, slems.Length);
        // On death the divider splits into five slimes of 180 health each.
        Assert.All(slems, s => Assert.Equal(180, s.UnitBody.Health));
        slems[0].TakeDamage(100000);
        slems[1].TakeDamage(100000);
        // Two slimes are killed and the other three merge back within 6.5 s, bringing the divider
        // back to MOVE.
        Level.Run(6.5f);
        Assert.Equal(EnemyBase.STATE.MOVE, divide.State);
        Assert.Equal(270, divide.UnitBody.Health); // three of five back: 3 * 900 / 10
        Assert.Empty(Object.FindObjectsOfType<WaterSlem>());

        int oil = CoinManager.instance.Coin;
        divide.TakeDamage(100000);
        slems = Object.FindObjectsOfType<WaterSlem>();
        Assert.Equal(5, slems.Length);
        foreach (WaterSlem s in slems)
            s.TakeDamage(100000);
        // When all five slimes die, the divider stays in the enemy list until its wait runs out,
        // and is gone after 6.5 s.
        Assert.Contains(divide, WaveManager.Instance.listEnemies);
        Level.Run(6.5f);
        Assert.DoesNotContain(divide, WaveManager.Instance.listEnemies);
        // Only that final death pays, and it pays 60 oil.
        Assert.Equal(oil + 60, CoinManager.instance.Coin);
        NoErrors();
    }

    [Fact]
    public void LaserGun_FiresOnWavesOfPaths1And2AndBreaksOnTheLast()
    {
        // Waves come every 6 s on paths "0", "1", "0" and "0, 2". Wave 1 brings path 1, and the
        // last brings path 2.
        Level.MakeWaves = () => new[] { "0", "1", "0", "0, 2" }.Select((p, i) => new Wave { timeSpawn = 6f * i, listPath = p }).ToList();
        LaserGun gun = null;
        Play(12, () =>
        {
            GameObject go = Off("LaserGun");
            gun = go.AddComponent<LaserGun>();
            gun.waveManager = WaveManager.Instance;
            gun.camShake = Camera.main.gameObject.AddComponent<CameraShake>();
            gun.spr = Ui<SpriteRenderer>("glow", go.transform);
            gun.charge = Off("charge", go.transform).AddComponent<ParticleSystem>();
            gun.groupSoldier = Ui<Animator>("soldiers", go.transform);
            gun.plasma = Off("plasma", go.transform);
            gun.plasma.AddComponent<Animator>();
            gun.muzzle = Off("muzzle", go.transform);
            gun.muzzle.AddComponent<Animator>();
            gun.gunImg = Level.Obj("gun", go.transform);
            gun.errorGun = Off("brokenGun", go.transform);
            gun.bossAnim = Level.Obj("Boss", null, 4f, 2f).AddComponent<Animator>();
            go.SetActive(true);
        });
        WaveManager wm = WaveManager.Instance;
        // runTo steps frames with no limit of its own. It needs the wave clock to keep rising
        // until it reaches t.
        Action<float> runTo = t => { while (wm.TimeCount < t) Engine.Frame(Level.Step); };
        Level.StartWaves();
        runTo(7.9f);
        // By clock 7.9 the gun is charging for the wave on path 1, and the boss has played nothing
        // yet.
        Assert.True(gun.charge.gameObject.activeSelf);
        Assert.Empty(gun.bossAnim.played);
        runTo(17.5f);
        // By 17.5 the boss has played only "choang", and the gun is still whole.
        Assert.Equal(new[] { "choang" }, gun.bossAnim.played);
        Assert.False(gun.errorGun.activeSelf);
        runTo(24.5f);
        // The last wave, with path 2, plays "goiquai" then "di". The broken gun replaces the gun
        // image and the boss object hides.
        Assert.Equal(new[] { "choang", "goiquai", "di" }, gun.bossAnim.played);
        Assert.True(gun.errorGun.activeSelf && !gun.gunImg.activeSelf && !gun.bossAnim.gameObject.activeSelf);
        NoErrors();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void IceBig_SnowBallHitsTheAllyOnlyWhereItWasAimed(bool stays)
    {
        Play(11, () =>
        {
            IceBig ice = Enemy<IceBig>(E.ICE_BIG);
            // The ice giant is made a ranged attacker with a 1.2 trigger range. Its "nemxa" clip
            // fires Shoot from the hand point.
            ice.attackType = EnemyBase.ATTACK_TYPE.RANGE;
            ice.shootPoint = Level.Obj("hand", ice.transform, 0.2f, 0.3f).transform;
            GameObject range = Level.Obj("range", ice.transform);
            Level.AddTrigger(range, 1.2f);
            ice.enemyRange = range.AddComponent<EnemyRange>();
            Clip(ice.anim, "nemxa", "Shoot");
            GameObject ball = Engine.NewPrefab("SnowBall");
            ball.AddComponent<SnowBall>();
            Add("World3", ball);
        });
        // The ally stands at (−4.5, 1.5), where the spawned ice giant meets it.
        UnitBody soldier = Ally(-4.5f, 1.5f);
        Spawn(E.ICE_BIG);
        // Up to 200 frames are allowed for the first snowball to appear.
        for (int i = 0; i < 200 && Object.FindObjectOfType<SnowBall>() == null; i++)
            Engine.Frame(Level.Step);
        SnowBall thrown = Object.FindObjectOfType<SnowBall>();
        Assert.NotNull(thrown);
        if (!stays)
            soldier.transform.position += Vector3.down;
        Level.Run(1f);
        Assert.False(thrown.gameObject.activeSelf);
        // A hit costs 20 to 30. A miss leaves the ally at 500.
        Assert.InRange(500 - soldier.Health, stays ? 20 : 0, stays ? 30 : 0);
        NoErrors();
    }

    [Fact]
    public void IceSmall_TurnsRedBelowHalfHealthAndRunsTwiceAsFast()
    {
        Play(11, () =>
        {
            IceSmall ice = Enemy<IceSmall>(E.ICE_SMALL);
            // Model 0 is the normal animator and model 1 the red one, which starts hidden.
            ice.modelAnim = new[] { ice.anim, Off("red", ice.transform).AddComponent<Animator>() };
            ice.redEff = Ui<ParticleSystem>("redEff", ice.transform);
        });
        IceSmall calm = (IceSmall)Spawn(E.ICE_SMALL), angry = (IceSmall)Spawn(E.ICE_SMALL);
        angry.TakeDamage(250); // 200 through its 20% armor: exactly half is not below half
        Engine.Frame(Level.Step);
        Assert.False(angry.IsRed);
        angry.TakeDamage(10);
        Engine.Frame(Level.Step);
        Assert.True(angry.IsRed && !calm.IsRed);
        Assert.True(angry.modelAnim[1].gameObject.activeSelf && !angry.modelAnim[0].gameObject.activeSelf);
        float x0 = calm.transform.position.x, x1 = angry.transform.position.x;
        Level.Run(1f);
        // Over one second the red one covers twice the calm one's distance, to one decimal.
        Assert.Equal(2.0, (angry.transform.position.x - x1) / (calm.transform.position.x - x0), 1);
        NoErrors();
    }

    [Fact]
    public void IceHide_SurfacesIntoEatThatAFightLetsFinishAndStaysDead()
    {
        Play(11, () =>
        {
            IceHide ice = Enemy<IceHide>(E.ICE_HIDE);
            ice.hide = Off("hide", ice.transform);
            ice.hide.AddComponent<ParticleSystem>();
            ice.hide.AddComponent<CircleCollider2D>();
            ice.enemyBack = Off("back", ice.transform);
        });
        IceHide ice = (IceHide)Spawn(E.ICE_HIDE);
        ice.StartFight();
        // The first StartFight brings the hidden enemy up into EAT.
        Assert.True(!ice.IsHide && ice.State == EnemyBase.STATE.EAT);
        ice.StartFight();
        // Calling StartFight again during EAT leaves the state unchanged.
        Assert.Equal(EnemyBase.STATE.EAT, ice.State);
        ice.TakeDamage(100000);
        ice.StartFight();
        // After death, StartFight cannot bring it back out of DEATH.
        Assert.Equal(EnemyBase.STATE.DEATH, ice.State);
        NoErrors();
    }

    // The cave fires once the waves have started (one wave, no enemies, no hero: the two soldiers
    // are the only bodies). Run at 60 fps: the bullet's 10 u/s steps can miss the 0.08 arrival
    // check at 30 fps.
    [Fact]
    public void MonsterBullet_KillsOneRandomUnitThenFliesBackToTheCave()
    {
        Constant.SetSelectedHero(-1);
        // A single wave at 20 s with no slots starts the clock without adding enemies.
        Level.MakeWaves = () => new List<Wave> { new Wave { timeSpawn = 20f, listPath = "0" } };
        Play(14, () =>
        {
            GameObject b = Engine.NewPrefab("MonsterBullet");
            b.AddComponent<MonsterBullet>();
            Add("World1", b, Level.PoolEffect("MonsterBulletExplosion", "World1"));
            // The cave fires every 6 s, but only once the waves have started.
            Level.Obj("Cave", null, -5f, -4f).AddComponent<MonsterCave>().timeSpawn = 6f;
        });
        // A fixed seed makes the cave's random choice of unit repeat on each run.
        UnityEngine.Random.InitState(5);
        UnitBody a = Ally(2f, 1f), b2 = Ally(-2f, -2f);
        // Eight seconds before StartWaves pass with no bullet fired.
        Engine.Run(8f, 1f / 60f);
        Assert.Null(Object.FindObjectOfType<MonsterBullet>());
        Level.StartWaves();
        // 6.2 s after the start, past the cave's 6 s, the bullet is in flight.
        Engine.Run(6.2f, 1f / 60f);
        MonsterBullet shot = Object.FindObjectOfType<MonsterBullet>();
        Assert.NotNull(shot);
        Engine.Run(5f, 1f / 60f);
        // Exactly one of the two allies is killed, and the bullet has returned to its pool.
        Assert.Equal(1, new[] { a, b2 }.Count(u => u.Health == 0));
        Assert.False(shot.gameObject.activeSelf);
        NoErrors();
    }

    #region Endless
    // The scene's WaveManager in endless mode with its generator of two like configs (SAND_SMALL,
    // gate A, a boss turn); gate A's paths 1-4 and the boss paths 21-24 copy path0.
    static EndlessDataGeneratation Endless(int oil)
    {
        // The scene's WaveManager is destroyed at once, so the manager built below becomes
        // WaveManager.Instance.
        Object.DestroyImmediate(WaveManager.Instance.gameObject);
        List<Vector3> road = WaypointManager.instance.GetPathData("path0").linePoints;
        // Paths 3 and 4, and 21 to 24, are added as copies of path0's points.
        foreach (int i in new[] { 3, 4, 21, 22, 23, 24 })
            WaypointManager.instance.pathList.Add(new PathData { pathName = "path" + i, linePoints = road.ToList() });
        GameObject genGo = Off("EndlessMode"), wmGo = Off("WaveManager");
        WaveManager wm = wmGo.AddComponent<WaveManager>();
        wm.isEndlessMode = true;
        // The endless manager starts with the same first coin as the level.
        wm.firstCoin = Level.FirstCoin;
        EndlessDataGeneratation gen = genGo.AddComponent<EndlessDataGeneratation>();
        gen.waveManager = wm;
        gen.gate = genGo.AddComponent<Animator>();
        List<MonsterConfig> small = new List<MonsterConfig> { new MonsterConfig { monsterType = E.SAND_SMALL, priority = 1 } };
        // Each config sends SAND_SMALL on gate A with 120 oil and 12 s spawn time. Its boss turn
        // takes SAND_SMALL at boss oil 1.
        WaveConfig config = new WaveConfig { monsterList = small, totalOil = oil, spawnTime = 12f,
            isBossTurn = true, bossList = small, totalOilBoss = 1, gateList = new List<GateConfig> { new GateConfig { typeGate = TypeGate.A, priority = 1 } } };
        gen.baseListWaveConfig = new List<WaveConfig> { config, config };
        // The generator is activated before the manager.
        genGo.SetActive(true);
        wmGo.SetActive(true);
        return gen;
    }

    [Fact]
    public void Endless_WavesSpendTheOilBudgetAndEachLoopSendsStrongerBosses()
    {
        Constant.SetSelectedHero(-1);
        // 1000 hearts keep leaked walkers from ending the game in the middle of the loops. The
        // seed fixes the gate paths and counts.
        Level.Hearts = 1000;
        UnityEngine.Random.InitState(3);
        EndlessDataGeneratation gen = null;
        Play(15, () =>
        {
            // The boss prefab is SAND_SMALL under the name "ENDLESS_BOSS_SAND_SMALL". The
            // SpriteRenderer on its animator carries the boss tint the test reads.
            Enemy<EnemyBase>(E.SAND_SMALL, "ENDLESS_BOSS_SAND_SMALL").anim.gameObject.AddComponent<SpriteRenderer>();
            Add("Effects", Level.EffectPrefab("BossEffect", 1000f));
            gen = Endless(120);
        });
        WaveManager wm = WaveManager.Instance;
        // The start button's preview of the coming wave: one row of SAND_SMALL.
        Func<int> preview = () => int.Parse(GameManager.instance.btStart.GetComponentsInChildren<EnemyWaveInfo>(true)[0].textNumber.text);
        int first = preview();
        // first × 6 lies in [120, 161], so the first wave previews 20 to 26 SAND_SMALL.
        Assert.InRange(first * 6, 120, 120 + 6 * 7 - 1);
        HashSet<EnemyBase> walkers = new HashSet<EnemyBase>(), bosses = new HashSet<EnemyBase>();
        Level.StartWaves();
        // Frames run until wave 2 starts or the clock passes 60. Each enemy seen is sorted by
        // whether it carries a BossEffector.
        while (wm.CurrentWave < 2 && wm.TimeCount < 60f)
        {
            Engine.Frame(Level.Step);
            foreach (EnemyBase e in wm.listEnemies)
                (e.GetComponent<BossEffector>() != null ? bosses : walkers).Add(e);
        }
        // Every walker previewed came, and each used one of gate A's four paths.
        Assert.Equal(first, walkers.Count);
        Assert.All(walkers, e => Assert.Contains(e.pathName, new[] { "path1", "path2", "path3", "path4" }));
        Assert.InRange(bosses.Count, 3, 7);
        // The bosses come on paths 21 to 24 only.
        Assert.All(bosses, e => Assert.Contains(e.pathName, new[] { "path21", "path22", "path23", "path24" }));
        Assert.All(bosses, e => Assert.Equal(192, e.UnitBody.healthMax)); // loop 0: 4.8x a 40-health walker
        Assert.InRange(wm.TimeCount, 15f, 40f); // 15 s after the last spawn
        EnemyBase gone = bosses.First(e => !e.gameObject.activeSelf); // back in the pool: no longer red
        Assert.Equal(Color.white, gone.anim.GetComponent<SpriteRenderer>().color);
        // The bosses that come within 8 s once wave n has started (the pool may hand out earlier ones again).
        Func<int, List<EnemyBase>> bossesOf = n =>
        {
            // The loop stops waiting if the game pauses or ends (timeScale 0), and then checks
            // what the 8 s run brings.
            while (wm.CurrentWave <= n && Time.timeScale > 0f)
                Engine.Frame(Level.Step);
            HashSet<EnemyBase> before = new HashSet<EnemyBase>(wm.listEnemies);
            Level.Run(8f);
            // Only bosses not in the list before the run count, so earlier bosses do not get mixed
            // in.
            List<EnemyBase> next = wm.listEnemies.Where(e => e.GetComponent<BossEffector>() != null && !before.Contains(e)).ToList();
            Assert.NotEmpty(next);
            return next;
        };

        // Loop 1 is drawn the frame after wave 1 starts, before its bosses come: both configs get
        // 10% more oil and a second more, walkers 10% more health once, so the bosses are 5x44.
        Assert.All(bossesOf(1), e => Assert.Equal(220, e.UnitBody.healthMax));
        // 120 × 1.1 = 132 oil, and 12 + 1 = 13 s of spawn time.
        Assert.Equal(132, gen.baseListWaveConfig[0].totalOil);
        Assert.Equal(13f, gen.baseListWaveConfig[1].spawnTime);
        // The preview of wave 2 comes with the indicator once wave 1's last slot has spawned.
        while (!GameManager.instance.listIndicator[0].gameObject.activeSelf)
            Engine.Frame(Level.Step);
        // The new budget bounds the preview: 132 / 6 = 22 up to 173 / 6, which gives 22 to 28
        // walkers.
        Assert.InRange(preview() * 6, 132, 132 + 6 * 7 - 1);
        // Loop 2, drawn as wave 3 starts: 5.2x a 48-health walker.
        Assert.All(bossesOf(3), e => Assert.Equal(250, e.UnitBody.healthMax));
        NoErrors();
    }

    [Fact]
    public void EndlessShop_SellsAHireHeroOnceAndThreeDifferentItemsForTheirPriceWhileTheGamePauses()
    {
        EndlessShop shop = null;
        GameItem[] wheel = new GameItem[6];
        Play(15, () =>
        {
            // Six wheel items, one per ITEM_TYPE value 0 to 5, indexed by type, so a bought item
            // can be looked up as wheel[(int)type].
            for (int t = 0; t < 6; t++)
            {
                GameObject g = Off("item" + t, ButtonGameItem.instance.listItem);
                wheel[t] = g.AddComponent<GameItem>();
                wheel[t].type = (ShopItem.ITEM_TYPE)t;
                wheel[t].txtCount = Ui<Text>("count", g.transform);
                wheel[t].selected = Level.Obj("selected", g.transform);
                wheel[t].disable = Level.Obj("disable", g.transform);
                wheel[t].bgTotal = Level.Obj("total", g.transform);
                g.SetActive(true);
            }
            GameObject go = Off("EndlessShop");
            shop = go.AddComponent<EndlessShop>();
            shop.black = Off("black", go.transform);
            shop.listSupply = new List<ItemSupply>();
            // Four supply rows. The test expects row 0 to be a hero hire and rows 1 to 3 to be
            // items.
            for (int i = 0; i < 4; i++)
            {
                ItemSupply s = Ui<ItemSupply>("supply" + i, go.transform);
                s.iconCurrency = Ui<Image>("currency", s);
                s.iconItem = Ui<Image>("icon", s);
                s.valueText = Ui<Text>("value", s);
                s.priceText = Ui<Text>("price", s);
                s.spriteCurrency = new[] { Sprite.Create("gem"), Sprite.Create("oil") };
                s.spriteItem = Enum.GetNames(typeof(ShopItem.ITEM_TYPE)).Select(Sprite.Create).ToArray();
                s.heroAtlas = new SpriteAtlas();
                s.buttonBuy = Level.Obj("buy", s.transform);
                shop.listSupply.Add(s);
            }
            go.SetActive(true);
        });
        Level.Run(1.5f); // the main hero is in the scene
        // Space is held for exactly one frame, which opens the shop and pauses the game.
        Input.SetKey(KeyCode.Space, true);
        Engine.Frame(Level.Step);
        Input.SetKey(KeyCode.Space, false);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(shop.black.activeSelf);
        ItemSupply hire = shop.listSupply[0];
        Assert.Equal(ItemSupply.SUPPLY_TYPE.HERO, hire.supplyType);
        // The hire is never ZACK or CAPTAIN_LEO, and the hero it offers comes at level 4, 7 or 10.
        Assert.DoesNotContain(hire.heroType, new[] { HeroData.HERO_TYPE.ZACK, HeroData.HERO_TYPE.CAPTAIN_LEO });
        Assert.Contains(hire.itemValue, new[] { 4, 7, 10 });
        Assert.Equal("1000", hire.priceText.text);
        List<ItemSupply> items = shop.listSupply.Skip(1).ToList();
        // The three items cost 300 oil each and are all different types. The hire costs 1000, paid
        // in gems.
        Assert.All(items, s => Assert.True(s.priceText.text == "300" && s.currencyType == ItemSupply.CURRENCY.OIL));
        Assert.Equal(3, items.Select(s => s.itemType).Distinct().Count());
        GameItem bought = wheel[(int)items[0].itemType];
        // The level's 250 oil and no gems buy nothing; then each is paid in its currency.
        items[0].OnBuy();
        hire.OnBuy();
        // Both unpaid buys keep their buy buttons, and the wheel item still cannot be used.
        Assert.True(items[0].buttonBuy.activeSelf && hire.buttonBuy.activeSelf);
        Assert.False(bought.CanConsume());
        CoinManager.instance.Coin += 50;
        CoinManager.instance.Gem = 1000;
        items[0].OnBuy();
        hire.OnBuy();
        Assert.False(items[0].buttonBuy.activeSelf || hire.buttonBuy.activeSelf);
        Assert.True(bought.CanConsume());
        // 250 + 50 = 300 oil pays the item and 1000 gems pay the hire, which leaves both at zero.
        Assert.Equal(0, CoinManager.instance.Coin + CoinManager.instance.Gem);
        HeroData.HERO_TYPE hired = hire.heroType;
        UnityEngine.Random.InitState(1);
        // Under a fixed seed, ten refreshes never offer the hired hero again.
        for (int i = 0; i < 10; i++)
        {
            shop.ShowShop();
            Assert.NotEqual(hired, hire.heroType);
        }
        shop.OnBack();
        // Closing the shop gives back timeScale 1 and hides the overlay.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(shop.black.activeSelf);
        // A hire bought and dropped as its slot hides lands at its level beside the main hero, in a scene with no ship too.
        GameManager.instance.ship = null;
        HeroUnit main = GameManager.instance.mainHero;
        CoinManager.instance.Gem = 1000;
        hire.OnBuy();
        hire.gameObject.SetActive(false);
        Level.Run(1.5f);
        // The hire arrives at its offered level and the main hero stays the same.
        Assert.Equal(hire.itemValue, GameManager.instance.ListHeroes.Single(h => h.heroType == hire.heroType).Level);
        Assert.Same(main, GameManager.instance.mainHero);
        NoErrors();
    }
    #endregion
}
