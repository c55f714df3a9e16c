/*
 * Tests the game's data tables, the saved sound switches, tower upgrade arithmetic, missions and
 * the saving of a won map inside the simulated engine. Saved values are checked after ReloadPrefs
 * reads the prefs file back, so a value held only in memory would fail. NewGameManager and Win
 * assemble just the objects a level end touches, and Win runs it frame by frame; Node makes map
 * buttons that MapController updates on its first frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using M = MissionData;

/// <summary>Global data and sound switches, upgrade rules, missions, and the saved result of a won map.</summary>
public class CoreTests : TestHost
{
    /// <summary>
    /// Assigning the path its own value makes PlayerPrefs read the saved file again, standing in
    /// for a restart.
    /// </summary>
    static void ReloadPrefs() { PlayerPrefs.path = PlayerPrefs.path; }

    /// <summary>
    /// A camera tagged MainCamera comes first so Camera.main resolves, then the manager with 20
    /// hearts and a Text for the heart count.
    /// </summary>
    static GameManager NewGameManager()
    {
        GameObject cam = new GameObject("camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        GameManager gm = new GameObject("game").AddComponent<GameManager>();
        gm.heart = 20;
        gm.txtHeart = new GameObject("heart").AddComponent<Text>();
        return gm;
    }

    // The end of a level as the game plays it: hearts lost, OnVictory, the screen shown 2 s later.
    static void Win(int map, int heartsLost)
    {
        // Each win starts from a reset engine, so earlier objects are gone while saved prefs stay;
        // map 3 loads as "Map3".
        Engine.Reset();
        LevelInfo.selectedLevel = map;
        Application.loadedLevelName = "Map" + map;
        GameManager gm = NewGameManager();
        new GameObject("missions").AddComponent<MissionController>();
        GameObject screen = new GameObject("victory");
        screen.SetActive(false);
        Victory v = screen.AddComponent<Victory>();
        v.anim = screen.AddComponent<Animator>();
        v.txtGems = screen.AddComponent<Text>();
        v.txtExp = new GameObject("exp").AddComponent<Text>();
        v.txtKill = new GameObject("kill").AddComponent<Text>();
        v.btX2Gem = new GameObject("x2");
        gm.victory = screen;
        // One frame first lets the new components start before hearts are lost and the win is
        // called.
        Engine.Frame();
        gm.DecreaseHeart(heartsLost);
        gm.OnVictory();
        // 2 s of game time reaches the delayed showing of the screen; one more frame lets the now
        // active Victory play "play".
        Engine.Frame(2f);
        Engine.Frame();
        Assert.Contains("play", v.anim.played);
        Assert.Empty(Engine.errors);
    }

    static ButtonLevel Node(int index)
    {
        GameObject go = new GameObject("level" + index);
        go.AddComponent<Animator>();
        ButtonLevel b = go.AddComponent<ButtonLevel>();
        b.index = index;
        b.iconChallenge = new GameObject("challenge");
        b.iconChallenge.SetActive(false);
        b.iconMission = new GameObject("mission");
        b.stars = new GameObject[0];
        return b;
    }

    [Fact]
    public void GameData_HoldsEveryKeyTheGameAsksFor()
    {
        GameData data = GameData.GetInstance();
        // Walks the enum from ARCHER to CANON, so every value declared between them needs levels 0
        // to 4; "ARCHER0" is compared with the stored type and level joined the same way.
        for (Constant.TOWER_TYPE t = Constant.TOWER_TYPE.ARCHER; t <= Constant.TOWER_TYPE.CANON; t++)
            for (int level = 0; level <= 4; level++)
                Assert.Equal(t + "" + level, data.GetTowerData(t, level).type + "" + data.GetTowerData(t, level).level);
        Assert.Equal(Constant.TOWER_TYPE.BARRACK, data.towerDic["BARRACK5"].type);
        foreach (Constant.TOWER_SKILL s in Enum.GetValues(typeof(Constant.TOWER_SKILL)))
        {
            // ARMOR, ASSASSIN and RAZOR have three levels, every other skill two, each level
            // holding three values.
            int last = s == Constant.TOWER_SKILL.ARMOR || s == Constant.TOWER_SKILL.ASSASSIN || s == Constant.TOWER_SKILL.RAZOR ? 3 : 2;
            for (int i = 1; i <= last; i++)
                Assert.Equal(3, GameData.GetTowerSkillData(s, i).value.Length);
        }
        foreach (EnemyData.ENEMY_TYPE e in Enum.GetValues(typeof(EnemyData.ENEMY_TYPE)))
            Assert.True(data.enemyDic.ContainsKey(e.ToString()), e.ToString());
        foreach (HeroData.HERO_TYPE h in Enum.GetValues(typeof(HeroData.HERO_TYPE)))
            Assert.True(data.heroDic.ContainsKey(h.ToString()), h.ToString());
        for (int map = 1; map <= 19; map++)
            Assert.Contains(data.listMission, m => m.mapID == map && m.missionID == M.MISSION_ID.CLEAR_STAGE);
        ConstantValue v = data.listValues;
        foreach (Array a in new Array[] { v.reforcementCooldown, v.reforcementMinDamage, v.reforcementMaxDamage, v.reforcementHealth, v.reforcementArmors, v.rocketDamage, v.rocketCooldown })
            Assert.Equal(6, a.Length);
    }

    [Fact]
    public void SoundAndMusicSwitches_AreReadBackInANewRun()
    {
        Assert.False(SoundManager.SwitchSound());
        Assert.False(SoundManager.SwitchMusic());
        // A new run: a fresh engine, the saved file read again, and SoundManager's statics as a new process has them.
        Engine.Reset();
        ReloadPrefs();
        typeof(SoundManager).TypeInitializer.Invoke(null, null);
        SoundManager.IsSound = SoundManager.IsMusic = true; // the statics' defaults, which the line above leaves as they were
        Assert.False(SoundManager.SoundState());
        Assert.False(SoundManager.MusicState());
        new GameObject("SoundManager").AddComponent<SoundManager>(); // placed in the first scene
        Engine.Frame();
        // After its first frame the new SoundManager has copied the saved flags into IsSound and
        // IsMusic.
        Assert.False(SoundManager.IsSound);
        Assert.False(SoundManager.IsMusic);
        Assert.True(SoundManager.SwitchMusic());
        // Switching back returns true and is saved at once: the reloaded prefs already show music
        // on.
        ReloadPrefs();
        Assert.True(SoundManager.MusicState());
    }

    // A tower of 100 damage, cost 100, range 3.5 and 3 s between shots, with the upgrade bought.
    [Theory]
    [InlineData(Constant.TOWER_TYPE.ARCHER, 0, 100, 100, 3.5f, 3f)]
    [InlineData(Constant.TOWER_TYPE.ARCHER, 2, 110, 90, 3.5f, 3f)]
    [InlineData(Constant.TOWER_TYPE.BARRACK, 4, 100, 90, 4.025f, 3f)]
    [InlineData(Constant.TOWER_TYPE.LASER, 4, 116, 85, 3.85f, 3f)]
    [InlineData(Constant.TOWER_TYPE.CANON, 3, 110, 100, 3.85f, 3f)]
    [InlineData(Constant.TOWER_TYPE.CANON, 4, 110, 100, 3.85f, 2.5f)]
    public void TowerData_BattleValuesFollowTheBoughtUpgrade(Constant.TOWER_TYPE type, int upgrade, int damage, int cost, float range, float rate)
    {
        // Worked numbers: upgrade 2 takes 10% off the cost, 100 to 90; BARRACK at 4 reaches 3.5 ×
        // 1.15 = 4.025; LASER and CANON reach 3.5 × 1.1 = 3.85; only CANON's step from 3 to 4
        // changes the rate, 3 s to 2.5 s.
        Constant.SetUpgradeLevel(type, upgrade);
        NewGameManager();
        TowerData d = new TowerData { type = type, minDamage = 100, maxDamage = 100, cost = 100, range = 3.5f, fireRate = 3 };
        Assert.Equal(damage, d.damage);
        Assert.Equal(cost, d.GetBattleCost());
        Assert.Equal(range, d.GetBattleRange(), 4);
        Assert.Equal(rate, d.GetBattleFirerate(), 4);
    }

    // The mission row of the victory screen in the level play builds, filled as Victory fills its copies.
    static MissionTag VictoryRow(M mission)
    {
        // Builds map 2 as play does, so OnClaim runs with the victory screen's real references.
        Level.Register();
        Level.Load(2);
        MissionTag row = GameManager.instance.victory.GetComponent<Victory>().prefabMissionTag.GetComponent<MissionTag>();
        row.Init(mission);
        return row;
    }

    [Theory]
    [InlineData(M.MISSION_TYPE.SIDE_QUEST, M.REWARD.GEM)]
    [InlineData(M.MISSION_TYPE.STORY, M.REWARD.MEDAL)]
    public void Mission_CompletesOncePaysOnceAndIsSaved(M.MISSION_TYPE type, M.REWARD reward)
    {
        bool side = type == M.MISSION_TYPE.SIDE_QUEST;
        // A map 2 USE_ROCKET mission that completes at a value of 2, not at 1.
        M m = M.CreateMission(type, M.MISSION_ID.USE_ROCKET, M.MISSION_MODE.ALL, 2);
        m.mapID = 2;
        m.rewardType = reward;
        m.rewardValue = 5;
        m.CurrentValue = 1;
        Assert.False(m.CheckMission());
        m.CurrentValue = 2;
        Assert.True(m.CheckMission());
        Assert.Equal(side ? M.MISSION_STATUS.WAITING_CLAIM : M.MISSION_STATUS.DONE, m.status);
        MissionTag row = VictoryRow(m);
        // Claiming twice pays once: 5 gems for the side quest, 5 medals for the story mission.
        row.OnClaim();
        row.OnClaim();
        Assert.False(m.CheckMission());
        Assert.Equal(side ? 0 : 5, Constant.GetBonusMedal());
        Assert.Equal(side ? 5 : 0, CoinManager.GetInstance().Gem);

        ReloadPrefs();
        M again = M.CreateMission(type, M.MISSION_ID.USE_ROCKET, M.MISSION_MODE.ALL, 2);
        again.mapID = 2;
        // Reloaded, the mission is DONE either way; the side quest's value of 2 comes back while
        // the story mission's reads 0.
        again.LoadMission();
        Assert.Equal(M.MISSION_STATUS.DONE, again.status);
        Assert.Equal(side ? 2 : 0, again.CurrentValue);
    }

    [Fact]
    public void MissionController_AdvancesTheSelectedMapsMissionsInTheirMode()
    {
        // Map 4: BUILD_CANON side quest (normal mode, 3), SKIP_TURN challenge (impossible mode, 3, two medals).
        LevelInfo.selectedLevel = 4;
        MissionController mc = new GameObject("missions").AddComponent<MissionController>();
        for (int i = 0; i < 3; i++) {
            mc.OnBuildTower(Constant.TOWER_TYPE.CANON);
            // In normal mode the skip turns count for nothing, since that mission belongs to
            // impossible mode.
            mc.OnSkipTurn(10);
        }
        M build = mc.ListMission.Find(m => m.missionID == M.MISSION_ID.BUILD_CANON);
        M skip = mc.ListMission.Find(m => m.missionID == M.MISSION_ID.SKIP_TURN);
        Assert.Equal(4, mc.ListMission.Count);
        Assert.Equal(M.MISSION_STATUS.WAITING_CLAIM, build.status);
        Assert.Equal(0, skip.CurrentValue);
        Assert.False(PlayerPrefs.HasKey("VALUEBUILD_CANON17"));

        Constant.SwitchGameMode();
        // The new controller works on the same mission objects: skip, found in the old list,
        // reaches DONE, and build keeps its waiting status.
        mc = new GameObject("missions").AddComponent<MissionController>();
        for (int i = 0; i < 3; i++)
            mc.OnSkipTurn(10);
        Assert.Equal(M.MISSION_STATUS.DONE, skip.status);
        Assert.Equal(M.MISSION_STATUS.WAITING_CLAIM, build.status);
        Assert.Equal(2, Constant.GetBonusMedal());
    }

    [Fact]
    public void Victory_SavesTheWinAndTheMapShowsIt()
    {
        Constant.SetCurrentLevel(3);
        Constant.SetCurrentMapLevel(3);
        Constant.SwitchGameMode();
        // Losing 5 of 20 hearts gives 2 stars; the win opens level 4 and pays 1 medal.
        Win(3, 5);
        ReloadPrefs();
        Assert.Equal(2, Constant.GetLevelStars(3));
        Assert.Equal(4, Constant.GetCurrentLevel());
        Assert.Equal(1, Constant.GetBonusMedal());

        Engine.Reset();
        new GameObject("map").AddComponent<MapController>();
        ButtonLevel won = Node(3), next = Node(4), locked = Node(5);
        Engine.Frame();
        Assert.Contains("mission_done", won.GetComponent<Animator>().played);
        Assert.True(won.iconChallenge.activeSelf);
        Assert.False(won.iconMission.activeSelf);
        Assert.True(Constant.IsDoneLevel(3));
        // The next node plays new_mission and becomes the current map level; node 5, still locked,
        // is hidden.
        Assert.Contains("new_mission", next.GetComponent<Animator>().played);
        Assert.Equal(4, Constant.GetCurrentMapLevel());
        Assert.False(locked.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Victory_ReplayKeepsTheBestResultAndOpensOneMap()
    {
        // The two wins are in different modes, a flawless one then one losing 15 hearts; the best
        // 3 stars stay and the level count moves on once.
        Constant.SetCurrentLevel(2);
        Constant.SwitchGameMode();
        Win(2, 0);
        Constant.SwitchGameMode();
        Win(2, 15);
        ReloadPrefs();
        Assert.Equal(3, Constant.GetLevelStars(2));
        Assert.Equal(3, Constant.GetCurrentLevel());
        Assert.Equal(1, Constant.GetDoneGameMode(2));
        Assert.Equal(3, Constant.GetBonusMedal());
    }
}
