/*
 * Drives map 2 in the simulated engine to test heroes, the HUD's support skills, the item wheel,
 * pause and speed controls, camera drag and UnitBody's damage rules. Load registers the menus and
 * level and builds Map2 as the plain level plus Extras, which adds the HUD pieces and keeps them
 * in static fields the tests then press; LoadHero also waits the 4 s a hero takes to land. Dummy
 * places a standing enemy in the wave list and Hits samples its health frame by frame, so tests
 * act by taps and clicks, run time, then check states, texts and damage numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using PathologicalGames;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Xunit;
using HT = HeroData.HERO_TYPE;
using IT = ShopItem.ITEM_TYPE;

/// <summary>Heroes, support skills, the item wheel, level controls and HUD, and the damage rules of UnitBody.</summary>
public class HeroTests : TestHost
{
    /// <summary>
    /// Assigned by Extras each time Map2 is built; read only after Load, they belong to the current
    /// test's scene.
    /// </summary>
    static ShipManager ship;
    static RocketSkill rocket;
    static BarrackSkill barrack;
    static HeroSupportSkill support;
    static SettingController setting;
    static GameInfo gameInfo;

    /// <summary>
    /// A fixed seed per test makes damage rolls and chance effects repeat run to run, which the
    /// ranges below rely on.
    /// </summary>
    public HeroTests() { UnityEngine.Random.InitState(5); }

    /// <summary>
    /// One row per HERO_TYPE value, boxed into object arrays as MemberData expects.
    /// </summary>
    public static IEnumerable<object[]> EveryHero => Enum.GetValues(typeof(HT)).Cast<object>().Select(t => new[] { t });

    // Every hero the hero room and the map let the player pick (each HERO_TYPE) lands, walks
    // where tapped, and fights with every skill at level 3.
    [Theory]
    [MemberData(nameof(EveryHero))]
    public void EveryPickableHero_TapSelectsAndWalksIt_ThenItFightsWithEverySkill(HT type)
    {
        // Skill slots 0 to 4 all at level 3.
        for (int i = 0; i < 5; i++)
            Constant.SetHeroSkillLevel(type, i, 3);
        HeroUnit hero = LoadHero(type);
        HeroInfo info = GameManager.instance.heroInfos[0];
        // A tap on the hero selects it and its panel entry; a tap at (7.5, 0) only shows the Cross
        // marker and keeps the selection, and a tap at dest sends it walking.
        Level.Tap(hero.model.position);
        Assert.True(hero.selected.activeSelf);
        Assert.True(info.selected.activeSelf);
        Level.Tap(new Vector3(7.5f, 0f, 0));
        Assert.NotNull(GameObject.Find("Cross"));
        Assert.True(hero.selected.activeSelf);

        Vector3 dest = new Vector3(-1f, 2f, 0);
        Level.Tap(dest);
        Assert.False(hero.selected.activeSelf);
        Assert.False(info.selected.activeSelf);
        Assert.Equal(HeroUnit.STATE.MOVE, hero.State);
        Level.Run(4f);
        Assert.Equal(HeroUnit.STATE.IDLE, hero.State);
        Assert.True(Vector2.Distance(hero.model.position, dest) < 0.01f);
        // Its panel entry selects it, and a second click deselects it.
        info.OnClick();
        Assert.True(hero.selected.activeSelf);
        info.OnClick();
        Assert.False(hero.selected.activeSelf);
        Assert.Null(GameManager.instance.GetSelectedUI());

        // Two dummies within about 0.7 of where the hero stands; 20 s lets it fight with its
        // skills.
        EnemyBase[] enemies = { Dummy(dest + new Vector3(0.5f, 0f, 0)), Dummy(dest + new Vector3(0.6f, 0.3f, 0)) };
        Level.Run(20f);
        Assert.Contains(enemies, e => e.UnitBody.Health < 1000);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Hero_KillEarnsExpAndLevelUp_DeadHeroRevivesAfter15s()
    {
        // At 99 exp one kill of a 40 health dummy lifts Zack to level 2 with exp back to 0 and 355
        // max health.
        Constant.SetHeroExp(HT.ZACK, 99);
        HeroUnit zack = LoadHero(HT.ZACK);
        HeroInfo info = GameManager.instance.heroInfos[0];
        EnemyBase e = Dummy(zack.targetPoint.position + new Vector3(0.5f, 0f, 0), 40);
        Level.Run(5f);
        Assert.True(e.IsDeath());
        Assert.Equal(1, zack.Kill);
        Assert.Equal(2, zack.Level);
        Assert.Equal("2", info.level.text);
        Assert.Equal(2, Constant.GetHeroLevel(HT.ZACK));
        Assert.Equal(0, Constant.GetHeroExp(HT.ZACK));
        Assert.Equal(355, zack.body.healthMax);

        // Half way through the 15 s death, 7.5 s, the panel's black overlay is about half scale; 8
        // s more and he is back idle at full health.
        zack.body.TakeDamage(100000);
        Level.Run(7.5f);
        Assert.Equal(HeroUnit.STATE.DEATH, zack.State);
        Assert.InRange(info.black.localScale.y, 0.45f, 0.55f);
        Level.Run(8f);
        Assert.Equal(HeroUnit.STATE.IDLE, zack.State);
        Assert.Equal(zack.body.healthMax, zack.body.Health);
        Assert.Empty(Engine.errors);
    }

    // A kill by Zack's gun is his, with its exp; the victory board counts both up though no gem dropped.
    // With gems, the doubling ad watched while the count rises ends the count.
    [Theory]
    [InlineData(0)]
    [InlineData(10)]
    public void ZacksGunKill_IsHisAndTheVictoryBoardShowsItWithNoGemOrWhenAnAdEndsTheCount(int gems)
    {
        HeroUnit zack = LoadHero(HT.ZACK);
        // 1.6 units off, the dummy is beyond his melee reach, so the kill comes from the gun.
        EnemyBase e = Dummy(zack.targetPoint.position + new Vector3(1.6f, 0f, 0), 40);
        Level.Run(3f);
        Assert.True(e.IsDeath());
        Assert.Equal(1, zack.Kill);
        Assert.Equal(6, zack.ExpAcquire);
        // Gems are added before the win so the board has a count to show; after X2Gem the text
        // shows twice the gems, "0" when there were none.
        CoinManager.instance.AddGem(gems);
        GameManager.instance.OnVictory();
        Level.Run(5f);
        Victory v = GameManager.instance.victory.GetComponent<Victory>();
        if (gems > 0)
            v.X2Gem();
        Level.Run(3f);
        // bts shows only once the count has ended, by running out or by X2Gem.
        Assert.True(v.bts.activeSelf);
        Assert.Equal((2 * gems).ToString(), v.txtGems.text);
        Assert.Equal("Exp: " + zack.ExpAcquire, v.txtExp.text);
        Assert.Equal("Kill: 1", v.txtKill.text);
        Assert.Empty(Engine.errors);
    }

    // Skill 3 at level 3 doubles the shots while health is at or below 50%.
    [Fact]
    public void Zack_LastStandDoublesHisShotsAtHalfHealth()
    {
        Constant.SetHeroSkillLevel(HT.ZACK, 2, 3);
        HeroUnit zack = LoadHero(HT.ZACK);
        EnemyBase e = Dummy(zack.targetPoint.position + new Vector3(1.6f, 0f, 0));
        List<int> full = Hits(e, 2.5f);
        // Exactly half health meets the at or below 50% rule; hits of 12 to 18 become 24 to 36.
        zack.body.Health = zack.body.healthMax / 2;
        List<int> low = Hits(e, 2.5f);
        Assert.True(full.Count > 1 && low.Count > 1);
        Assert.All(full, d => Assert.InRange(d, 12, 18));
        Assert.All(low, d => Assert.InRange(d, 24, 36));
        Assert.Empty(Engine.errors);
    }

    // Skill 3 buffs the bodies in his zone: him and the reinforcements beside him, not the enemy he fights.
    [Fact]
    public void Zack_BuffZoneBuffsHimAndHisAlliesButNotTheEnemy()
    {
        Constant.SetHeroSkillLevel(HT.ZACK, 3, 1);
        HeroUnit zack = LoadHero(HT.ZACK);
        // Waves must start before the skill buttons act; the rocket test shows a click before it
        // selects nothing.
        Level.StartWaves();
        EnemyBase e = Dummy(zack.targetPoint.position + new Vector3(0.5f, 0f, 0));
        barrack.OnClick();
        // The reinforcements drop 0.4 below Zack so they stand in his zone.
        Level.Tap(zack.targetPoint.position + new Vector3(0f, -0.4f, 0));
        // Up to 300 steps until Zack plays "buff", then 0.4 s for the buff to land on each body.
        for (int i = 0; i < 300 && !zack.anim.played.Contains("buff"); i++)
            Engine.Frame(Level.Step);
        Level.Run(0.4f);
        SoliderPoint sp = UnityEngine.Object.FindObjectOfType<SoliderPoint>();
        foreach (UnitBody ally in sp.soliders.Select(s => s.GetComponent<UnitBody>()).Append(zack.body))
            Assert.Contains(Constant.EFFECTS.DAMAGE_UP, ally.listEffect);
        Assert.DoesNotContain(Constant.EFFECTS.DAMAGE_UP, e.UnitBody.listEffect);
        Assert.Empty(Engine.errors);
    }

    // Burrow strike level 1: 150 damage and a 2 s stun, then Honner surfaces at upPoint beside the target.
    [Fact]
    public void Honner_BurrowStrikeHitsAndStunsHisTarget()
    {
        Constant.SetHeroSkillLevel(HT.HONNER, 1, 1);
        HeroUnit honner = LoadHero(HT.HONNER);
        // 4.5 s covers the 4 s landing before the dummy appears.
        Level.Run(4.5f);
        EnemyBase e = Dummy(honner.targetPoint.position + new Vector3(0.5f, 0f, 0));
        Level.Run(0.2f);
        Assert.Equal(HeroUnit.STATE.SKILL2, honner.State);
        Assert.False(honner.model.gameObject.activeSelf);
        Level.Run(1.4f);
        // 1000 - 150 = 850 after the strike from below, where the hidden model marks him
        // underground.
        Assert.Equal(850, e.UnitBody.Health);
        Assert.Equal(EnemyBase.STATE.STUN, e.State);
        Level.Run(0.8f);
        Assert.True(honner.model.gameObject.activeSelf);
        Assert.Equal(HeroUnit.STATE.ATTACK, honner.State);
        // He surfaces at upPoint, already attacking the stunned dummy, whose animator is paused at
        // speed 0.
        Assert.Equal(((Honner)honner).upPoint.transform.position, honner.model.position);
        // Engaged while stunned, it stays stunned and fights once the 2 s are over.
        Assert.Equal(EnemyBase.STATE.STUN, e.State);
        Assert.Equal(0f, e.anim.speed);
        // 1.3 s more passes the end of the 2 s stun and the dummy fights back.
        Level.Run(1.3f);
        Assert.Equal(EnemyBase.STATE.ATTACK, e.State);
        Assert.Empty(Engine.errors);
    }

    // 3 s after landing Leo's first skill is charged: his next shot is a shell whose blast deals 200 (skills are forced to level 3).
    [Fact]
    public void CaptainLeo_ShootsBulletsThenAShellThatBlasts200()
    {
        HeroUnit leo = LoadHero(HT.CAPTAIN_LEO);
        EnemyBase e = Dummy(leo.targetPoint.position + new Vector3(1.6f, 0f, 0));
        // 4.3 s covers the 3 s charge and the shell's flight; shell blasts fall in 200 to 230,
        // bullets in 20 to 30.
        List<int> hits = Hits(e, 4.3f);
        Assert.Contains("skill1", leo.anim.played);
        Assert.Contains(hits, d => d >= 200 && d <= 230);
        Assert.All(hits.Where(d => d < 200), d => Assert.InRange(d, 20, 30));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void RocketSkill_TapOnMapDropsRocketsOfTheUpgradeLevelAndStartsItsCooldown()
    {
        Constant.SetUpgradeLevel(Constant.TOWER_TYPE.ROCKET, 1);
        Load();
        Level.Run(0.5f);
        // Before the waves start the click selects nothing.
        rocket.OnClick();
        Assert.False(rocket.selected.activeSelf);
        Level.StartWaves();
        Vector3 at = new Vector3(-4f, -3f, 0);
        EnemyBase e = Dummy(at);
        rocket.OnClick();
        Assert.True(rocket.selected.activeSelf);
        Level.Tap(at);
        Assert.False(rocket.selected.activeSelf);
        Assert.Equal("40", rocket.countDownText.text);
        // During the cooldown a click does not select the button again.
        rocket.OnClick();
        Assert.False(rocket.selected.activeSelf);
        Level.Run(3f);
        // Seven rockets of 40: 1000 - 280 = 720.
        Assert.Equal(1000 - 7 * 40, e.UnitBody.Health);
        Assert.Equal(1, GameManager.instance.rocketCount);
        // 3 + 37.5 = 40.5 s passes the 40 s cooldown: the count clears and the button plays
        // "white".
        Level.Run(37.5f);
        Assert.Equal("", rocket.countDownText.text);
        Assert.Contains("white", rocket.anim.played);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Reinforcements_TwoSoldiersOfTheUpgradeLevelFightFor20s()
    {
        Constant.SetUpgradeLevel(Constant.TOWER_TYPE.REFORCEMENT, 2);
        Load();
        Level.Run(0.5f);
        Level.StartWaves();
        Vector3 at = new Vector3(-4f, -3f, 0);
        EnemyBase e = Dummy(at + new Vector3(0.6f, 0f, 0));
        barrack.OnClick();
        Level.Tap(at);
        SoliderPoint sp = UnityEngine.Object.FindObjectOfType<SoliderPoint>();
        // The reinforcement point is placed exactly on the tap.
        Assert.Equal(at, sp.transform.position);
        Assert.Equal("20", barrack.countDownText.text);
        Assert.Equal(1, GameManager.instance.reforcementCount);
        // Upgrade 2 soldiers have 80 health and 0.1 armor; the 20 s count starts and the use is
        // counted once.
        Assert.All(sp.soliders.Select(s => s.GetComponent<UnitBody>()), b => Assert.True(b.healthMax == 80 && b.armor == 0.1f));
        Level.Run(5f);
        int strikes = sp.soliders.Sum(s => s.anim.played.Count(p => p == "danh"));
        Assert.True(strikes > 0);
        // Each "danh" strike takes 6 to 10 from the dummy.
        Assert.InRange(1000 - e.UnitBody.Health, 6 * strikes, 10 * strikes);
        // A frozen soldier stays frozen beside its enemy, then moves again.
        SoliderUnit held = sp.soliders.Single(s => e.GetTarget() == s.transform);
        held.InitFrezee(1f);
        Engine.Frame(Level.Step);
        Assert.Equal(BarrackUnit.STATE.STUND, held.State);
        Level.Run(1f);
        Assert.Equal(1f, held.anim.speed);
        // About 22.5 s since the drop passes the 20 s stay, so the point is hidden.
        Level.Run(15.5f);
        Assert.False(sp.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }

    // With the SUPPORT upgrade bought, the support hero's body keeps its +15 % damage through its class's Init.
    [Theory]
    [InlineData(HT.HONNER)]
    [InlineData(HT.ZACK)]
    [InlineData(HT.PODI)]
    public void SupportHero_LandsOnTheTapHitsThreefoldAndStunsThenLeavesAfter30s(HT type)
    {
        Constant.SetSubHero((int)type);
        Constant.SetUpgradeLevel(Constant.TOWER_TYPE.SUPPORT, 1);
        HeroData data = GameData.GetInstance().heroDic[type.ToString()];
        int max = data.maxDamage;
        // The hero's damage is rolled once when it is made; with max equal to min that roll is the
        // minimum, and max is restored afterwards.
        data.maxDamage = data.minDamage; // one damage roll while the hero is made
        Load();
        Level.Run(0.5f);
        data.maxDamage = max;
        HeroUnit hero = GameManager.instance.ListHeroes.Single(h => h.isSupportHero);
        int damage = data.GetMinDamage(hero.Level);
        // The SUPPORT upgrade adds 15%, truncated: a minimum of 20 becomes 20 + 3 = 23.
        Assert.Equal(damage + (int)(damage * 0.15f), hero.body.damage);
        // The support hero waits hidden until called.
        Assert.False(hero.gameObject.activeSelf);
        Level.StartWaves();
        Vector3 at = new Vector3(-4f, -3f, 0);
        EnemyBase e = Dummy(at + new Vector3(0.3f, 0f, 0));
        support.OnClick();
        Level.Tap(at);
        Level.Run(0.6f);
        Assert.True(hero.gameObject.activeSelf);
        Assert.Equal(at, hero.targetPoint.position);
        // Three hits at the body's damage on the unarmored dummy.
        Assert.Equal(1000 - 3 * hero.body.damage, e.UnitBody.Health);
        Assert.Equal(EnemyBase.STATE.STUN, e.State);
        Level.Run(30f);
        Assert.False(hero.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }

    // Opened from the HUD ship, an item is picked on the wheel and dropped by the next touch beside the start's Zack.
    [Theory]
    [InlineData(IT.HEALTH)]
    [InlineData(IT.OIL)]
    [InlineData(IT.SHIELD)]
    [InlineData(IT.TOWER_BOOST)]
    [InlineData(IT.EXP)]
    public void ItemWheel_DeploysThePickedItemAndSpendsOne(IT type)
    {
        Constant.SetShopItemCount(type, 2);
        HeroUnit zack = LoadHero(HT.ZACK);
        // Only the tower boost needs a tower, an ARCHER at slot 1.
        SlotController tower = type == IT.TOWER_BOOST ? Level.BuildTower(Level.Slots[1], Constant.TOWER_TYPE.ARCHER, 0) : null;
        int oil = CoinManager.instance.Coin;
        ButtonGameItem wheel = ButtonGameItem.instance;
        ship.OnClick();
        Assert.True(wheel.gameObject.activeSelf);
        Assert.True(ship.selected.activeSelf);
        // One frame lets the wheel fill its item entries before they are read.
        Engine.Frame(Level.Step);
        GameItem item = wheel.listItem.GetComponentsInChildren<GameItem>().Single(g => g.type == type);
        // The shown count is the owned count capped by the wheel's ItemTime for that item.
        Assert.Equal(Math.Min(2, wheel.ItemTime[(int)type]).ToString(), item.txtCount.text);
        item.OnClick();
        Vector3 at = type == IT.TOWER_BOOST ? new Vector3(1f, -1.3f, 0) : zack.model.position + new Vector3(0.6f, 0.6f, 0);
        Level.Tap(at);
        Assert.False(wheel.gameObject.activeSelf);
        Assert.False(ship.selected.activeSelf);
        // The used item is saved at once, 2 down to 1.
        Assert.Equal(1, Constant.GetShopItemCount(type));
        Level.Run(3f);
        // HEALTH adds 5 hearts (20 to 25) and OIL 500 oil; SHIELD marks Zack, EXP sets isExpBuff
        // and a BuffExp child, the boost raises the archer's damage to 10 to 16.
        Assert.Equal(type == IT.HEALTH ? 25 : 20, GameManager.instance.heart);
        Assert.Equal(oil + (type == IT.OIL ? 500 : 0), CoinManager.instance.Coin);
        Assert.Equal(type == IT.SHIELD, zack.body.listEffect.Contains(Constant.EFFECTS.SHIELD));
        Assert.Equal(type == IT.EXP, wheel.isExpBuff);
        Assert.Equal(type == IT.EXP, zack.model.Find("BuffExp") != null);
        if (tower != null)
            Assert.InRange(tower.GetComponent<TowerBase>().GetDamage(), 10, 16);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SpeedPauseResume_ThenRestartReloadsTheMapAndQuitGoesToTheMapScreen()
    {
        Register();
        Menus.BuildMenu();
        Level.Load(2);
        Level.Run(0.5f);
        GameManager gm = GameManager.instance;
        // Speed 1.5 shows the speed-down button.
        gm.SpeedUp();
        Assert.Equal(1.5f, Time.timeScale);
        Assert.True(gm.speedDown.activeSelf);
        setting.OnPause();
        Assert.True(setting.gameObject.activeSelf);
        float t = Time.time;
        Level.Run(1f);
        // While paused, a second of frames leaves Time.time unchanged; resuming brings back 1.5,
        // not 1.
        Assert.Equal(t, Time.time);
        setting.OnResume();
        Assert.False(setting.gameObject.activeSelf);
        Assert.Equal(1.5f, Time.timeScale);
        gm.SpeedDown();
        Assert.Equal(1f, Time.timeScale);

        // Three hearts are lost first so that 20 after the restart shows a fresh level.
        gm.DecreaseHeart(3);
        setting.OnPause();
        // Only analytics events logged after this count are searched for the Map2 replay event.
        int events = FirebaseAnalytics.Events.Count;
        setting.OnRestart();
        Level.Run(0.2f);
        Assert.NotSame(gm, GameManager.instance);
        Assert.Equal("Map2", Application.loadedLevelName);
        Assert.Equal(20, GameManager.instance.heart);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains(FirebaseAnalytics.Events.Skip(events), ev => ev.Name == "Map2" && ev.Parameters.Any(p => p.ToString().Contains("replay")));
        setting.OnPause();
        setting.OnQuit();
        Level.Run(0.2f);
        // Quit loads MapSelect with time back at normal speed.
        Assert.Equal("MapSelect", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.errors);
    }

    // With a 3.2 high view the camera may pan 1.6 either way; the wave indicator stays 0.4 inside the view.
    [Fact]
    public void CameraDrag_PansClampedAndTheWaveIndicatorStaysOnScreen()
    {
        Load();
        Camera.main.orthographicSize = 3.2f;
        Level.Run(0.5f);
        MapIndicator ind = GameManager.instance.listIndicator[0];
        Drag(-100f);
        // Dragging down moves the camera up to its 1.6 limit.
        Assert.Equal(1.6f, Camera.main.transform.position.y, 3);
        Assert.Equal(1.5f, ind.transform.position.y, 3);
        Drag(100f);
        Drag(100f);
        Assert.Equal(-1.6f, Camera.main.transform.position.y, 3);
        // At -1.6 the view's top is -1.6 + 3.2 = 1.6, so the indicator sits 0.4 inside it at 1.2.
        Assert.Equal(1.2f, ind.transform.position.y, 3);
        // Panning is vertical only; x stays 0.
        Assert.Equal(0f, Camera.main.transform.position.x);
        // One that started hidden counts a timed showing down and hides again.
        GameObject hidden = Level.Hidden("Indicator1", null);
        hidden.AddComponent<Animator>();
        MapIndicator late = hidden.AddComponent<MapIndicator>();
        late.progress = Level.Obj("progress", hidden.transform).AddComponent<Image>();
        // Shown for 1 s, it is hidden again after 1.2 s.
        late.Active(1f);
        Level.Run(1.2f);
        Assert.False(hidden.activeSelf);
        Assert.Empty(Engine.errors);
    }

    /// <summary>A drag of three steps of dy pixels on the left of the screen.</summary>
    static void Drag(float dy)
    {
        // x = 200 is on the left of the screen; the button is held over four frames at p, p + dy,
        // p + 2dy and p + 3dy, then released at the last point.
        Vector3 p = new Vector3(200f, 360f, 0);
        for (int i = 0; i < 4; i++)
        {
            Input.SetMouse(p + new Vector3(0, dy * i, 0), true);
            Engine.Frame(Level.Step);
        }
        Input.SetMouse(p + new Vector3(0, dy * 3, 0), false);
        Engine.Frame(Level.Step);
    }

    [Fact]
    public void TapOnEnemy_SlidesInItsStatsAndHidesThemAfter5s()
    {
        Load();
        Level.Run(0.5f);
        EnemyBase e = Dummy(new Vector3(-4f, -3f, 0));
        Level.Tap(e.transform.position);
        // The panel shows 40 health and "1~3" though the dummy was made with 1000, so it does not
        // take these values from the EnemyData given to Init.
        Assert.Equal("1~3", gameInfo.textEnemyAttack.text);
        Assert.Equal("40", gameInfo.textEnemyHeath.text);
        Assert.Equal(Constant.GetSpeedStatus(0.8f), gameInfo.textEnemySpeed.text);
        Assert.Equal(Constant.GetArmorStatus(0f), gameInfo.textEnemyArmor.text);
        Assert.Equal("1", gameInfo.textEnemySkull.text);
        Assert.Equal("SAND_SMALL", gameInfo.enemyIcon.sprite.name);
        Level.Run(0.5f);
        // Half a second after the tap the panel has slid up from -110 to -60; 5 s later it is back
        // at -110.
        Assert.Equal(-60f, gameInfo.transform.localPosition.y, 3);
        Level.Run(5f);
        Assert.Equal(-110f, gameInfo.transform.localPosition.y, 3);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void LevelUi_SoundButtonUnlockPopupAndGemDrop()
    {
        Load();
        Level.Run(0.5f);
        Transform canvas = GameManager.instance.canvasUI;
        ButtonSound bs = Level.Obj("bt", canvas).AddComponent<ButtonSound>();
        bs.soundName = "touch";
        bs.OnClick();
        Assert.Equal("touch", DarkTonic.MasterAudio.MasterAudio.Playing.Last());

        GameObject go = Level.Hidden("UnlockTowerPopup", canvas);
        UnlockTowerPopup up = go.AddComponent<UnlockTowerPopup>();
        up.popup = Level.Obj("popup", go.transform).AddComponent<CanvasGroup>();
        up.popup.gameObject.AddComponent<RectTransform>();
        up.popup.alpha = 0f;
        up.icon = go.AddComponent<Image>();
        up.title = Level.Obj("title", go.transform).AddComponent<Text>();
        up.des1 = Level.Obj("des1", go.transform).AddComponent<Text>();
        up.des2 = Level.Obj("des2", go.transform).AddComponent<Text>();
        up.type = Constant.TOWER_TYPE.LASER;
        go.SetActive(true);
        Level.Run(0.5f);
        // Title, second line and icon come from the LASER tower once the popup has faded in to
        // full alpha.
        Assert.Equal("Unlocked: Lighting Pillar", up.title.text);
        Assert.Equal(" Good against armored enemies.", up.des2.text);
        Assert.Equal("LASER0", up.icon.sprite.name);
        Assert.Equal(1f, up.popup.alpha);
        up.OnClose();
        Assert.False(go.activeSelf);

        // An enemy worth 200 oil always drops 100 gems, shown as a "+100" under the canvas for 1.5 s.
        EnemyBase e = Dummy(new Vector3(-4f, -3f, 0), 10, 200);
        // The dummy has 10 health, so 50 kills it.
        e.TakeDamage(50);
        GemText gem = canvas.GetComponentsInChildren<GemText>().Single();
        Assert.Equal("+100", gem.gemText.text);
        Assert.Equal(100, CoinManager.instance.Gem);
        Level.Run(1.6f);
        Assert.False(gem.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }

    /// <summary>A body of 1000 health and 0.4 armor.</summary>
    static UnitBody NewBody() { GameObject go = new GameObject("unit"); UnitBody b = Level.Body(go, go); b.Init(b.gameObject, 10, 1f, 1000, 1f, 0.4f); return b; }

    // A hit of 100 on 0.4 armor.
    [Theory]
    [InlineData("", 0f, 60)]
    [InlineData("", 0.5f, 80)]
    [InlineData("POISON", 0f, 80)]
    [InlineData("DOUBLE_HIT", 0f, 120)]
    [InlineData("ARMOR_DESTROY", 0f, 100)]
    [InlineData("FREEZE", 0.5f, 100)]
    [InlineData("DAMAGE_UP", 0f, 50)]
    [InlineData("DAMAGE_UP_MAX", 0f, 0)]
    [InlineData("DAMAGE_UP_REINIT", 0f, 60)]
    [InlineData("SHIELD", 0f, 0)]
    [InlineData("MISS", 0f, 0)]
    public void UnitBody_DamageFollowsArmorAndEffects(string effect, float ignoreArmor, int dealt)
    {
        // Pools, heroes and the extra effects must exist before the effects below are spawned.
        Level.Pools();
        Level.Heroes();
        MorePools();
        UnitBody b = NewBody();
        switch (effect)
        {
            case "POISON": b.InitPoison(0, 5f); break;
            case "DOUBLE_HIT": b.InitDoubleDamageTake(); break;
            case "ARMOR_DESTROY": b.InitArmorDestroy(); break;
            case "FREEZE": b.InitFreeze(); break;
            case "DAMAGE_UP": b.InitBuff(4, 0.1f); break;
            case "DAMAGE_UP_MAX": b.InitBuff(4, 0.8f); break;
            case "DAMAGE_UP_REINIT": b.InitBuff(4, 0.1f); b.Init(b.gameObject, 10, 1f, 1000, 1f, 0.4f); break;
            case "SHIELD": b.InitShield(); break;
            case "MISS": b.evasion = 1f; break;
        }
        Assert.Equal(dealt, b.CalculateDamage(100, ignoreArmor));
        b.TakeDamage(100, ignoreArmor);
        Assert.Equal(1000 - dealt, b.Health);
        // Only a miss spawns the SoundText object.
        Assert.Equal(effect == "MISS", GameObject.Find("SoundText") != null);
    }

    [Fact]
    public void UnitBody_TimedEffectsTickAndEnd()
    {
        Level.Pools();
        Level.Heroes();
        MorePools();
        UnitBody a = NewBody(), shield = NewBody(), broken = NewBody(), frozen = NewBody(), attacker = NewBody();
        a.InitPoison(10, 3f);
        a.InitBleed();
        a.InitFire();
        shield.InitShield();
        broken.InitArmorDestroy();
        frozen.InitFreeze(2f);
        frozen.ReflectDamage = 0.5f;
        // Frozen, the body takes the full 100; half of it comes back to the attacker, 50 on 0.4
        // armor, that is 30.
        frozen.TakeDamage(100, 0f, attacker);
        Assert.Equal(900, frozen.Health);
        Assert.Equal(1000 - 30, attacker.Health);
        Level.Run(0.5f);
        // At 0.5 s the fire effect is off while bleeding still shows.
        Assert.False(a.flameEff.activeSelf);
        Assert.True(a.bleedEff.activeSelf);
        Level.Run(2f);
        // Two poison ticks of 10 on halved armor, two bleed ticks of 2% ignoring armor.
        Assert.Equal(1000 - 2 * 8 - 2 * 20, a.Health);
        frozen.TakeDamage(100);
        // After the 2 s freeze, armor is back: 100 → 60.
        Assert.Equal(900 - 60, frozen.Health);
        shield.TakeDamage(100);
        broken.TakeDamage(100);
        Assert.Equal(1000, shield.Health);
        // The shield blocks the whole hit, while broken armor lets all 100 through.
        Assert.Equal(900, broken.Health);
        // At 5.5 s every timed effect has ended, so the shield and the broken armor take 60 each.
        Level.Run(3f);
        Assert.Empty(a.listEffect);
        Assert.False(a.bleedEff.activeSelf);
        Assert.False(a.poisonEff.activeSelf);
        shield.TakeDamage(100);
        broken.TakeDamage(100);
        Assert.Equal(940, shield.Health);
        Assert.Equal(840, broken.Health);
        // Re-initialised while broken, a later break shows its effect again.
        broken.InitArmorDestroy();
        Level.Run(0.1f);
        broken.Init(broken.gameObject, 10, 1f, 1000, 1f, 0.4f);
        broken.InitArmorDestroy();
        Level.Run(0.1f);
        Assert.True(broken.armorBreakEff.activeSelf);
        Assert.Empty(Engine.errors);
    }

    #region Scene
    /// <summary>
    /// Map2 is the plain level plus the HUD Extras, rebuilt on each load.
    /// </summary>
    static void Register()
    {
        Menus.Register();
        Level.Register();
        Engine.RegisterScene("Map2", () => { Level.Build(); Extras(); });
    }

    static void Load() { Register(); Level.Load(2); }

    /// <summary>Map 2 with the hero picked on the map: after 4 s it has landed and stands on the hero point.</summary>
    static HeroUnit LoadHero(HT type)
    {
        Constant.SetSelectedHero((int)type);
        Load();
        Level.Run(4f);
        return GameManager.instance.mainHero;
    }

    /// <summary>The level's HUD pieces play's plain level has not: skill buttons, item ship, pause panel, enemy info.</summary>
    static void Extras()
    {
        MorePools();
        Transform canvas = GameManager.instance.canvasUI;

        GameObject shipGo = Level.Obj("ShipButton", canvas, 5f, -4f);
        ship = shipGo.AddComponent<ShipManager>();
        ship.selected = Level.Hidden("selected", shipGo.transform);
        ButtonGameItem wheel = ButtonGameItem.instance;
        // One sprite per item name, in enum order.
        wheel.itemSprites = Enum.GetNames(typeof(IT)).Select(Sprite.Create).ToArray();
        // Wheel entries are made for EXP through RESET, in declaration order.
        for (IT t = IT.EXP; t <= IT.RESET; t++)
        {
            GameItem gi = Level.Obj(t.ToString(), wheel.listItem.transform).AddComponent<GameItem>();
            gi.type = t;
            gi.txtCount = Level.Obj("count", gi.transform).AddComponent<Text>();
            gi.selected = Level.Hidden("selected", gi.transform);
            gi.disable = Level.Obj("disable", gi.transform);
            gi.bgTotal = Level.Obj("bgTotal", gi.transform);
        }

        rocket = SkillButton<RocketSkill>("RocketSkill", canvas);
        rocket.rocket = new GameObject("RocketFall").AddComponent<RocketFall>();
        rocket.rocket.targetIcon = Level.Hidden("targetIcon", rocket.rocket.transform);
        barrack = SkillButton<BarrackSkill>("BarrackSkill", canvas);
        support = SkillButton<HeroSupportSkill>("SupportSkill", canvas);
        support.imageHero = Level.Obj("hero", support.transform).AddComponent<Image>();
        support.atlasHero = new SpriteAtlas();
        support.supportShip = Level.Hidden("supportShip", null);
        support.supportShip.AddComponent<Animator>();
        // RocketSkill and HeroSupportSkill also derive from BarrackSkill, so all three buttons
        // wake here after their fields are set.
        foreach (BarrackSkill s in new BarrackSkill[] { rocket, barrack, support })
            s.gameObject.SetActive(true);

        GameObject pause = Level.Hidden("Setting", canvas);
        setting = pause.AddComponent<SettingController>();
        setting.soundAnim = Level.Obj("sound", pause.transform).AddComponent<Animator>();
        setting.musicAnim = Level.Obj("music", pause.transform).AddComponent<Animator>();

        // Placed at y -110, the hidden position the enemy panel test returns to; built inactive
        // and enabled once its texts are set.
        GameObject info = Level.Obj("GameInfo", canvas, 0f, -110f);
        info.SetActive(false);
        gameInfo = info.AddComponent<GameInfo>();
        gameInfo.enemyInfo = info;
        gameInfo.enemyIcon = info.AddComponent<Image>();
        Text[] tx = Enumerable.Range(0, 5).Select(i => Level.Obj("text" + i, info.transform).AddComponent<Text>()).ToArray();
        gameInfo.textEnemyAttack = tx[0];
        gameInfo.textEnemyArmor = tx[1];
        gameInfo.textEnemySpeed = tx[2];
        gameInfo.textEnemyHeath = tx[3];
        gameInfo.textEnemySkull = tx[4];
        gameInfo.enemyAtlas = new SpriteAtlas();
        info.SetActive(true);
    }

    /// <summary>A HUD skill button, built inactive so its fields are set before it wakes.</summary>
    static T SkillButton<T>(string name, Transform canvas) where T : BarrackSkill
    {
        GameObject go = Level.Hidden(name, canvas);
        go.AddComponent<Image>();
        T s = go.AddComponent<T>();
        s.lockImg = Level.Obj("lock", go.transform);
        s.selected = Level.Hidden("selected", go.transform);
        s.progress = Level.Obj("progress", go.transform).AddComponent<Image>();
        s.anim = go.AddComponent<Animator>();
        s.countDownText = Level.Obj("count", go.transform).AddComponent<Text>();
        return s;
    }

    /// <summary>Effects that the skill buttons and items spawn.</summary>
    static void MorePools()
    {
        SpawnPool fx = PoolManager.Pools["Effects"];
        foreach (string n in new[] { "Shield", "BuffExp", "RocketSkill" })
            fx.Add(Level.EffectPrefab(n, 30f).transform);
        // RocketExplosion gets a 0.5 trigger circle so it can touch enemies.
        fx.Add(Trigger(Level.EffectPrefab("RocketExplosion", 0.5f), 0.5f).AddComponent<RocketExplosion>().transform);
        GameObject drone = Level.EffectPrefab("Drone", 5f);
        drone.AddComponent<Animator>();
        Drone d = drone.AddComponent<Drone>();
        d.sprItem = drone.GetComponent<SpriteRenderer>();
        d.iconItem = new[] { Sprite.Create("heart"), Sprite.Create("oil") };
        fx.Add(drone.transform);
        // The shield and boost drops are triggers of radius 0.5 with their own SpriteRenderer.
        GameObject shield = Trigger(Level.EffectPrefab("ShieldBuff", 3f), 0.5f), boost = Trigger(Level.EffectPrefab("TowerBuff", 9f), 0.5f);
        shield.AddComponent<ShieldBuff>().spr = shield.GetComponent<SpriteRenderer>();
        boost.AddComponent<TowerBuff>().spr = boost.GetComponent<SpriteRenderer>();
        fx.Add(shield.transform);
        fx.Add(boost.transform);
    }

    /// <summary>
    /// A trigger circle plus a kinematic Rigidbody2D, since Unity sends 2D trigger events only when
    /// a Rigidbody2D is involved.
    /// </summary>
    static GameObject Trigger(GameObject go, float radius)
    {
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.isTrigger = true;
        c.radius = radius;
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        return go;
    }

    /// <summary>A walker that stands still (speed 0, no damage) at a point, listed as the waves list their enemies.</summary>
    static EnemyBase Dummy(Vector3 at, int health = 1000, int price = 6)
    {
        // Health and oil price are chosen per call; the other stats are fixed.
        EnemyData d = new EnemyData { type = EnemyData.ENEMY_TYPE.SAND_SMALL, health = health, price = price, skull = 1, fireRate = 1f };
        EnemyBase e = MyPool.SpawnObj("Enemy", "SAND_SMALL").GetComponent<EnemyBase>();
        e.Init("path0", d, 2);
        e.transform.position = at;
        WaveManager.Instance.listEnemies.Add(e);
        return e;
    }

    /// <summary>The health each frame's damage took from e while running seconds.</summary>
    static List<int> Hits(EnemyBase e, float seconds)
    {
        List<int> hits = new List<int>();
        // Only frames where health fell are kept, so two hits in one frame show as one entry.
        for (float t = 0; t < seconds; t += Level.Step)
        {
            int before = e.UnitBody.Health;
            Engine.Frame(Level.Step);
            if (e.UnitBody.Health < before)
                hits.Add(before - e.UnitBody.Health);
        }
        return hits;
    }
    #endregion
}
