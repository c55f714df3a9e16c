/*
 * Drives the story content of the game through a simulated engine. Each test loads a map through
 * Level, wires its extra scene objects by hand, advances time with Level.Run, Engine.Frame or
 * RunUntil, and asserts on animator play lists, health, mission status, camera state and
 * Engine.errors. The builders in the first region make child objects, animators, pooled effects
 * and the whole water boss scene, and the tests combine them. Level.MakeWaves is static, so the
 * constructor and Dispose both put back Level.DefaultWaves. Tests that want their own waves
 * (Walkers or a lambda) assign MakeWaves before Level.Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mr1;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;
using H = HeroData.HERO_TYPE;

/// <summary>Intros, guides and talks (J23), the heroes Nova, Tin and Podi (J37), the water boss (J55) and the story unlocks.</summary>
public class StoryTests : TestHost
{
    /// <summary>
    /// The TestHost constructor has already reset the engine and pointed PlayerPrefs at a fresh
    /// file when this runs. Restoring the default waves here keeps a wave override from an earlier
    /// test out of this one.
    /// </summary>
    public StoryTests()
    {
        Level.Register();
        Level.MakeWaves = Level.DefaultWaves;
    }

    public override void Dispose()
    {
        // MakeWaves is reset before base.Dispose, because the static factory outlives this test
        // instance while the engine and prefs file are torn down by the base.
        Level.MakeWaves = Level.DefaultWaves;
        base.Dispose();
    }

    #region Builders
    /// <summary>
    /// Tests use the active flag for objects that must start hidden (talk bubbles, effects, the
    /// health bar) so they can later assert that the code under test switched them on.
    /// </summary>
    static GameObject Child(string name, Transform parent, bool active = true, float x = 0f, float y = 0f)
    {
        GameObject go = Level.Obj(name, parent, x, y);
        go.SetActive(active);
        return go;
    }

    /// <summary>An animator on a new child whose listed states call their event on receiver (play's clips).</summary>
    static Animator Anim(string name, Transform parent, bool active, GameObject receiver = null, params (string state, string ev)[] clips)
    {
        // "idle" is passed as the starting state. Tests that look for the last real clip filter it
        // out of the play list, as the Podi test does.
        Animator anim = Level.ClipAnim(name, parent, receiver, "idle", clips);
        anim.gameObject.SetActive(active);
        return anim;
    }

    /// <summary>A blank effect of the pool that takes itself back there.</summary>
    static GameObject Effect(string pool, string name)
    {
        // The prefab is added to the named pool so that spawning it by name finds it. The pool
        // must already exist, which is why WaterBossScene creates "BOSS2" before calling this.
        GameObject e = Level.PoolEffect(name, pool, 0.5f);
        PoolManager.Pools[pool].Add(e.transform);
        return e;
    }

    /// <summary>Loads map n with the hero chosen, and runs until the ship has dropped it.</summary>
    static HeroUnit LoadWithHero(int map, H type)
    {
        // The hero is chosen before Level.Load so the loaded map spawns that hero. The 3.5 s run
        // covers the drop, and the caller casts the result to the hero's own class.
        Constant.SetSelectedHero((int)type);
        Level.Load(map);
        Level.Run(3.5f);
        return GameManager.instance.mainHero;
    }

    /// <summary>A wave of n walkers on path0, spacing seconds apart; the next wave is far off.</summary>
    static Func<List<Wave>> Walkers(EnemyData.ENEMY_TYPE type, int n, float spacing = 2f)
    {
        // A factory is returned instead of a list, so each call builds new Wave objects and no
        // test shares spawned state with another. Walkers(SAND_NORMAL, 5) gives a first wave at 1
        // s with five walkers 2 s apart on path index 0, then a second, empty wave at 400 s that
        // stays pending for the length of any test here.
        return () =>
        {
            Wave w = new Wave { timeSpawn = 1f, listPath = "0" };
            w.listSlot.Add(new EnemySlot { pathIndex = 0, number = n, timeSpawn = spacing, type = type });
            return new List<Wave> { w, new Wave { timeSpawn = 400f, listPath = "0" } };
        };
    }

    static bool RunUntil(Func<bool> done, float seconds)
    {
        // Steps in Level.Step frames until done() holds or the seconds run out. If done() is
        // already true, no frame is run.
        for (float t = 0; t < seconds && !done(); t += Level.Step)
            Engine.Frame(Level.Step);
        // done() is checked once more, so a condition first met on the final frame still returns
        // true.
        return done();
    }

    /// <summary>A "soldier" body of 1000 health without armor.</summary>
    static UnitBody Soldier(Vector3 at)
    {
        // The "soldier" tag is set before the body is made. With 1000 health, a bubble volley
        // cannot kill it, so the damage can be read back as 1000 minus Health.
        GameObject go = new GameObject("soldier");
        go.tag = "soldier";
        go.transform.position = at;
        UnitBody b = Level.Body(go, go);
        b.Init(go, 0, 1f, 1000, 0f, 0f);
        return b;
    }

    /// <summary>
    /// Map11's water boss: lanes path1..path12 of 40 points along y=-1.5 (bubbles aim at point 25
    /// of path1-4 or 35 of path9-12), the "BOSS2" pool, the boss under water with its surfacing
    /// animators, and the PodiStory with Podi waiting hidden in the scene.
    /// </summary>
    static WaterBoss WaterBossScene(int waveHide, params BossWave[] waves)
    {
        WaypointManager wm = WaypointManager.instance;
        // Only path0 is kept, so pathList ends up as path0 followed by path1..path12 in order.
        wm.pathList.RemoveAll(p => p.pathName != "path0");
        for (int k = 1; k <= 12; k++)
            wm.pathList.Add(new PathData { pathName = "path" + k, linePoints = Enumerable.Range(0, 40).Select(i => new Vector3(-6f + i * 0.3f, -1.5f, 0)).ToList() });
        // The pool is created first because the bubble prefab and both effects are added to it by
        // name.
        PoolManager.Pools.Create("BOSS2");
        GameObject b = Engine.NewPrefab("BubbleBullet");
        BossBubble bubble = b.AddComponent<BossBubble>();
        bubble.poolName = "BOSS2";
        bubble.shadow = Level.Obj("shadow", b.transform).transform;
        bubble.bubbleImage = Level.Obj("bubble", b.transform).transform;
        PoolManager.Pools["BOSS2"].Add(b.transform);
        Effect("BOSS2", "water_explosion_boss");
        Effect("BOSS2", "CanonBoomExplosion");

        GameObject podiPrefab = Level.HeroPrefab(H.PODI);
        // The prefab is deactivated before Instantiate, so the Podi copy starts inactive. The test
        // later checks that Podi stays hidden until the story brings it in.
        podiPrefab.SetActive(false);
        PodiStory story = new GameObject("PodiStory").AddComponent<PodiStory>();
        story.podi = UnityEngine.Object.Instantiate(podiPrefab, new Vector3(2.6f, 2f, 0), Quaternion.identity).GetComponent<Podi>();
        // Podi's targetPoint starts on Podi's own spawn position at (2.6, 2).
        story.podi.targetPoint.position = story.podi.transform.position;
        story.bossTalk = Child("bossTalk", story.transform, false);
        story.podiTalk = Child("podiTalk", story.transform, false);

        GameObject go = new GameObject("WaterBoss");
        // The boss object stays inactive while its components are added and its fields are filled.
        // Unity defers Awake and OnEnable on inactive objects, so the WaterBoss only wakes at the
        // SetActive(true) below, with every reference in place.
        go.SetActive(false);
        go.tag = "Enemy";
        go.transform.position = new Vector3(0f, 2.6f, 0);
        Level.Body(go, go);
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        WaterBoss boss = go.AddComponent<WaterBoss>();
        boss.enemyType = EnemyData.ENEMY_TYPE.WATER_BOSS;
        boss.centerPoint = Level.Obj("center", go.transform, 0f, 0.3f).transform;
        // The model animator starts hidden. The test uses its active state to see whether the boss
        // has surfaced. Its "attack" clip fires the "nhaquai" event on the boss object.
        boss.anim = Anim("model", go.transform, false, go, ("attack", "nhaquai"));
        boss.deathAmin = Anim("deathAnim", go.transform, false);
        boss.water_appear = Anim("water_appear", go.transform, false);
        boss.water_appear1 = Anim("water_appear1", go.transform, false);
        // Only the land animator starts active; the surfacing and death animators start hidden.
        boss.land = Anim("land", go.transform, true);
        boss.shootPoint = Child("shootPoint", go.transform, true, 0f, 0.8f);
        boss.sleepEffect = Child("sleep", go.transform);
        boss.stone = Child("stone", go.transform);
        boss.soundEffect = Child("sound", go.transform, false);
        boss.rockEffect = Child("rock", go.transform, false);
        boss.healthBar = Child("healthBar", go.transform, false);
        boss.bossWave = go.AddComponent<Boss2Wave>();
        // Boss2Wave takes the surfacing schedule: for each BossWave, when the boss appears and
        // hides and which bubble volleys it fires.
        boss.bossWave.waves = waves;
        boss.storyController = story;
        boss.health = 15000;
        // waveHide is the wave at whose start the boss leaves for the story. The water boss test
        // passes 2 and waits for CurrentWave == 2 before checking the cut-scene.
        boss.waveHide = waveHide;
        boss.bubbleMinDamage = 20;
        // The bubble damage bounds are 20 and 30. The test expects 20 to 29 per bubble, so two
        // bubbles come to 40..58.
        boss.bubbleMaxDamage = 30;
        go.SetActive(true);
        return boss;
    }
    #endregion

    // Map6 and Map11 are won with Nova / Podi as the hero, who may fall once on the way.
    [Theory]
    [InlineData(6, H.NOVA, false)]
    [InlineData(6, H.NOVA, true)]
    [InlineData(11, H.PODI, false)]
    [InlineData(11, H.PODI, true)]
    public void StoryMapVictory_UnlocksItsHeroAndCountsTheHeroAliveMission(int map, H type, bool heroDies)
    {
        HeroUnit hero = LoadWithHero(map, type);
        // The story hero must still be locked before the win, so the unlock asserted at the end
        // comes from this victory.
        Assert.False(Constant.IsUnlockHero(type));
        // An archer at level 0 goes on every slot, so the default waves can be beaten within
        // PlayToEnd's 200 s.
        foreach (SlotController slot in Level.Slots.ToList())
            Level.BuildTower(slot, Constant.TOWER_TYPE.ARCHER, 0);
        Level.StartWaves();
        if (heroDies)
        {
            // The damage is far above any hero's health, and the 0.5 s run lets the death register
            // before the waves are played out.
            hero.body.TakeDamage(100000);
            Level.Run(0.5f);
        }
        Level.Result r = Level.PlayToEnd(200f);
        Assert.True(r.victory, r.ToString());
        MissionData.MISSION_ID live = type == H.NOVA ? MissionData.MISSION_ID.NOVA_LIVE : MissionData.MISSION_ID.PODI_LIVE;
        MissionData m = MissionController.instance.ListMission.Single(x => x.missionID == live);
        // The hero-alive mission is DONE only when the hero never fell. After one death it stays
        // PROGRESSING, yet the map is still won and the hero is still unlocked.
        Assert.Equal(heroDies ? MissionData.MISSION_STATUS.PROGRESSING : MissionData.MISSION_STATUS.DONE, m.status);
        PlayerPrefs.path = PlayerPrefs.path;
        Assert.True(Constant.IsUnlockHero(type));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Intro1_StepsGoOnByTimerOrTap_ThenATapFadesOutAndStartsTheWaves()
    {
        Level.Load(2);
        WaveManager waves = WaveManager.Instance;
        // The WaveManager is disabled so the intro alone decides when waves begin. It is also
        // handed to the intro, which re-enables it at the end.
        waves.enabled = false;
        GameObject go = Level.Obj("Intro1", GameManager.instance.canvasUI);
        Intro1 intro = go.AddComponent<Intro1>();
        intro.black = Level.Obj("black", go.transform).AddComponent<Image>();
        intro.anim = go.AddComponent<Animator>();
        intro.wavemanager = waves;
        // The intro has three animator steps, each advanced by a 2 s timer or by a tap.
        intro.totalStep = 3;
        intro.timeStep = 2f;
        GameObject camGo = new GameObject("IntroCam");
        camGo.transform.position = new Vector3(4f, 3f, -10f);
        intro.introCam = camGo.AddComponent<Camera>();
        intro.introCam.orthographicSize = 2f;
        // A point in the top-left corner, away from every collider, so a tap there reaches only
        // the intro's tap handling.
        Vector3 empty = new Vector3(-6f, 4.5f, 0);

        Level.Run(2.1f);
        // After 2.1 s the 2 s timer has moved to step2. The tap then jumps straight to step3
        // without waiting for the timer.
        Assert.Equal(new[] { "step2" }, intro.anim.played);
        Level.Tap(empty);
        Assert.Equal(new[] { "step2", "step3" }, intro.anim.played);
        Level.Run(3f);
        // With totalStep 3 reached, three more seconds add no step: the list still holds only
        // step2 and step3.
        Assert.Equal(2, intro.anim.played.Count);

        Level.Tap(empty);
        Assert.Equal("end", intro.anim.played.Last());
        // The waves and the main hero only come between 1.3 s and 2.8 s after the closing tap,
        // once the fade has played.
        Level.Run(1.3f);
        Assert.False(waves.enabled);
        Assert.Null(GameManager.instance.mainHero);
        Level.Run(1.5f);
        Assert.True(waves.enabled);
        Assert.NotNull(GameManager.instance.mainHero);
        Level.Run(2f);
        // The intro destroys its own object, so Unity's overloaded == reports it as null. Its
        // black overlay and camera are switched off, and the main camera takes the intro camera's
        // position.
        Assert.True(go == null);
        Assert.False(intro.black.gameObject.activeSelf);
        Assert.False(camGo.activeSelf);
        Assert.Equal(Camera.main.transform.position, camGo.transform.position);
        Assert.Empty(Engine.errors);
    }

    // A cut-scene (one clip, one empty track) holds the game at timeScale 0: a tap skips the clip, the next fades it out.
    [Fact]
    public void TimelineCutScene_WithAnEmptyTrack_TapsThroughAndGivesTheTimeScaleBack()
    {
        Level.Load(2);
        GameObject go = Level.Obj("CutScene", GameManager.instance.canvasUI);
        TimelineCutScence cut = go.AddComponent<TimelineCutScence>();
        cut.direct = go.AddComponent<PlayableDirector>();
        cut.canvasGroup = go.AddComponent<CanvasGroup>();
        cut.timeAsset = ScriptableObject.CreateInstance<TimelineAsset>();
        cut.timeAsset.tracks.Add(ScriptableObject.CreateInstance<TrackAsset>());
        // The first track gets one 3-second clip and the second track stays empty. The empty track
        // is what the test checks that the cut-scene copes with.
        cut.timeAsset.tracks[0].clips.Add(new TimelineClip { start = 0, duration = 3 });
        cut.timeAsset.tracks.Add(ScriptableObject.CreateInstance<TrackAsset>());
        cut.StartPlayCutscene();
        Assert.Equal(0f, Time.timeScale);
        Level.Tap(new Vector3(-6f, 4.5f, 0));
        Level.Tap(new Vector3(-6f, 4.5f, 0));
        // One second of Level.Run covers the fade-out that follows the second tap.
        Level.Run(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(go.activeSelf);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void GuiderLevel5_ShowsAtItsTime_HoldsThroughOtherTaps_HidesForGoodWhenTheBoomHouseIsTapped()
    {
        Level.Load(8);
        GameObject houseGo = new GameObject("BoomHouse");
        // The boom house sits at (0, 2.5), with its bomb child one unit below.
        houseGo.transform.position = new Vector3(0f, 2.5f, 0);
        houseGo.AddComponent<CircleCollider2D>().radius = 0.3f;
        GameObject boomGo = Level.Obj("boom", houseGo.transform, 0f, -1f);
        boomGo.AddComponent<SpriteRenderer>();
        boomGo.AddComponent<FollowingPath>();
        boomGo.AddComponent<FloatBoom>().boomSprite = new[] { Sprite.Create("boom"), Sprite.Create("boom_water") };
        BoomHouse house = houseGo.AddComponent<BoomHouse>();
        house.boom = boomGo;
        GameObject guideGo = new GameObject("Guide");
        GuiderLevel5 guider = guideGo.AddComponent<GuiderLevel5>();
        guider.guide = Level.Obj("hand", guideGo.transform);
        guider.house1 = house;
        // If the first wave sets the wave clock to 20 s, then 1 s after StartWaves the clock is at
        // 21 s, short of startTime 22, and 2.2 s after it the clock is at 22.2 s. This is the
        // window the two asserts below check.
        guider.startTime = 22f;

        Level.Run(0.5f);
        Level.StartWaves();
        Level.Run(1f);
        Assert.False(guider.guide.activeSelf);
        Level.Run(1.2f);
        Assert.True(guider.guide.activeSelf);
        // A tap away from the house must leave the guide hand showing.
        Level.Tap(new Vector3(-6f, 4.5f, 0));
        Assert.True(guider.guide.activeSelf);
        Level.Tap(houseGo.transform.position);
        Level.Run(0.5f);
        Assert.False(guider.guide.activeSelf);
        // Tapping the boom house also completes the MAP8_BOOM mission, which now waits to be
        // claimed.
        Assert.Equal(MissionData.MISSION_STATUS.WAITING_CLAIM, MissionController.instance.ListMission.Single(m => m.missionID == MissionData.MISSION_ID.MAP8_BOOM).status);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ClickConversation_TalksOnceOnATap_AndTheFinishStateStopsItsAnimator()
    {
        Level.Load(1);
        GameObject npc = new GameObject("Doctor");
        npc.transform.position = new Vector3(-4f, 3f, 0);
        npc.AddComponent<CircleCollider2D>().radius = 0.3f;
        Animator anim = npc.AddComponent<Animator>();
        npc.AddComponent<ClickConversation>().missionID = MissionData.MISSION_ID.MAP1_DOCTOR_TALK;
        // A short run lets the conversation finish starting before it is tapped.
        Level.Run(0.2f);
        Level.Tap(npc.transform.position);
        Level.Tap(npc.transform.position);
        // Two taps on the NPC play "interact" only once.
        Assert.Single(anim.played, "interact");
        // The finish behaviour's OnStateEnter is called directly, as the animator would on
        // entering that state. It switches the NPC's animator off.
        ScriptableObject.CreateInstance<SMBFinishInteractAction>().OnStateEnter(anim, anim.GetCurrentAnimatorStateInfo(0), 0);
        Assert.False(anim.enabled);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Nova_SummonsMegaToneInAFight_AndItsDeathFreesTheSlot()
    {
        // Nova's skill 1 is raised to level 1 first; the test only checks the summon through
        // nova.robot appearing.
        Constant.SetHeroSkillLevel(H.NOVA, 1, 1);
        Level.MakeWaves = Walkers(EnemyData.ENEMY_TYPE.SAND_NORMAL, 5);
        Nova nova = (Nova)LoadWithHero(2, H.NOVA);
        Level.StartWaves();
        // The summon waits for a fight, so the test allows up to 60 s of walkers for the robot to
        // appear.
        Assert.True(RunUntil(() => nova.robot != null, 60f));
        MegaTone robot = nova.robot;
        UnitBody robotBody = robot.GetComponent<UnitBody>();
        // At this skill level the robot has 300 health.
        Assert.Equal(300, robotBody.healthMax);
        Assert.True(RunUntil(() => robot.anim.played.Contains("melee_attack"), 5f));

        robotBody.TakeDamage(100000);
        // A single frame is enough for Nova to drop its reference to the dead robot, so its slot
        // is free for another summon.
        Engine.Frame(Level.Step);
        Assert.Null(nova.robot);
        Assert.Equal("die", robot.anim.played.Last());
        Level.Run(2.5f);
        // The dead robot stays visible for its "die" clip and is inactive 2.5 s later.
        Assert.False(robot.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Tin_PipiHealsHimWhenLow_AndShootsWhatHeFights()
    {
        // Tin's skills 0 and 1 are both raised to level 1, one for Pipi's heal and one for its
        // gun.
        Constant.SetHeroSkillLevel(H.TIN, 0, 1);
        Constant.SetHeroSkillLevel(H.TIN, 1, 1);
        Level.MakeWaves = Walkers(EnemyData.ENEMY_TYPE.SAND_NORMAL, 3);
        Tin tin = (Tin)LoadWithHero(2, H.TIN);
        UnitBody body = tin.body;

        // 330 through 15% armor leaves 70 of 350: below the 25% the heal skill waits for.
        body.TakeDamage(330);
        Assert.Equal(70, body.Health);
        Level.Run(1.1f);
        // One heal of 30 lands within 1.1 s (70 → 100), and the heal effect shows while healing
        // goes on.
        Assert.Equal(100, body.Health);
        Assert.True(tin.pipi.healEff.gameObject.activeSelf);
        Level.Run(9.5f);
        // Within the next 9.5 s the healing restores full health and the effect turns off again.
        Assert.Equal(body.healthMax, body.Health);
        Assert.False(tin.pipi.healEff.gameObject.activeSelf);

        Level.StartWaves();
        Assert.True(RunUntil(() => tin.pipi.State == Pipi.STATE.ATTACK, 60f));
        EnemyBase target = tin.GetTarget();
        // The target's health is taken at the moment Pipi enters ATTACK, so the drop over 0.3 s
        // measures its first shots.
        int before = target.UnitBody.Health;
        Level.Run(0.3f);
        // Gun level 1 shoots 80-139 (72+ through the armor); Tin alone hits at most 18.
        Assert.True(before - target.UnitBody.Health >= 72, before + " -> " + target.UnitBody.Health);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Podi_WaterWaveHitsAndStunsEveryEnemyInRange()
    {
        Constant.SetHeroSkillLevel(H.PODI, 1, 1);
        Constant.SetHeroSkillLevel(H.PODI, 2, 1);
        // The walkers come 0.5 s apart, so several are inside the water wave's range together.
        Level.MakeWaves = Walkers(EnemyData.ENEMY_TYPE.SAND_NORMAL, 3, 0.5f);
        Podi podi = (Podi)LoadWithHero(2, H.PODI);
        Level.StartWaves();
        Assert.True(RunUntil(() => podi.State == HeroUnit.STATE.SKILL2, 60f));
        // Each living enemy in the range on targetPoint is recorded with its health at the moment
        // SKILL2 starts. Only these are checked afterwards.
        var hit = podi.targetPoint.GetComponent<BarrackRange>().listEnemy.Where(e => !e.IsDeath()).Select(e => (e, e.UnitBody.Health)).ToList();
        Assert.NotEmpty(hit);
        Level.Run(0.4f);
        // 60 through SAND_NORMAL's 10% armor, and a 1 s stun.
        foreach (var (e, health) in hit)
        {
            // 60 × (1 − 0.1) = 54, so every recorded enemy loses exactly 54.
            Assert.Equal(health - 54, e.UnitBody.Health);
            Assert.Equal(EnemyBase.STATE.STUN, e.State);
        }
        // The last clip other than "idle" shows that Podi played its skill2 animation.
        Assert.Equal("skill2", podi.anim.played.Last(s => s != "idle"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void WaterBoss_SurfacesAndShootsBubblesOnSchedule_ThenAtWaveHidePlaysPodisStoryAndWalksToTheEnd()
    {
        // Wave 2 comes at 16 s and holds its walker back, so the level is not won meanwhile.
        Level.MakeWaves = () =>
        {
            // The base Walkers waves are reused, so wave 1 sends one SAND_SMALL at 1 s.
            List<Wave> w = Walkers(EnemyData.ENEMY_TYPE.SAND_SMALL, 1)();
            w[1].timeSpawn = 16f;
            w[1].listSlot.Add(new EnemySlot { pathIndex = 0, number = 1, delay = 300f, type = EnemyData.ENEMY_TYPE.SAND_SMALL });
            return w;
        };
        Level.Load(11);
        Bubble volley = new Bubble
        {
            enemies = new[] { new BubbleSlot { number = 2, type = EnemyData.ENEMY_TYPE.SAND_SMALL }, new BubbleSlot { number = 1, type = EnemyData.ENEMY_TYPE.SAND_NORMAL } },
            timeShot = new[] { 8 }
        };
        // The boss passes waveHide 2 and one BossWave that appears at 5, hides at 14 and fires the
        // volley at 8.
        WaterBoss boss = WaterBossScene(2, new BossWave { timeAppear = 5, timeHide = 14, bubbles = new[] { volley } });
        PodiStory story = boss.storyController;
        WaypointManager wm = WaypointManager.instance;
        // The soldiers stand at point 25 of path1, which is (1.5, -1.5), and point 35 of path9,
        // which is (4.5, -1.5): where the doc above says bubbles land.
        UnitBody s25 = Soldier(wm.GetPathData("path1").linePoints[25]), s35 = Soldier(wm.GetPathData("path9").linePoints[35]);
        GameManager gm = GameManager.instance;
        WaveManager waves = WaveManager.Instance;
        Level.Run(0.2f);
        Level.StartWaves();
        Assert.False(boss.anim.gameObject.activeSelf);
        // The boss has to be up and findable once the wave clock reaches 3.6.
        Assert.True(RunUntil(() => waves.TimeCount >= 3.6f, 5f));
        Assert.True(boss.anim.gameObject.activeSelf);
        Assert.True(boss.canFind);

        // The enemies already present are recorded, so the bubble spawns can be told apart from
        // the wave's walker.
        List<EnemyBase> old = waves.listEnemies.ToList();
        Assert.True(RunUntil(() => waves.listEnemies.Except(old).Any(), 10f));
        Assert.Contains("attack", boss.anim.played);
        List<EnemyBase> spawned = waves.listEnemies.Except(old).ToList();
        // The volley spawns 2 SAND_SMALL plus 1 SAND_NORMAL, which makes 3.
        Assert.Equal(3, spawned.Count);
        foreach (EnemyBase e in spawned)
        {
            Assert.Contains(e.PathIndex(), new[] { 25, 35 });
            // Each bubble enemy starts on its lane at index 25 or 35, within 0.75 of that lane
            // point.
            Assert.True(Vector2.Distance(e.transform.position, wm.GetPathData(e.pathName).linePoints[e.PathIndex()]) < 0.75f);
        }
        // Both bubbles of the volley (20-29 each) burst by the one soldier at their landing point.
        Assert.InRange(2000 - s25.Health - s35.Health, 40, 58);
        // By clock 14.5 the hide time of 14 has passed, so the boss is under water and cannot be
        // targeted.
        Assert.True(RunUntil(() => waves.TimeCount >= 14.5f, 5f));
        Assert.False(boss.anim.gameObject.activeSelf);
        Assert.False(boss.canFind);

        // The cut-scene: zoom in, the boss's talk, it sinks, comes back, Podi joins, then the walk.
        Assert.True(RunUntil(() => waves.CurrentWave == 2, 5f));
        Level.Run(4f);
        // During the story the camera cannot be dragged and zooms in to orthographic size 2.2.
        Assert.False(gm.canDragcam);
        Assert.Equal(2.2f, Camera.main.orthographicSize, 3);
        Level.Run(8f);
        Assert.True(story.bossTalk.activeSelf);
        Assert.False(story.podi.gameObject.activeSelf);
        Level.Run(10f);
        Assert.False(story.bossTalk.activeSelf);
        Assert.False(boss.anim.gameObject.activeSelf);
        // While it sinks, the boss is taken out of the enemy list, so towers and win checks ignore
        // it.
        Assert.DoesNotContain(boss, waves.listEnemies);
        Level.Run(13f);
        Assert.True(story.podi.IsInit);
        Assert.True(story.podiTalk.activeSelf);
        // Podi joins as an initialised hero in GameManager's hero list, next to its own talk
        // bubble.
        Assert.Contains(story.podi, gm.ListHeroes);
        Level.Run(5.5f);
        Assert.Contains(boss, waves.listEnemies);
        Assert.True(boss.canFind);
        Assert.True(boss.healthBar.activeSelf);
        Assert.True(gm.canDragcam);
        // After the story the boss is back in the list with its health bar showing, and the camera
        // returns to size 4.8 with dragging allowed.
        Assert.Equal(4.8f, Camera.main.orthographicSize, 3);
        int hearts = gm.heart;

        Level.Run(92f);
        Assert.DoesNotContain(boss, waves.listEnemies);
        // A boss that reaches the end of its path costs 20 hearts. Math.Max clamps the expected
        // value at 0 for a run that has fewer than 20 hearts left, and game over shows.
        Assert.Equal(Math.Max(0, hearts - 20), gm.heart);
        Assert.True(gm.gameOver.activeSelf);
        Assert.Empty(Engine.errors);
    }
}
