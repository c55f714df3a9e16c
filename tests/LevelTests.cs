/*
 * Plays the level scene frame by frame under xUnit and checks what the player would see: oil,
 * hearts, wave text, missions, towers and units. Boot is the entry point for each test. It
 * registers a scene whose builder runs Level.Build between optional before and after hooks, loads
 * that scene and steps one frame. Level.Run and Engine.Frame then advance time. Level.MakeWaves is
 * static and shared: Boot replaces it when given waves, and Dispose restores it. Constant settings
 * such as the selected hero, upgrade level and game mode are set before Boot so the new scene is
 * built with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mr1;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using E = EnemyData.ENEMY_TYPE;
using T = Constant.TOWER_TYPE;

/// <summary>The level scene played through its own entry points: boot, hero drop, waves, leaks, kills, towers, barracks and crystals.</summary>
public class LevelTests : TestHost
{
    /// <summary>
    /// Puts Level.MakeWaves back to Level.DefaultWaves so one test's custom waves cannot carry into
    /// the next test, then runs TestHost's own teardown.
    /// </summary>
    public override void Dispose()
    {
        Level.MakeWaves = Level.DefaultWaves;
        base.Dispose();
    }

    #region Scene
    /// <summary>
    /// Makes one wave that starts at time. Its slots keep the order given, and listPath is always
    /// "0".
    /// </summary>
    static Wave W(float time, params EnemySlot[] slots)
    {
        Wave w = new Wave { timeSpawn = time, listPath = "0" };
        w.listSlot.AddRange(slots);
        return w;
    }

    static EnemySlot S(E type, int number, int path = 0, float every = 1f)
    {
        // One slot of number enemies of type on pathIndex path. every becomes the slot's
        // timeSpawn, which the tests use as the gap between its enemies; for example, 0.5f spaces
        // four leakers half a second apart.
        return new EnemySlot { type = type, number = number, pathIndex = path, timeSpawn = every };
    }

    // Loads map n of the start's level with these waves (its own two if none) and runs one frame;
    // before runs ahead of the level's builder, after behind it.
    static GameManager Boot(int map, Wave[] waves = null, Action before = null, Action after = null)
    {
        // With no waves, MakeWaves stays as it is, which after Dispose is DefaultWaves. The lambda
        // returns a fresh list from the captured array on each call.
        if (waves != null)
            Level.MakeWaves = () => waves.ToList();
        Level.Register();
        // The scene is named "Map" + map so that Level.Load(map) finds it. before sees the scene
        // ahead of Level.Build, for example to add a BarrackSkill button. after can change what
        // Build made, such as the heart count or the ship.
        Engine.RegisterScene("Map" + map, () => { before?.Invoke(); Level.Build(); after?.Invoke(); });
        Level.Load(map);
        // One step lets the new scene run a frame before the test reads it. The returned
        // GameManager.instance belongs to the latest Boot, which matters for tests that boot more
        // than once.
        Engine.Frame(Level.Step);
        return GameManager.instance;
    }

    /// <summary>
    /// Reads and writes CoinManager's coin count, so a test can give the player an exact budget.
    /// </summary>
    static int Oil { get { return CoinManager.instance.Coin; } set { CoinManager.instance.Coin = value; } }

    /// <summary>
    /// FindObjectsOfType returns only active objects by default, so despawned or hidden objects
    /// drop out of these lists.
    /// </summary>
    static List<C> Live<C>() where C : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<C>().ToList(); }

    static void Near(Vector3 expected, Vector3 actual, float within = 0.05f)
    {
        // The Vector3 values become Vector2, so only x and y are compared, by default within 0.05.
        Assert.True(Vector2.Distance(expected, actual) <= within, "expected " + expected + ", was " + actual);
    }

    // Opens the tower's circle and, a frame later (its buttons' Start), returns its skill button (null if none).
    static InfoSkill SkillButton(SlotController tower, int index)
    {
        InfoCircle circle = Level.OpenCircle(tower);
        // The circle's slot objects get their InfoSkill set up in Start, which has not run until
        // this frame passes; searching before it would find nothing.
        Engine.Frame(Level.Step);
        // Returns null when no button has this skillIndex, and the Towers test uses that null to
        // end its buying loop.
        return circle.listSlotObj.Select(o => o.GetComponent<InfoSkill>()).FirstOrDefault(k => k != null && k.skillIndex == index);
    }

    // Builds type on the slot through the circles up to level (0, 1, 2, then a final row), giving
    // each a moment (a barrack's soldiers come 0.1 s after it).
    static SlotController BuildUp(SlotController slot, T type, int level)
    {
        // Levels to build, in order. Level 5 gives 0, 1, 2, 5; level 2 gives 0, 1, 2 once Distinct
        // drops the repeated 2; level 1 gives 0, 1.
        foreach (int l in new[] { 0, 1, 2, level }.Where(l => l <= level).Distinct())
        {
            // BuildTower returns the new tower's SlotController, which replaces the old object, so
            // the next step must upgrade the returned one.
            slot = Level.BuildTower(slot, type, l);
            // 0.2 s is longer than the 0.1 s a barrack's soldiers need to appear.
            Level.Run(0.2f);
        }
        return slot;
    }

    static void Click(InfoSkill k)
    {
        // The first click only previews, and a second click buys. The frame after each click lets
        // the circle update before the next read.
        k.OnClick();
        Engine.Frame(Level.Step);
    }
    #endregion

    [Fact]
    public void Boot_GivesStartOilShowsTheFirstWaveAndUnlocksTheScenesTowers()
    {
        // Clearing ARCHER3 on the scene's SlotData after the build locks archer level 3 only;
        // archer 2 and barrack 5 stay unlocked.
        GameManager gm = Boot(2, after: () => UnityEngine.Object.FindObjectOfType<SlotData>().ARCHER3 = false);
        Assert.Equal(250, Oil);
        Assert.Equal("0/2", gm.txtWave.text);
        Assert.Equal("20", gm.txtHeart.text);
        Assert.True(gm.listIndicator[0].gameObject.activeSelf);
        // The start button's WaveInfo grid lists one row per enemy kind in the first wave; here
        // there is a single row for 4 enemies.
        Assert.Equal(new[] { "4" }, gm.btStart.GetComponent<WaveInfo>().grid.GetComponentsInChildren<EnemyWaveInfo>().Select(r => r.textNumber.text));
        Assert.False(WaveManager.Instance.IsStart);
        Assert.True(Constant.IsUnlockTower(T.ARCHER, 2));
        Assert.False(Constant.IsUnlockTower(T.ARCHER, 3));
        Assert.True(Constant.IsUnlockTower(T.BARRACK, 5));

        // Map1 calls its first wave itself and drops no hero.
        gm = Boot(1);
        Level.Run(4f);
        Assert.Equal("1/2", gm.txtWave.text);
        Assert.False(gm.btStart.gameObject.activeSelf);
        Assert.Empty(gm.ListHeroes);
        // Engine.errors collects errors raised while frames run. Tests that check it end with it
        // empty.
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void HeroShip_DropsTheSelectedHeroAtTheHeroPointWithItsLevelsStats()
    {
        // Sets ZACK as the selected hero at level 3, which gives 320 + 35 × (3 − 1) = 390 maximum
        // health.
        Constant.SetSelectedHero((int)HeroData.HERO_TYPE.ZACK);
        Constant.SetHeroLevel(HeroData.HERO_TYPE.ZACK, 3);
        GameManager gm = Boot(2);
        // At 1.5 s the ship is out but no hero has landed yet. By 3.5 s one hero is down with its
        // info panel showing level "3". By 9.5 s the ship is gone.
        Level.Run(1.5f);
        Assert.True(gm.ship.activeSelf);
        Assert.Empty(gm.ListHeroes);
        Level.Run(2f);
        HeroUnit hero = Assert.Single(gm.ListHeroes);
        Assert.Equal(3, hero.Level);
        Assert.Equal(320 + 35 * 2, hero.body.healthMax);
        Assert.True(gm.heroInfos[0].gameObject.activeSelf);
        Assert.Equal("3", gm.heroInfos[0].level.text);
        Level.Run(6f);
        Assert.False(gm.ship.activeSelf);
        Near(Level.HeroPointPosition, hero.model.position, 0.1f);

        // With no ship the one hero made lands at the point.
        gm = Boot(2, after: () => GameManager.instance.ship = null);
        Level.Run(1.5f);
        hero = Assert.Single(gm.ListHeroes);
        Assert.Same(hero, Assert.Single(Live<HeroUnit>()));
        Assert.Equal(3, hero.Level);
        Near(Level.HeroPointPosition, hero.targetPoint.position);
        Assert.Empty(Engine.errors);
    }

    // 30 oil per 20 s skipped, at most 50; the reinforcement cooldown (20 s) loses the skipped time.
    [Theory]
    [InlineData(10f, 15, "10")]
    [InlineData(20f, 30, "")]
    [InlineData(40f, 50, "")]
    public void CallingAWaveEarly_PaysForTheSkippedTimeAndShortensTheSkillCooldown(float waveTime, int bonus, string countdown)
    {
        BarrackSkill skill = null;
        // Builds the skill button while its object is inactive, so its parts are all wired before
        // activation runs its setup.
        Action button = () =>
        {
            GameObject go = new GameObject("BarrackSkill");
            go.SetActive(false);
            go.AddComponent<Image>();
            skill = go.AddComponent<BarrackSkill>();
            skill.selected = Level.Obj("selected", go.transform);
            skill.progress = Level.Obj("progress", go.transform).AddComponent<Image>();
            skill.countDownText = Level.Obj("count", go.transform).AddComponent<Text>();
            skill.anim = go.AddComponent<Animator>();
            go.SetActive(true);
        };
        // Map 18 with waves at waveTime and waveTime + 30. The button is added in before, so it
        // already exists when Level.Build runs.
        GameManager gm = Boot(18, new[] { W(waveTime, S(E.SAND_SMALL, 2)), W(waveTime + 30f, S(E.SAND_SMALL, 2)) }, before: button);
        // Reset sets the reinforcement cooldown to full, which shows as "20".
        skill.Reset();
        Engine.Frame(Level.Step);
        Assert.Equal("20", skill.countDownText.text);

        // Called at once, this skips waveTime seconds. The bonus is 30 oil per 20 s, capped at 50:
        // 10 s gives 15, 20 s gives 30, and 40 s would give 60 but is capped at 50. The cooldown
        // loses the same time: 10 s leaves "10", and 20 s or more leaves it ready with empty text.
        Level.StartWaves();
        Assert.Equal(250 + bonus, Oil);
        Assert.Equal(countdown, skill.countDownText.text);
        // The SKIP_TURN mission counts the early call once.
        Assert.Equal(1, MissionController.instance.ListMission.Single(m => m.missionID == MissionData.MISSION_ID.SKIP_TURN).CurrentValue);
        Assert.Equal("1/2", gm.txtWave.text);
        Assert.Equal("deactive", gm.btStart.played.Last());
        Assert.False(gm.listIndicator[0].gameObject.activeSelf);
        Assert.False(gm.btStart.GetComponent<WaveInfo>().grid.gameObject.activeSelf);

        // While the wave is still coming out, the next one can't be called.
        WaveManager.Instance.StartWave();
        Assert.Equal(1, WaveManager.Instance.CurrentWave);
        Assert.Equal(250 + bonus, Oil);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Waves_ComeAtTheirTimeCountedFromTheFirstCallAndEnemiesWalkTheirLane()
    {
        Constant.SetSelectedHero(-1);
        // Wave 1 at 10 s sends two smalls down path 1. Wave 2 at 16 s comes 6 s after the first
        // call, because times count from that call.
        GameManager gm = Boot(2, new[] { W(10f, S(E.SAND_SMALL, 2, 1)), W(16f, S(E.SAND_NORMAL, 1)) });
        Level.StartWaves();
        EnemyBase first = Assert.Single(WaveManager.Instance.listEnemies);
        Assert.Equal("path1", first.pathName);
        Vector3 lane = new Vector3(-Level.LaneOffset, Level.LaneOffset, 0);
        // The path-1 walker starts at Path0's first point shifted by (−LaneOffset, +LaneOffset).
        Near(Level.Path0[0] + lane, first.transform.position);

        // At 5.5 s both smalls of wave 1 are out, wave 2 is still 0.5 s away, and the indicator
        // for the next wave is showing again.
        Level.Run(5.5f);
        Assert.Equal(1, WaveManager.Instance.CurrentWave);
        Assert.Equal(2, WaveManager.Instance.listEnemies.Count);
        Assert.True(gm.listIndicator[0].gameObject.activeSelf);
        // 4 units to the first corner at 0.8 a second, then down the lane.
        Assert.Equal(Level.Path0[1].x + lane.x, first.transform.position.x, 2);
        Assert.InRange(first.transform.position.y, 0.9f, 1.4f);

        Level.Run(1f);
        Assert.Equal(2, WaveManager.Instance.CurrentWave);
        Assert.Contains(WaveManager.Instance.listEnemies, e => e.enemyType == E.SAND_NORMAL);
        // The 15 oil are the 10 s skipped at the first call (30 × 10 / 20).
        Assert.Equal(250 + 15, Oil);
        Assert.Empty(Engine.errors);
    }

    [Theory]
    [InlineData(-1, 1)]
    [InlineData(-2, 5)]
    public void NegativePathIndex_SendsEachEnemyDownOneOfTheFourPathsOfItsGroup(int group, int first)
    {
        Constant.SetSelectedHero(-1);
        // A fixed seed makes the random path picks repeat from run to run.
        UnityEngine.Random.InitState(7);
        Boot(2, new[] { W(5f, S(E.SAND_SMALL, 40, group, 0f)) }, after: () =>
        {
            for (int i = 3; i <= 8; i++)
                WaypointManager.instance.pathList.Add(new PathData { pathName = "path" + i, linePoints = Level.Path0.ToList() });
        });
        Level.StartWaves();
        Level.Run(2f);
        Assert.Equal(40, WaveManager.Instance.listEnemies.Count);
        // Group −1 spreads the 40 enemies over path1 to path4, and group −2 over path5 to path8.
        // With 40 random picks, every path of the group is used.
        Assert.Equal(Enumerable.Range(first, 4).Select(i => "path" + i), WaveManager.Instance.listEnemies.Select(e => e.pathName).Distinct().OrderBy(n => n));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void NewEnemy_IsAnnouncedOnceOutsideMap1AndItsPopupPausesTheGame()
    {
        // On the first boot the small is announced with a button, and it stops counting as new
        // once shown. The popup sets timeScale to 0 and closing it sets 1. A second later both the
        // popup and the button are hidden.
        GameManager gm = Boot(2);
        Level.StartWaves();
        NewEnemyButton button = Assert.Single(Live<NewEnemyButton>());
        Assert.False(Constant.IsNewEnemy(E.SAND_SMALL));
        button.OnClick();
        PopupNewEnemy popup = gm.newEnemyPopup;
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("New enemy: Sand Crawler", popup.title.text);
        popup.OnClose();
        Assert.Equal(1f, Time.timeScale);
        Level.Run(1f);
        Assert.False(popup.gameObject.activeSelf);
        Assert.False(button.gameObject.activeSelf);

        // A second boot of map 2 does not announce the small again. Map1 announces nothing, so
        // SAND_NORMAL is still new afterwards.
        Boot(2);
        Level.StartWaves();
        Assert.Empty(Live<NewEnemyButton>());
        Boot(1, new[] { W(20f, S(E.SAND_NORMAL, 1)) });
        Level.Run(1f);
        Assert.Empty(Live<NewEnemyButton>());
        Assert.True(Constant.IsNewEnemy(E.SAND_NORMAL));
        Assert.Empty(Engine.errors);
    }

    // A leak pays its price back only in normal mode.
    [Theory]
    [InlineData(GAME_MODE.NORMAL, 6)]
    [InlineData(GAME_MODE.IMPOSSIBLE, 0)]
    public void Leaks_CostHeartsAndTheLastHeartEndsTheGame(GAME_MODE mode, int paid)
    {
        // One switch is used to reach IMPOSSIBLE.
        if (mode != GAME_MODE.NORMAL)
            Constant.SwitchGameMode();
        Constant.SetSelectedHero(-1);
        // Three hearts and four smalls half a second apart at time 0, so calling the wave earns no
        // skip bonus.
        GameManager gm = Boot(2, new[] { W(0f, S(E.SAND_SMALL, 4, 0, 0.5f)) }, after: () => GameManager.instance.heart = 3);
        Level.StartWaves();
        // Steps frame by frame until the first leak, with a 30 s cap so the loop cannot run
        // forever.
        while (gm.heart == 3 && Time.time < 30f)
            Engine.Frame(Level.Step);
        Assert.Equal("2", gm.txtHeart.text);
        // In normal mode the leak pays back the small's price of 6 (the same 6 a kill of it pays);
        // in IMPOSSIBLE mode it pays nothing.
        Assert.Equal(250 + paid, Oil);
        Assert.Equal(3, WaveManager.Instance.listEnemies.Count);
        Assert.False(gm.gameOver.activeSelf);

        // Two more leaks take the hearts from 2 to 0 and end the game with timeScale 0. The fourth
        // small is still listed.
        Level.Result r = Level.PlayToEnd(10f);
        Assert.True(r.gameOver);
        Assert.Equal(0, r.hearts);
        Assert.Equal("0", gm.txtHeart.text);
        Assert.Equal(0f, Time.timeScale);
        Assert.Single(WaveManager.Instance.listEnemies);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Kill_PaysOilCountsForMissionsAndGivesHeroesExp()
    {
        // Map 7 with one small and one normal at 30 s. Waiting 3.5 s lets the hero land, as the
        // ship test shows.
        GameManager gm = Boot(7, new[] { W(30f, S(E.SAND_SMALL, 1), S(E.SAND_NORMAL, 1)) });
        Level.Run(3.5f);
        HeroUnit hero = gm.mainHero;
        Level.StartWaves();
        Level.Run(0.1f);
        List<EnemyBase> enemies = WaveManager.Instance.listEnemies;
        EnemyBase small = enemies.Single(e => e.enemyType == E.SAND_SMALL), normal = enemies.Single(e => e.enemyType == E.SAND_NORMAL);
        int oil = Oil;

        // A kill by no hero gives each hero a quarter of the price, rounded up; the killer gets it all.
        small.TakeDamage(100000);
        Assert.Equal(oil + 6, Oil);
        Assert.Equal(2, hero.Exp);
        Assert.Equal(0, hero.Kill);
        // Killed by the hero's body, the normal pays 12 oil and gives that hero all 12 as exp plus
        // one kill.
        normal.TakeDamage(100000, SoundText.TEXT.POW, 0f, hero.body);
        Assert.Equal(oil + 6 + 12, Oil);
        Assert.Equal(2 + 12, hero.Exp);
        Assert.Equal(1, hero.Kill);
        Assert.Equal(2, MissionController.instance.ListMission.Single(m => m.missionID == MissionData.MISSION_ID.KILL_MONSTER).CurrentValue);
        // enemies is the same list object as listEnemies, so this shows both were removed at
        // death. The dead normal's object stays active until about 2.2 s later.
        Assert.Empty(enemies);
        Level.Run(2.2f);
        Assert.False(normal.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void BuildTower_PreviewsOnTheFirstPressBuysOnTheSecondAndNeedsTheOil()
    {
        Boot(2);
        SlotController slot = Level.Slots[0];
        InfoCircle circle = Level.OpenCircle(slot);
        InfoSlot archer = circle.listSlot.Single(s => s.slotType == T.ARCHER);
        Assert.Equal("70", archer.uiPrice.text);
        // The first press only previews: the slot shows the large icon at alpha 200/255 and a 3.5
        // range circle, and no oil is spent.
        Level.Press(archer);
        Assert.Same(archer.iconLarge, slot.image.sprite);
        Assert.Equal(200f / 255f, slot.image.color.a, 2);
        Assert.True(slot.slotRange.activeSelf);
        Assert.Equal(3.5f, slot.slotRange.transform.localScale.x, 3);
        Assert.Equal(250, Oil);

        // The second press pays 70 and puts an ArcherTower at the slot's position. The slot and
        // the circle are then hidden.
        Level.Press(archer);
        Assert.Equal(180, Oil);
        ArcherTower tower = Assert.Single(Live<ArcherTower>());
        Assert.Equal(slot.transform.position, tower.transform.position);
        Assert.Equal(3.5f, tower.AttackRange.transform.localScale.x, 3);
        Assert.False(slot.gameObject.activeSelf);
        Assert.False(circle.gameObject.activeSelf);

        // 60 is below the 70 price, so the disabled icon shows and two presses neither buy nor
        // hide the slot.
        Oil = 60;
        SlotController other = Level.Slots[1];
        archer = Level.OpenCircle(other).listSlot.Single(s => s.slotType == T.ARCHER);
        Assert.True(archer.uiIconDisable.gameObject.activeSelf);
        Level.Press(archer);
        Level.Press(archer);
        Assert.Equal(60, Oil);
        Assert.Single(Live<ArcherTower>());
        Assert.True(other.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void UpgradeTower_ReplacesItAndSellingTheUpgradeBringsBackTheFirstSlot()
    {
        Boot(2);
        SlotController slot = Level.Slots[0];
        SlotController t0 = Level.BuildTower(slot, T.ARCHER, 0);
        // Upgrading costs 110 more (180 in all), hides the level-0 tower and widens the range to
        // 3.8. emptySlot still points to the original slot.
        SlotController t1 = Level.BuildTower(t0, T.ARCHER, 1);
        Assert.NotNull(t1);
        Assert.Equal(250 - 70 - 110, Oil);
        Assert.False(t0.gameObject.activeSelf);
        Assert.Equal(3.8f, t1.GetComponent<ArcherTower>().AttackRange.transform.localScale.x, 3);
        Assert.Same(slot.gameObject, t1.emptySlot);

        InfoSlot sell = Level.OpenCircle(t1).listSlot.Single(s => s.slotType == T.SELL);
        // 108 = 60 % of 70 + 110. Selling pays it and brings back the original slot.
        Assert.Equal("108", sell.uiPrice.text);
        Level.Press(sell);
        Level.Press(sell);
        Assert.Equal(70 + 108, Oil);
        Assert.False(t1.gameObject.activeSelf);
        Assert.Empty(Live<ArcherTower>());
        Assert.True(slot.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }

    // The razor barrack (BARRACK5, a BarrackTower) and its circle's RAZOR skills.
    [Fact]
    public void SkillUpgrade_IsBoughtOnTheSecondPressAndRaisesTheSoldiersHealth()
    {
        Boot(2);
        // 600 oil covers levels 0, 1, 2 and 5. The razor barrack then has three soldiers.
        Oil = 600;
        SlotController tower = BuildUp(Level.Slots[0], T.BARRACK, 5);
        BarrackTower barrack = tower.GetComponent<BarrackTower>();
        Assert.Equal(3, barrack.Units.Count(u => u != null));
        Oil = 300;

        InfoSkill health = SkillButton(tower, 1);
        Assert.Equal("100", health.uiPrice.text);
        // The first click shows the tick and charges nothing; the second click takes the 100.
        Click(health);
        Assert.Equal(300, Oil);
        Assert.True(health.tick.activeSelf);
        Click(health);
        Assert.Equal(200, Oil);
        Assert.Equal(1, barrack.Skill1);
        Level.Run(0.3f);

        // Reopened after the circle settles, skill 1 shows its first of three level pips and the
        // next price of 150.
        health = SkillButton(tower, 1);
        Assert.Equal(new[] { true, false, false }, health.activeSlot.Select(p => p.gameObject.activeSelf));
        Assert.Equal("150", health.uiPrice.text);
        InfoSkill armor = SkillButton(tower, 2);
        Click(armor);
        Click(armor);
        Assert.Equal(100, Oil);
        Assert.Equal(1, barrack.Skill2);
        // Skill 2 sets the soldiers to the tower's health plus 100 a level of skill 1.
        Assert.All(barrack.Units, u => Assert.Equal(220 + 100, u.Body.Health));

        // The melee barrack's ARMOR skill 1 has two levels (its third price is 0): a third buy does nothing.
        Oil = 2000;
        SlotController melee = BuildUp(Level.Slots[1], T.BARRACK, 3);
        // Level.Run(0.3f) in the loop's step lets each round settle before the next opens the
        // circle. Three rounds of buying still stop at level 2.
        for (int i = 0; i < 3; i++, Level.Run(0.3f))
        {
            InfoSkill k = SkillButton(melee, 1);
            Click(k);
            Click(k);
        }
        Assert.Equal(2, melee.GetComponent<TowerBase>().Skill1);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SellBarrack_PaysBackAndSendsItsSoldiersAway()
    {
        Boot(2);
        SlotController slot = Level.Slots[0];
        // A level-0 barrack costs 70. After 0.5 s its soldiers exist and the BUILD_BARRACK mission
        // has counted it.
        SlotController tower = Level.BuildTower(slot, T.BARRACK, 0);
        Level.Run(0.5f);
        // Counted once for map 2's "build 3 barracks".
        Assert.Equal(1, MissionController.instance.ListMission.Single(m => m.missionID == MissionData.MISSION_ID.BUILD_BARRACK).CurrentValue);
        // The soldiers are copied before the sale so they can still be checked after the tower is
        // hidden.
        BarrackUnit[] units = tower.GetComponent<BarrackTower>().Units.ToArray();
        InfoSlot sell = Level.OpenCircle(tower).listSlot.Single(s => s.slotType == T.SELL);
        // 42 = 60 % of 70.
        Assert.Equal("42", sell.uiPrice.text);
        Level.Press(sell);
        Level.Press(sell);
        Assert.Equal(180 + 42, Oil);
        Assert.False(tower.gameObject.activeSelf);
        Assert.All(units, u => Assert.False(u.gameObject.activeSelf));
        Assert.True(slot.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }

    // 60% of the costs of levels 0 and 1 and of the current level; a branch (3 to 5) leaves level 2 out.
    [Theory]
    [InlineData(T.ARCHER, 0, 42)]
    [InlineData(T.ARCHER, 2, 204)]
    [InlineData(T.ARCHER, 3, 246)]
    [InlineData(T.BARRACK, 5, 264)]
    public void SellPrice_IsSixtyPercentOfTheLevelsPaidFor(T type, int level, int price)
    {
        // The tower's parts are set while its object is inactive, then activation runs their
        // setup. Archer level 2: 0.6 × (70 + 110 + 160) = 204. Archer level 3 leaves level 2 out:
        // 0.6 × (70 + 110 + 230) = 246.
        Boot(2);
        GameObject go = new GameObject("tower");
        go.SetActive(false);
        SlotController tower = Level.SlotParts(go, "", type, level);
        go.SetActive(true);
        Assert.Equal(price, tower.GetSellPrice());
    }

    [Fact]
    public void Crystal_BreaksFor100OilAndComesBackAsAnEmptySlot()
    {
        SlotController block = null, summoned = null;
        Action crystals = () =>
        {
            // Fills the pools the crystal needs: an 8 s destroy effect carrying
            // ActiveEmptyBlockAfterFinish, a 2 s summon effect carrying EmptySummon, and the BLOCK
            // circle.
            SpawnPool fx = PoolManager.Pools["Effects"];
            GameObject d = Level.EffectPrefab("FX_DestroyBlock", 8f);
            d.AddComponent<ActiveEmptyBlockAfterFinish>();
            fx.Add(d.transform);
            GameObject s = Level.EffectPrefab("Fx_EmptySummon", 2f);
            s.AddComponent<EmptySummon>();
            fx.Add(s.transform);
            PoolManager.Pools["Circle"].Add(Level.CirclePrefab("InfoCircle_BLOCK", (T.BLOCK, 0)).transform);

            // The crystal's own sprite sits on the slot, whose empty-slot icon is hidden under it.
            GameObject go = new GameObject("Crystal");
            go.SetActive(false);
            go.transform.position = new Vector3(2.5f, 1.5f, 0f);
            go.AddComponent<SpriteRenderer>();
            block = Level.SlotParts(go, "InfoCircle_BLOCK", T.BLOCK, 0);
            block.image.enabled = false;
            block.isEmpty = true;
            block.barrackPoint = Level.Obj("barrackPoint", go.transform, 0f, -0.9f).transform;
            go.SetActive(true);

            // A SlotSummon with a 1 s delay holds an empty slot, which is hidden when the boot
            // ends.
            GameObject summoner = new GameObject("Summoner");
            summoner.SetActive(false);
            summoner.AddComponent<SlotSummon>().delay = 1f;
            summoned = Level.EmptySlot("Summoned", summoner.transform, new Vector3(-4.5f, -2.5f, 0f));
            summoner.SetActive(true);
        };
        Boot(2, after: crystals);
        Assert.False(summoned.gameObject.activeSelf);
        Oil = 90;
        InfoSlot breakIt = Level.OpenCircle(block).listSlot.Single();
        Assert.Equal("100", breakIt.uiPrice.text);
        // At 90 oil, below the 100 price, breaking does nothing, even twice. The crystal stays a
        // visible BLOCK.
        breakIt.UnblockSlot();
        breakIt.UnblockSlot();
        Assert.Equal(90, Oil);
        Assert.Equal(T.BLOCK, block.towerType);
        Assert.True(block.gameObject.activeSelf);

        Oil = 250;
        // With enough oil, a single UnblockSlot breaks the crystal at once and takes 100; there is
        // no preview step as with Press.
        breakIt.UnblockSlot();
        Assert.Equal(150, Oil);
        Assert.False(block.gameObject.activeSelf);
        // At 6.5 s the summoned slot is showing but the crystal is not. By 8 s the crystal is back
        // as a buildable slot with its own sprite hidden and the slot image shown.
        Level.Run(6.5f);
        Assert.False(block.gameObject.activeSelf);
        Assert.True(summoned.gameObject.activeSelf);
        Level.Run(1.5f);
        Assert.True(block.gameObject.activeSelf);
        Assert.False(block.GetComponent<SpriteRenderer>().enabled);
        Assert.True(block.image.enabled);
        SlotController onCrystal = Level.BuildTower(block, T.ARCHER, 0);
        Assert.NotNull(Level.BuildTower(summoned, T.ARCHER, 0));
        // Two level-0 archers at 70 each come to 140.
        Assert.Equal(150 - 140, Oil);

        // The freed crystal kept no empty slot, so selling its tower brings the pool's "EMPTY" one.
        InfoSlot sell = Level.OpenCircle(onCrystal).listSlot.Single(s => s.slotType == T.SELL);
        Level.Press(sell);
        Level.Press(sell);
        // Selling the tower on the crystal brings a pool object named "EMPTY" to the same spot,
        // and its circle opens.
        SlotController empty = Live<SlotController>().Single(s => s.name == "EMPTY");
        Assert.Equal(onCrystal.transform.position, empty.transform.position);
        Assert.NotNull(Level.OpenCircle(empty));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void RallyPoint_MovesWhereTappedOnTheMapInsideTheRangeAndTheSoldiersFollow()
    {
        Constant.SetSelectedHero(-1);
        Boot(2);
        // A level-0 barrack. After 3 s each soldier stands at one child of barrackPoint.
        SlotController tower = Level.BuildTower(Level.Slots[0], T.BARRACK, 0);
        Level.Run(3f);
        BarrackTower barrack = tower.GetComponent<BarrackTower>();
        Vector3 old = tower.barrackPoint.position;
        for (int i = 0; i < 3; i++)
            Near(tower.barrackPoint.GetChild(i).position, barrack.Units[i].transform.position);

        InfoCircle circle = Level.OpenCircle(tower);
        // The circle's first object is the rally button. It enters point-changing mode and shows
        // the range, and the circle is gone 0.3 s later.
        circle.listSlotObj[0].GetComponent<InfoPoint>().OnClick();
        Assert.True(tower.IsChangePoint);
        Assert.True(tower.range.activeSelf);
        Level.Run(0.3f);
        Assert.False(circle.gameObject.activeSelf);

        // (3, 3) is outside the range: the point stays, the mode stays on, and a "Cross" marker
        // appears.
        Level.Tap(new Vector3(3f, 3f, 0f));
        Assert.Equal(old, tower.barrackPoint.position);
        Assert.True(tower.IsChangePoint);
        Assert.Contains(Live<AutoDespawn>(), a => a.name == "Cross");

        Vector3 to = tower.transform.position + new Vector3(1f, 0.5f, 0f);
        // A tap inside the range moves the point, ends the mode, shows the flag there and sets
        // every soldier to MOVE. After 3 s the flag is hidden and the soldiers stand at the new
        // children.
        Level.Tap(to);
        Near(to, tower.barrackPoint.position, 0.01f);
        Assert.False(tower.IsChangePoint);
        Assert.True(barrack.flag.activeSelf);
        Near(to, barrack.flag.transform.position, 0.01f);
        Assert.All(barrack.Units, u => Assert.Equal(BarrackUnit.STATE.MOVE, u.State));
        Level.Run(3f);
        Assert.False(barrack.flag.activeSelf);
        for (int i = 0; i < 3; i++)
            Near(tower.barrackPoint.GetChild(i).position, barrack.Units[i].transform.position);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Archer_ShootsDeadTheEnemyInItsRangeAndTheLevelIsWon()
    {
        Constant.SetSelectedHero(-1);
        Boot(2, new[] { W(20f, S(E.SAND_SMALL, 1)) });
        // Archer levels 0 and 1 cost 180. The single small at 20 s is called at once.
        SlotController tower = Level.BuildTower(Level.BuildTower(Level.Slots[0], T.ARCHER, 0), T.ARCHER, 1);
        Level.StartWaves();
        EnemyBase enemy = Assert.Single(WaveManager.Instance.listEnemies);
        Level.Result r = Level.PlayToEnd(60f);
        Assert.True(r.victory, r.ToString());
        Assert.Equal(3, r.stars);
        Assert.Equal(20, r.hearts);
        // 250 − 180, plus 30 for the 20 s skipped, plus 6 for the kill.
        Assert.Equal(250 - 180 + 30 + 6, r.oil);
        Assert.True(enemy.IsDeath());
        // The death lies within half the 3.8 range scale plus 0.2 of the tower, since the scale is
        // the circle's diameter.
        Assert.InRange(Vector2.Distance(enemy.transform.position, tower.transform.position), 0f, 3.8f / 2f + 0.2f);
        Assert.Empty(Engine.errors);
    }

    // Each tower class, built through the circles with the upgrade room's level 1 bought: a walker
    // passing its range takes hits of its row's damage (+10 % but for barracks; the inferno's five
    // ticks a second share it); then its circle's skills are bought up while a second one passes,
    // and SELL brings back the slot.
    [Theory]
    [InlineData(T.ARCHER, 2, typeof(ArcherTower))]
    [InlineData(T.ARCHER, 3, typeof(PoisonTower))]
    [InlineData(T.ARCHER, 4, typeof(SniperTower))]
    [InlineData(T.BARRACK, 5, typeof(BarrackTower))]
    [InlineData(T.BARRACK, 3, typeof(MeleeTower))]
    [InlineData(T.BARRACK, 4, typeof(RangeBarrackTower))]
    [InlineData(T.LASER, 3, typeof(TeslaTower))]
    [InlineData(T.LASER, 4, typeof(InfernoTower))]
    [InlineData(T.CANON, 2, typeof(CanonTower))]
    [InlineData(T.CANON, 3, typeof(MissileTower))]
    [InlineData(T.CANON, 4, typeof(HammerTower))]
    public void Towers_HitByTheirRowAndUpgradeAndTheirCirclesSkillsAndSellWork(T type, int level, Type cls)
    {
        Constant.SetSelectedHero(-1);
        // Upgrade level 1 adds 10 % to tower damage; the dealt formula below leaves barracks out.
        Constant.SetUpgradeLevel(type, 1);
        // Two smalls 14 s apart: the first is hit in the first 13 s, and the second passes while
        // the skills are bought.
        Boot(2, new[] { W(30f, S(E.SAND_SMALL, 2, 0, 14f)) });
        Oil = 4000;
        SlotController slot = Level.Slots[1], tower = BuildUp(slot, type, level);
        TowerBase t = tower.GetComponent<TowerBase>();
        Assert.IsType(cls, t);
        Level.StartWaves();
        UnitBody body = WaveManager.Instance.listEnemies[0].UnitBody;
        // Huge health keeps the walker alive, so every hit is recorded.
        body.healthMax = 100000;
        body.Health = 100000;
        List<int> hits = new List<int>();
        int last = body.Health;
        // Each drop in health is recorded as one hit, and heals only move last.
        body.OnChangeHeart += () => { if (body.Health < last) hits.Add(last - body.Health); last = body.Health; };
        Level.Run(13f);
        TowerData d = GameData.GetInstance().GetTowerData(type, level);
        // Min damage 10 becomes 10 + round(1.0) = 11. An inferno's range is divided by fireRate ×
        // 5, and the cast to int truncates.
        Func<int, int> dealt = x => (int)((type == T.BARRACK ? x : x + Mathf.RoundToInt(x * 0.1f)) / (t is InfernoTower ? d.fireRate * 5f : 1f));
        Assert.NotEmpty(hits);
        // A sniper's later shots may be crits.
        Assert.All(t is SniperTower ? hits.Take(1) : hits, h => Assert.InRange(h, dealt(d.minDamage), dealt(d.maxDamage)));

        for (int i = 1; i <= 3; i++)
            for (InfoSkill k; (k = SkillButton(tower, i)) != null && k.skillLevel < 3 && k.bgPrice.activeSelf; Level.Run(0.3f))
            {
                Click(k);
                Click(k);
            }
        // Towers above level 2 end with skills 1 and 2 bought; level 2 towers get none.
        Assert.Equal(level > 2, t.Skill1 > 0 && t.Skill2 > 0);
        Level.Run(14f);
        InfoSlot sell = Level.OpenCircle(tower).listSlot.Single(s => s.slotType == T.SELL);
        Level.Press(sell);
        Level.Press(sell);
        Assert.False(tower.gameObject.activeSelf);
        Assert.True(slot.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }

    // INFERNO skill 2: a portal under the beam's target sends it back along its road (to the
    // first point of this short one), so it does not leak.
    [Fact]
    public void InfernoPortal_SendsTheTargetBackAlongItsRoad()
    {
        Constant.SetSelectedHero(-1);
        Boot(2, new[] { W(30f, S(E.SAND_SMALL, 1)) });
        Oil = 4000;
        // Builds the inferno (levels 0, 1, 2, 4) and buys its skill 2.
        SlotController tower = BuildUp(Level.Slots[1], T.LASER, 4);
        InfoSkill portal = SkillButton(tower, 2);
        Click(portal);
        Click(portal);
        Level.StartWaves();
        EnemyBase e = WaveManager.Instance.listEnemies[0];
        e.UnitBody.healthMax = e.UnitBody.Health = 100000;
        FollowingPath road = e.GetComponent<FollowingPath>();
        int before = 0;
        // Steps until the path index first drops below the last one seen, or until 30 s have
        // passed.
        for (float t = 0; t < 30f && road.CurrentIndex >= before; t += Level.Step)
        {
            before = road.CurrentIndex;
            Engine.Frame(Level.Step);
        }
        // The walker had reached at least point 2 before the portal sent it back to point 0, near
        // the road's start, with all 20 hearts kept.
        Assert.True(before >= 2, "walked to point " + before);
        Assert.Equal(0, road.CurrentIndex);
        Near(Level.Path0[0], e.transform.position, 0.2f);
        Assert.Equal(20, GameManager.instance.heart);
        Assert.Empty(Engine.errors);
    }

    // Three stars for at most 2 hearts lost, two for fewer than half, else one.
    [Theory]
    [InlineData(20, 2, 3)]
    [InlineData(20, 3, 2)]
    [InlineData(20, 9, 2)]
    [InlineData(20, 10, 1)]
    [InlineData(15, 6, 2)]
    [InlineData(15, 7, 1)]
    public void Stars_FollowTheHeartsLost(int hearts, int lost, int stars)
    {
        // The cases show that half is rounded down: with 15 hearts, half is 7, so losing 6 gives
        // two stars and losing 7 gives one. With 20 hearts, losing 9 gives two and losing 10 gives
        // one.
        GameManager gm = Boot(2, after: () => GameManager.instance.heart = hearts);
        gm.DecreaseHeart(lost);
        Assert.Equal(stars, gm.GetStars());
    }
}
