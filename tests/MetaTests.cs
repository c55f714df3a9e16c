/*
 * Drives the game's menu, map screen, map rooms and levels as xUnit tests. Each test loads scenes
 * through SceneManager, advances time with Engine.Frame, Engine.Run or Level.Run, and presses
 * buttons by calling their handlers directly. Progress and currency live in PlayerPrefs through
 * Constant and CoinManager, so values set before a scene opens shape what it shows, and values
 * saved by it are read back after a Reload. The Open and Reload helpers return the scene objects
 * that the assertions inspect. Most tests end by checking that Engine collected no logged errors.
 */
using System;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using H = HeroData.HERO_TYPE;
using T = Constant.TOWER_TYPE;

/// <summary>The menu, the map screen and its rooms, shops and gacha, in-level ads and game over, through play's scenes.</summary>
public class MetaTests : TestHost
{
    /// <summary>
    /// Registers both the menu and the level scenes before loading the menu, because tests that
    /// reach a level from here need the level scene registered too.
    /// </summary>
    static Menus.MenuScene OpenMenu()
    {
        Menus.Register();
        Level.Register();
        SceneManager.LoadScene(Menus.MenuName);
        return Menus.Menu;
    }

    // The map as reached from the menu (whose loading screen lives on), before the menu's Start runs.
    static Menus.MapScene OpenMap()
    {
        OpenMenu();
        return Reload();
    }

    /// <summary>
    /// Loads the map and runs half a second so that the scene's startup has finished and node
    /// animations have played. The returned MapScene replaces any MapScene fetched before the
    /// reload.
    /// </summary>
    static Menus.MapScene Reload()
    {
        SceneManager.LoadScene(Menus.MapName);
        Engine.Run(0.5f);
        return Menus.Map;
    }

    // A press and a release over two frames; the release is the current frame's.
    static void Click()
    {
        Input.SetMouse(Vector3.zero, true);
        Engine.Frame();
        Input.SetMouse(Vector3.zero, false);
        Engine.Frame();
    }

    /// <summary>
    /// Reads and writes the gem count through the CoinManager singleton, so tests can seed a
    /// balance before a scene opens and check it after a purchase.
    /// </summary>
    static int Gem { get { return CoinManager.GetInstance().Gem; } set { CoinManager.GetInstance().Gem = value; } }
    /// <summary>
    /// Totals the saved cards across every hero type, so a draw's hero cards count whichever heroes
    /// the random draw picks.
    /// </summary>
    static int HeroCards() { return Enum.GetValues(typeof(H)).Cast<H>().Sum(h => Constant.GetHeroCard(h)); }
    static int Items() { return Enum.GetValues(typeof(ShopItem.ITEM_TYPE)).Cast<ShopItem.ITEM_TYPE>().Sum(i => Constant.GetShopItemCount(i)); }
    static Text Txt(string name, GameObject parent) { return Level.Obj(name, parent.transform).AddComponent<Text>(); }
    /// <summary>
    /// Null when the animator has played nothing.
    /// </summary>
    static string Last(Animator a) { return a.played.LastOrDefault(); }
    /// <summary>
    /// The failure message joins all logged errors, one per line.
    /// </summary>
    static void NoErrors() { Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors)); }

    [Fact]
    public void Menu_WipesAnOldSaveCountsPlaysAndATapGoesThroughTheStoryToTheMap()
    {
        // A save whose stored version is "0.9" counts as old, so opening the menu wipes it: the 99
        // gems drop to 0 and play_count starts at 1.
        PlayerPrefs.SetString("version", "0.9");
        Gem = 99;
        Menus.MenuScene m = OpenMenu();
        Engine.Frame();
        Assert.Equal(0, Gem);
        Assert.Equal(1, PlayerPrefs.GetInt("play_count", 0));
        // A tap before the ready prompt shows does not open the story board. After 3 seconds the
        // prompt is up, and the next tap opens the story and disables the menu controller.
        Click();
        m.controller.OnStart();
        Assert.False(m.storyBoard.activeSelf);
        Engine.Run(3f);
        Assert.True(m.ready.activeSelf);
        Click();
        m.controller.OnStart();
        Assert.True(m.storyBoard.activeSelf);
        Assert.False(m.controller.enabled);
        Engine.Run(6f);
        Assert.Equal(Menus.MapName, Application.loadedLevelName);
        Assert.True(Menus.Map.Level(1).gameObject.activeSelf);

        // On the second opening the save already has the current version, so the 99 gems survive
        // and play_count goes to 2.
        Gem = 99;
        OpenMenu();
        Engine.Frame();
        Assert.Equal(2, PlayerPrefs.GetInt("play_count", 0));
        Assert.Equal(99, Gem);
        NoErrors();
    }

    [Fact]
    public void Difficulty_ChosenInMenuOrSettingsIsSavedAndReadByTheLevel()
    {
        Menus.MenuScene m = OpenMenu();
        Engine.Frame();
        // Impossible mode saved from the menu makes the settings switch start in its off state;
        // one switch goes to NORMAL, and the second switch sets IMPOSSIBLE again, which level 2
        // then reads into GameManager.
        m.controller.Impossible();
        Assert.Equal((int)GAME_MODE.IMPOSSIBLE, Constant.GetGameMode());

        SettingMenu s = Reload().setting;
        s.Active();
        Assert.Equal("TurnOff", Last(s.gameModeAnim));
        s.SwitchGameMode();
        Assert.Equal("TurnOn", Last(s.gameModeAnim));
        Assert.Equal((int)GAME_MODE.NORMAL, Constant.GetGameMode());
        s.SwitchGameMode();
        Level.Load(2);
        Engine.Frame();
        Assert.Equal((int)GAME_MODE.IMPOSSIBLE, GameManager.instance.gameMode);
        NoErrors();
    }

    [Fact]
    public void Escape_TogglesTheExitPopupWhoseButtonsQuitOrClose()
    {
        Menus.MenuScene m = OpenMenu();
        Engine.Frame();
        // Each pass presses and releases Escape: pass 0 opens the popup, pass 1 closes it, pass 2
        // opens it again, hence the i != 1 check.
        for (int i = 0; i < 3; i++)
        {
            Input.SetKey(KeyCode.Escape, true);
            Engine.Frame();
            Input.SetKey(KeyCode.Escape, false);
            Engine.Frame();
            Assert.Equal(i != 1, m.exitPopup.activeSelf);
        }
        m.exit.OnClickBack();
        Assert.False(m.exitPopup.activeSelf);
        Application.quitRequested = false;
        m.exit.OnClickQUit();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void Loading_CoversTheScreenUntilTheSceneRunsAndATipIsShown()
    {
        Menus.MenuScene m = OpenMenu();
        // Closing starts the switch to the map. The screen stays up on the frame the map loads and
        // hides only on the following frame.
        LoadingController.instance.Close(Menus.MapName);
        Assert.True(m.loadingScreen.activeSelf);
        Engine.Frame();
        Assert.Equal(Menus.MapName, Application.loadedLevelName);
        Assert.True(m.loadingScreen.activeSelf);
        Engine.Frame();
        Assert.False(m.loadingScreen.activeSelf);

        Text tip = new GameObject("tip").AddComponent<Text>();
        tip.gameObject.AddComponent<RandomTip>();
        Engine.Frame();
        // The tip must be one of the localized texts for keys Tip01 to Tip11. The StartsWith check
        // makes sure it is a localized text and not the raw key.
        Assert.Contains(tip.text, Enumerable.Range(1, 11).Select(i => CustomLocalization.Get("Tip" + i.ToString("00"))));
        Assert.False(tip.text.StartsWith("Tip0"));
        NoErrors();
    }

    [Fact]
    public void MapNodes_ShowUpToTheCurrentLevelAndAnnounceANewOneOnce()
    {
        // With the current level at 2, the node for level 2 plays "new_mission" on the first
        // visit; node 3 stays hidden; the map level is saved as 2.
        Constant.SetCurrentLevel(2);
        Menus.MapScene map = OpenMap();
        Assert.Contains("new_mission", map.Level(2).GetComponent<Animator>().played);
        Assert.False(map.Level(3).gameObject.activeSelf);
        Assert.Equal(2, Constant.GetCurrentMapLevel());
        map = Reload();
        // After a reload the announcement is already saved as seen, so only the idle animation
        // plays.
        Assert.Equal(new[] { "new_mission_idle" }, map.Level(2).GetComponent<Animator>().played);
        NoErrors();
    }

    [Fact]
    public void LevelNode_OpensItsMapWithThatLevelSelected()
    {
        // Clicking node 3 loads "Map3" within 0.2 seconds, with LevelInfo.selectedLevel set to 3
        // and every mission loaded for map 3.
        Constant.SetCurrentLevel(3);
        OpenMap().Level(3).OnClick();
        Engine.Run(0.2f);
        Assert.Equal("Map3", Application.loadedLevelName);
        Assert.Equal(3, LevelInfo.selectedLevel);
        Assert.NotEmpty(MissionController.instance.ListMission);
        Assert.All(MissionController.instance.ListMission, mission => Assert.Equal(3, mission.mapID));
        NoErrors();
    }

    // The button of the hero's icon in one of LevelInfo's rows.
    static ButtonHeroSelect HeroChoice(Transform row, H type)
    {
        // Finds the button by its icon's sprite name, "<type>_icon", and fails if the row holds
        // none or more than one such button.
        return row.GetComponentsInChildren<ButtonHeroSelect>().Single(b => b.icon.sprite.name == type + "_icon");
    }

    [Fact]
    public void HeroPicks_AreSavedAndTheLevelDropsThemIn()
    {
        // ZACK at level 4 and the unlocked NOVA give the main row two buttons. Ten ADA cards are
        // enough to unlock ADA in the hero room, and after the room closes the sub row lists three
        // heroes.
        Constant.SetHeroLevel(H.ZACK, 4);
        Constant.UnlockHero(H.NOVA);
        Constant.SetSelectedHero((int)H.NOVA);
        Menus.MapScene map = OpenMap();
        Assert.Equal(2, map.levelInfo.heroRow.GetComponentsInChildren<ButtonHeroSelect>().Length);
        // A hero unlocked with cards in the hero room is offered once the room closes.
        for (int i = 0; i < 10; i++)
            Constant.AddHeroCard(H.ADA);
        map.hero.room.Active();
        Engine.Frame();
        map.hero.buttons[(int)H.ADA].OnClick();
        map.hero.info.OnUnlock();
        map.hero.room.Deactive();
        Engine.Frame();
        Assert.Equal(3, map.levelInfo.subHeroRow.GetComponentsInChildren<ButtonHeroSelect>().Length);
        ButtonHeroSelect main = HeroChoice(map.levelInfo.heroRow, H.ZACK);
        Assert.Equal("4", main.level.text);
        // Selecting ZACK in the main row and ADA in the sub row saves them as the selected hero
        // and the sub hero.
        main.OnSelect();
        HeroChoice(map.levelInfo.subHeroRow, H.ADA).OnSelect();
        Assert.Equal((int)H.ZACK, Constant.GetSelectedHero());
        Assert.Equal((int)H.ADA, Constant.GetSubHero());

        Level.Load(2);
        // Level 2 has no support skill widget here, so one is built with the fields the skill
        // assigns; after 4 seconds the level has spawned ZACK at level 4 and shows ADA's icon.
        GameObject skillGo = new GameObject("SupportSkill");
        skillGo.AddComponent<Image>();
        HeroSupportSkill skill = skillGo.AddComponent<HeroSupportSkill>();
        skill.imageHero = new GameObject("hero").AddComponent<Image>();
        skill.atlasHero = new UnityEngine.U2D.SpriteAtlas();
        skill.lockImg = new GameObject("lock");
        skill.countDownText = Txt("count", skillGo);
        Level.Run(4f);
        Assert.Equal(H.ZACK, GameManager.instance.mainHero.heroType);
        Assert.Equal(4, GameManager.instance.mainHero.Level);
        Assert.Equal("ADA_icon", skill.imageHero.sprite.name);
        NoErrors();
    }

    /// <summary>
    /// Picks the tower level's button and then confirms the upgrade in the info panel, just as the
    /// player does in two taps.
    /// </summary>
    static void Buy(Menus.UpgradeParts up, T type, int level)
    {
        up.Button(type, level).OnClick();
        up.info.OnUpgrade();
    }

    [Fact]
    public void UpgradeRoom_StarsAndMedalsBuyLevelsOnceAndResetRefunds()
    {
        // Points are stars plus medals: 3 + 2 + 1 = 6, shown on the map badge. The room's star
        // text shows the 5 stars from the two levels.
        Constant.SetlevelStars(1, 3);
        Constant.SetlevelStars(2, 2);
        Constant.AddBonusMedal(1);
        Menus.MapScene map = OpenMap();
        Menus.UpgradeParts up = map.upgrade;
        Assert.Equal("6", map.upgradeBadge.text);
        up.room.Active();
        Engine.Frame();
        Assert.Equal("05/90", up.room.starTxt.text);
        // The three ARCHER levels use up all 6 points, so the BARRACK purchase is refused and its
        // level stays 0. With no points left the badge's parent is hidden.
        for (int level = 1; level <= 3; level++)
            Buy(up, T.ARCHER, level);
        Buy(up, T.BARRACK, 1);
        Assert.Equal(0, up.room.Points);
        Assert.False(map.upgradeBadge.transform.parent.gameObject.activeSelf);
        Assert.Equal(3, Constant.GetUpgradeLevel(T.ARCHER));
        Assert.Equal(0, Constant.GetUpgradeLevel(T.BARRACK));

        // Bought levels survive a reload. ARCHER 4 still reports canUpgrade with 0 points, so the
        // flag follows the order of levels, not how many points remain.
        up = Reload().upgrade;
        up.room.Active();
        Engine.Frame();
        Assert.Equal(0, up.room.Points);
        Assert.True(up.Button(T.ARCHER, 4).canUpgrade);
        // Reset refunds all 6 points, puts ARCHER back to level 0, and moves canUpgrade back to
        // ARCHER 1.
        up.room.ResetPoint();
        Assert.Equal(6, up.room.Points);
        Assert.Equal(0, Constant.GetUpgradeLevel(T.ARCHER));
        Assert.True(up.Button(T.ARCHER, 1).canUpgrade);
        Assert.False(up.Button(T.ARCHER, 4).canUpgrade);
        NoErrors();
    }

    /// <summary>
    /// Opens the map fresh each time, so hero room state read after this call comes from the save.
    /// </summary>
    static Menus.HeroParts OpenHeroRoom()
    {
        Menus.HeroParts h = OpenMap().hero;
        h.room.Active();
        Engine.Frame();
        return h;
    }

    [Fact]
    public void HeroRoom_ShowsTheHeroClickedAndSelectsIt()
    {
        // ZACK is selected by default and is shown first. Clicking the unlocked TIN shows it with
        // a select button, and selecting moves the tick and the map's hero icon to TIN.
        Constant.UnlockHero(H.TIN);
        Menus.HeroParts h = OpenHeroRoom();
        Assert.Equal("ZACK", h.info.heroName.text);
        Assert.True(h.buttons[(int)H.ZACK].tick.activeSelf);
        h.buttons[(int)H.TIN].OnClick();
        Assert.Equal("TIN", h.info.heroName.text);
        Assert.True(h.info.select.activeSelf);
        h.info.OnSelect();
        Assert.Equal((int)H.TIN, Constant.GetSelectedHero());
        Assert.True(h.buttons[(int)H.TIN].tick.activeSelf);
        Assert.False(h.buttons[(int)H.ZACK].tick.activeSelf);
        Assert.Equal("TIN_icon", Menus.Map.heroIcon.sprite.name);
        // NOVA is still locked here, so its lock image and the buy group show, and the unlock text
        // names map 6.
        h.buttons[(int)H.NOVA].OnClick();
        Assert.True(h.buttons[(int)H.NOVA].lockImg.activeSelf);
        Assert.True(h.info.buyGroup.activeSelf);
        Assert.Equal("Map 6\nUnlock", h.info.textUnlock.text);
        NoErrors();
    }

    [Fact]
    public void HeroCards_UnlockTheHeroThenUpgradeAtAHigherCount()
    {
        // Card trace: 40 cards; the unlock costs 10 and leaves 30/10; the first upgrade costs 10
        // and leaves 20/15; the next costs 15 and leaves 5/20. The last attempt needs 20, so 5
        // cards remain and two upgrades are saved.
        for (int i = 0; i < 40; i++)
            Constant.AddHeroCard(H.ADA);
        Menus.HeroParts h = OpenHeroRoom();
        h.buttons[(int)H.ADA].OnClick();
        Assert.Equal("40/10", h.info.cardNum.text);
        Assert.Equal("Unlock", h.info.cardStatus.text);
        // Unlocking also selects the hero.
        h.info.OnUnlock();
        Assert.True(Constant.IsUnlockHero(H.ADA));
        Assert.False(h.buttons[(int)H.ADA].lockImg.activeSelf);
        Assert.Equal((int)H.ADA, Constant.GetSelectedHero());
        Assert.Equal("30/10", h.info.cardNum.text);
        Assert.Equal("Upgrade", h.info.cardStatus.text);
        h.info.OnUnlock();
        Assert.Equal("20/15", h.info.cardNum.text);
        Assert.Equal("+1", h.info.textUpgrade.text);
        h.info.OnUnlock();
        Assert.Equal("5/20", h.info.cardNum.text);
        h.info.OnUnlock();
        Assert.Equal(5, Constant.GetHeroCard(H.ADA));
        Assert.Equal(2, PlayerPrefs.GetInt("ADAcardUpgrade", 0));
        NoErrors();
    }

    [Fact]
    public void HeroPurchase_UnlocksTheHeroOnlyWhenPaid()
    {
        // The price shown comes from the purchasing module. OnBuy before the product is marked
        // paid leaves HONNER locked; after MarkPaid the same call unlocks and selects it and hides
        // the buy group.
        Menus.HeroParts h = OpenHeroRoom();
        h.buttons[(int)H.HONNER].OnClick();
        Assert.Equal(StandardPurchasingModule.PriceText, h.info.price.text);
        h.info.OnBuy();
        Assert.False(Constant.IsUnlockHero(H.HONNER));
        Assert.True(h.buttons[(int)H.HONNER].lockImg.activeSelf);
        StandardPurchasingModule.MarkPaid("honner_unlock");
        h.info.OnBuy();
        Assert.True(Constant.IsUnlockHero(H.HONNER));
        Assert.Equal((int)H.HONNER, Constant.GetSelectedHero());
        Assert.False(h.buttons[(int)H.HONNER].lockImg.activeSelf);
        Assert.False(h.info.buyGroup.activeSelf);
        NoErrors();
    }

    [Fact]
    public void HeroSkills_CostPointsFromTheHeroLevelAndResetRefundsThem()
    {
        // Level 4: 12 points; every ZACK and NOVA skill level costs 2, 3, then 4.
        Constant.SetHeroLevel(H.ZACK, 4);
        // Skill trace: skill 0 takes 2 + 3 + 4 = 9 of the 12 points and reaches level 3; the
        // fourth click is refused and its add button hides. Skill 1 takes 2, leaving 1, which is
        // too few for its next cost of 3, so it stays at level 1.
        Constant.SetHeroLevel(H.NOVA, 4);
        Menus.HeroParts h = OpenHeroRoom();
        Assert.Equal(12, h.info.SkillPoint);
        for (int i = 0; i < 4; i++)
            h.skills[0].OnClick();
        h.skills[1].OnClick();
        h.skills[1].OnClick();
        Assert.Equal(1, h.info.SkillPoint);
        Assert.Equal(3, Constant.GetHeroSkillLevel(H.ZACK, 0));
        Assert.Equal(1, Constant.GetHeroSkillLevel(H.ZACK, 1));
        Assert.False(h.skills[0].btAdd.activeSelf);

        // Reopening the room shows the spent points were saved. Reset gives all 12 back and puts
        // both skills back to 0.
        h = OpenHeroRoom();
        Assert.Equal(1, h.info.SkillPoint);
        h.info.ResetPoint();
        Assert.Equal(12, h.info.SkillPoint);
        Assert.Equal(0, Constant.GetHeroSkillLevel(H.ZACK, 0));
        Assert.Equal(0, Constant.GetHeroSkillLevel(H.ZACK, 1));
        // NOVA is not unlocked in this test, and clicking its skill leaves both the points and the
        // skill level unchanged.
        h.buttons[(int)H.NOVA].OnClick();
        h.skills[0].OnClick();
        Assert.Equal(12, h.info.SkillPoint);
        Assert.Equal(0, Constant.GetHeroSkillLevel(H.NOVA, 0));
        NoErrors();
    }

    [Theory]
    [InlineData(ShopItem.ITEM_TYPE.EXP, 600)]
    [InlineData(ShopItem.ITEM_TYPE.HEALTH, 300)]
    [InlineData(ShopItem.ITEM_TYPE.OIL, 800)]
    [InlineData(ShopItem.ITEM_TYPE.TOWER_BOOST, 250)]
    [InlineData(ShopItem.ITEM_TYPE.BOOM, 999)]
    [InlineData(ShopItem.ITEM_TYPE.SHIELD, 100)]
    [InlineData(ShopItem.ITEM_TYPE.RESET, 250)]
    public void ItemShop_SellsAnItemOnlyForItsPriceInGems(ShopItem.ITEM_TYPE type, int price)
    {
        // One gem short of the price, the shop shows the price, greys the buy button, and the
        // purchase takes neither gems nor adds the item.
        Gem = price - 1;
        Menus.ShopParts s = OpenMap().shop;
        s.shop.Active();
        Engine.Frame();
        ButtonShopItem b = s.buttons[(int)type];
        b.OnClick();
        Assert.Equal(price.ToString(), s.shop.price.text);
        Assert.True(s.shop.disable.activeSelf);
        s.shop.OnUpgradeClick();
        Assert.Equal(price - 1, Gem);
        Assert.Equal(0, Constant.GetShopItemCount(type));
        // With the exact price the buy spends every gem and adds one item, shown as "x1".
        Gem = price;
        b.OnClick();
        s.shop.OnUpgradeClick();
        Assert.Equal(0, Gem);
        Assert.Equal(1, Constant.GetShopItemCount(type));
        Assert.Equal("x1", b.txtCount.text);
        NoErrors();
    }

    [Fact]
    public void GemPack_PaysItsGemsAndGoldBoxesOnlyWhenPaid()
    {
        Menus.GemParts g = OpenMap().gem;
        g.room.Active();
        Engine.Frame();
        // An unpaid click grants nothing. After MarkPaid the giant pack adds 60000 gems and 5 gold
        // boxes, and the gem text shows the amount with group separators, as N0 formats it under
        // the current culture.
        BtGemIAP giant = g.packs[(int)BtGemIAP.GEM_PACK.giant_gem];
        giant.OnClick();
        Assert.Equal(0, Gem);
        Assert.Equal(0, Menus.Map.controller.GoldBoxCount);
        StandardPurchasingModule.MarkPaid("giant_gem");
        giant.OnClick();
        Assert.Equal(60000, Gem);
        Assert.Equal(5, Menus.Map.controller.GoldBoxCount);
        Assert.Equal("+" + 60000.ToString("N0"), g.gemText.gemCount.text);
        NoErrors();
    }

    [Fact]
    public void WatchingAnAd_Gives150GemsEachTime()
    {
        Menus.GemParts g = OpenMap().gem;
        g.room.Active();
        Engine.Frame();
        // Each ad adds 150 gems, so two ads bring an empty balance to 300.
        g.ads.OnClickAds();
        Assert.Equal(150, Gem);
        Assert.Equal("+150", g.gemText.gemCount.text);
        g.ads.OnClickAds();
        Assert.Equal(300, Gem);
    }

    static Menus.GachaParts OpenGacha()
    {
        Menus.GachaParts g = OpenMap().gacha;
        g.popup.Active();
        Engine.Frame();
        return g;
    }

    // Taps the machine once it has risen until its back button shows.
    static void TapOutCards(Menus.GachaParts g)
    {
        Engine.Run(1.2f);
        // The loop stops after 30 taps at most, so a machine that never shows its back button
        // cannot hang the test. The last 3.1 seconds let the final cards finish.
        for (int i = 0; i < 30 && !g.view.backBt.activeSelf; i++)
        {
            Click();
            Engine.Run(0.1f);
        }
        Engine.Run(3.1f);
    }

    [Fact]
    public void StandardBox_ChargesOnlyWhenCentredAndDrawsThreeHeroCardsAndFiveItems()
    {
        // The fixed seed makes the draw repeatable. buttons[2] moves the standard box off centre,
        // so the first OnBought only recentres it and keeps the box.
        UnityEngine.Random.InitState(3);
        PlayerPrefs.SetInt("GoldBoxCount", 1);
        Menus.GachaParts g = OpenGacha();
        g.buttons[2].OnClick();
        g.standard.OnBought(); // at the side: only recentred
        Assert.False(g.view.gameObject.activeSelf);
        Assert.Equal(1, Menus.Map.controller.GoldBoxCount);
        // The second OnBought spends the one gold box, opens the draw view and hides the list.
        // Tapping out the cards saves 3 hero cards and 5 items, and Back returns to the list.
        g.standard.OnBought();
        Assert.True(g.view.gameObject.activeSelf);
        Assert.False(g.list.gameObject.activeSelf);
        Assert.Equal(0, Menus.Map.controller.GoldBoxCount);
        TapOutCards(g);
        Assert.True(g.view.backBt.activeSelf);
        Assert.Equal(3, HeroCards());
        Assert.Equal(5, Items());
        g.view.OnBack();
        Assert.True(g.list.gameObject.activeSelf);
        NoErrors();
    }

    [Theory]
    [InlineData(5, false, 1, 5000, true, 0, 5000)]
    [InlineData(5, false, 0, 5000, true, 0, 0)]
    [InlineData(5, false, 0, 4999, false, 0, 4999)]
    [InlineData(3, false, 1, 5000, false, 1, 5000)]
    [InlineData(3, true, 0, 5000, true, 0, 0)]
    public void StandardBox_CostsABoxOrGemsAndWaitsFourHoursUnlessPremium(int hoursAgo, bool premium, int boxes, int gems, bool draws, int boxesAfter, int gemsAfter)
    {
        // Row trace: 5 hours ago, not premium, 1 box, 5000 gems draws and spends the box. With 0
        // boxes it spends the 5000 gems. With 4999 gems it refuses. At 3 hours it waits and keeps
        // the box. Premium draws at 3 hours, paying the 5000 gems.
        string last = Constant.DtToString(DateTime.Now.AddHours(-hoursAgo));
        Constant.SetStringPref("standardTime", last);
        Constant.SetBoolPref("premium", premium);
        PlayerPrefs.SetInt("GoldBoxCount", boxes);
        Gem = gems;
        Menus.GachaParts g = OpenGacha();
        g.standard.OnBought();
        Assert.Equal(draws, g.view.gameObject.activeSelf);
        // A draw saves a new standard time, so the stored string differs from the seeded one only
        // when a box was drawn.
        Assert.Equal(draws, Constant.GetStringPref("standardTime", "") != last);
        Assert.Equal(boxesAfter, Menus.Map.controller.GoldBoxCount);
        Assert.Equal(gemsAfter, Gem);
        if (hoursAgo < 4 && !premium)
            Assert.Contains(g.standard.status.text, new[] { "01:00:00", "00:59:59" });
        NoErrors();
    }

    [Fact]
    public void HeroBox_PaidDrawsTwentyHeroCardsAndGems()
    {
        PlayerPrefs.SetInt("GoldBoxCount", 1);
        Menus.GachaParts g = OpenGacha();
        // The unpaid click draws nothing. After MarkPaid the box draws 20 hero cards and between
        // 1000 and 4999 gems.
        g.heroBox.OnClick();
        Assert.False(g.view.gameObject.activeSelf);
        StandardPurchasingModule.MarkPaid("hero_box");
        g.heroBox.OnClick();
        Assert.True(g.view.gameObject.activeSelf);
        TapOutCards(g);
        Assert.Equal(20, HeroCards());
        Assert.InRange(Gem, 1000, 4999);
        // A box draw (3 heroes, 5 items) whose cards are not yet taken when a second paid box is delivered.
        g.view.OnBack();
        // The standard draw spends the gold box seeded at the start. After the second paid box is
        // delivered, the totals are 40 hero cards and 0 items, so its 20 cards are added and the
        // pending standard draw adds nothing.
        g.standard.OnBought();
        g.heroBox.OnDeploy();
        TapOutCards(g);
        Assert.Equal(40, HeroCards());
        Assert.Equal(0, Items());
        NoErrors();
    }

    [Fact]
    public void Wiki_LocksFollowTheSavedUnlocksAndTheSelectionMoves()
    {
        // Unlocking ARCHER level 1 leaves levels 0 and 1 open and level 2 locked. Only the enemy
        // marked done is unlocked.
        Constant.UnlockTower(T.ARCHER, 1);
        Constant.SetDoneEnemy(EnemyData.ENEMY_TYPE.SAND_FAST);
        Menus.WikiParts w = OpenMap().wiki;
        w.room.Active();
        Engine.Frame();
        ButtonWikiTower[] archer = Enumerable.Range(0, 3).Select(l => w.towers.Find(b => b.type == T.ARCHER && b.towerLevel == l)).ToArray();
        ButtonWikiEnemy fast = w.enemies.Find(b => b.type == EnemyData.ENEMY_TYPE.SAND_FAST);
        ButtonWikiEnemy small = w.enemies.Find(b => b.type == EnemyData.ENEMY_TYPE.SAND_SMALL);
        Assert.Equal(new[] { false, false, true }, archer.Select(b => b.lockImg.activeSelf));
        Assert.False(fast.lockImg.activeSelf);
        Assert.True(small.lockImg.activeSelf);
        // Clicking a locked tower selects nothing. Clicking open levels shows their details and
        // moves the selection mark, with only level 0 marked at the end.
        archer[2].OnClick();
        Assert.Null(w.list.selected);
        archer[1].OnClick();
        Assert.Equal(CustomLocalization.Get("ARCHER1_name"), w.towerDetail.name.text);
        archer[0].OnClick();
        Assert.Equal(new[] { true, false, false }, archer.Select(b => b.selected.activeSelf));
        fast.OnClick();
        // The locked SAND_SMALL click leaves the detail and the selected enemy on SAND_FAST.
        small.OnClick();
        Assert.Equal(CustomLocalization.Get("SAND_FAST_title"), w.enemyDetail.name.text);
        Assert.Same(fast, w.list.selectedEnemy);
        NoErrors();
    }

    [Fact]
    public void Settings_SwitchSoundAndMusicAndListTheLevelsMissions()
    {
        Level.Register();
        Level.Load(2);
        Engine.Frame();
        // The settings panel is built by hand with a mission row prefab; when it is enabled, it
        // fills its grid with one row per mission of level 2, in the controller's order.
        GameObject row = Engine.NewPrefab("MissionRow");
        MissionTag tag = row.AddComponent<MissionTag>();
        tag.title = Txt("title", row);
        tag.des = Txt("des", row);
        tag.reward = Txt("reward", row);
        tag.done = Level.Obj("done", row.transform);
        GameObject go = Menus.Root("Setting");
        SettingController s = go.AddComponent<SettingController>();
        s.soundAnim = Level.Obj("sound", go.transform).AddComponent<Animator>();
        s.musicAnim = Level.Obj("music", go.transform).AddComponent<Animator>();
        s.prefabMission = row;
        s.grid = Level.Obj("grid", go.transform);
        go.SetActive(true);
        Engine.Frame();
        MissionTag[] rows = s.grid.GetComponentsInChildren<MissionTag>();
        Assert.NotEmpty(rows);
        Assert.Equal(MissionController.instance.ListMission.Select(m => m.GetMissionTitle()), rows.Select(r => r.title.text));
        Assert.Equal("TurnOn", Last(s.musicAnim));

        s.SwitchMusic();
        Assert.False(SoundManager.IsMusic);
        Assert.Equal("TurnOff", Last(s.musicAnim));
        // Playing is cleared so that the check proves switching music back on starts "bg" again.
        MasterAudio.Playing.Clear();
        s.SwitchMusic();
        Assert.Contains("bg", MasterAudio.Playing);
        s.SwitchSound();
        Assert.False(SoundManager.IsSound);
        Assert.Equal("TurnOff", Last(s.soundAnim));
        NoErrors();
    }

    // FeedBackView shows its prompt once per app run; each test is a new run.
    static Menus.MapScene NewRunMap(int seed)
    {
        // Resets the private static flag by reflection, because it otherwise keeps the prompt from
        // showing again for the rest of the process.
        typeof(FeedBackView).GetField("isShow", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        return SeededMap(seed);
    }

    /// <summary>
    /// Reloads the map without touching the flag, so a prompt already shown stays hidden. The seed
    /// is set after the load is queued and before the scene runs, so any random roll during startup
    /// repeats.
    /// </summary>
    static Menus.MapScene SeededMap(int seed)
    {
        Menus.Register();
        SceneManager.LoadScene(Menus.MapName);
        UnityEngine.Random.InitState(seed);
        Engine.Run(0.5f);
        return Menus.Map;
    }

    [Fact]
    public void FeedbackPrompt_ShowsPastMapFourOncePerRunUntilAnswered()
    {
        // At current level 4 no prompt shows; at 5 it shows once per run; after FeedBack saves the
        // answer and opens a web view, it stays hidden even in a new run.
        const int shows = 1;
        Constant.SetCurrentLevel(4);
        Assert.False(NewRunMap(shows).feedback.gameObject.activeSelf);
        Constant.SetCurrentLevel(5);
        Assert.True(NewRunMap(shows).feedback.gameObject.activeSelf);
        Assert.False(SeededMap(shows).feedback.gameObject.activeSelf);
        NewRunMap(shows).feedback.FeedBack();
        Assert.True(Constant.GetBoolPref("feedback", false));
        Assert.NotNull(GameObject.Find("WebView(Clone)"));
        Assert.False(Menus.Map.feedback.gameObject.activeSelf);
        Assert.False(NewRunMap(shows).feedback.gameObject.activeSelf);
        NoErrors();
    }

    [Theory]
    [InlineData(Guiderlevel4.ADS_TYPE.OIL)]
    [InlineData(Guiderlevel4.ADS_TYPE.GEM)]
    [InlineData(Guiderlevel4.ADS_TYPE.HEART)]
    public void AdMascot_TappedOffersAVideoThatGrantsItsReward(Guiderlevel4.ADS_TYPE type)
    {
        UnityEngine.Random.InitState(1);
        Level.Register();
        Level.Load(2);
        // Gives the mascot's FollowingPath a route starting at (0, 3, 0), the point tapped later.
        // The large startTime keeps the path from starting on its own during the test.
        Mr1.WaypointManager.instance.pathList.Add(new Mr1.PathData { pathName = "linhvat0", linePoints = { new Vector3(0, 3, 0), new Vector3(5, 3, 0) } });
        GameObject popup = new GameObject("PopupAds");
        PopupAds ads = popup.AddComponent<PopupAds>();
        ads.textAds = Txt("text", popup);
        ads.iconAds = Level.Obj("icon", popup.transform).AddComponent<Image>();
        popup.SetActive(false);
        GameObject go = new GameObject("linhvat");
        go.AddComponent<FollowingPath>();
        go.AddComponent<BoxCollider2D>();
        Guiderlevel4 mascot = go.AddComponent<Guiderlevel4>();
        mascot.startTime = 1000;
        mascot.popupAds = popup;
        mascot.dialog = Level.Obj("dialog", go.transform);
        mascot.dialog.SetActive(false);
        mascot.icon = go.AddComponent<SpriteRenderer>();
        // Four sprites are supplied for the mascot's ad icon.
        mascot.adsSpr = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        Level.Run(0.5f);
        Assert.True(mascot.dialog.activeSelf);
        Level.Tap(new Vector3(0, 3, 0));
        Assert.True(popup.activeSelf);
        Assert.False(mascot.dialog.activeSelf);
        Assert.StartsWith("Watch a short video", ads.textAds.text);

        // Init swaps in the tested reward. Watching closes the popup and grants 150 oil for OIL,
        // 500 gems for GEM, or 3 extra hearts for HEART, and leaves the other two unchanged.
        ads.Init(type, null);
        int oil = CoinManager.instance.Coin;
        ads.OnClickAds();
        Assert.False(popup.activeSelf);
        Assert.Equal(type == Guiderlevel4.ADS_TYPE.OIL ? oil + 150 : oil, CoinManager.instance.Coin);
        Assert.Equal(type == Guiderlevel4.ADS_TYPE.GEM ? 500 : 0, Gem);
        Assert.Equal(type == Guiderlevel4.ADS_TYPE.HEART ? Level.Hearts + 3 : Level.Hearts, GameManager.instance.heart);
        NoErrors();
    }

    // room: 1 hero room, 2 upgrade room, 3 item shop.
    [Theory]
    [InlineData(1, 0, "Use items", 3)]
    [InlineData(2, 2, "current points: 2", 2)]
    [InlineData(5, 0, "achieve 3 stars", 1)]
    public void GameOver_HintButtonReturnsToTheMapInTheRoomItNames(int map, int medals, string hint, int room)
    {
        // Row trace: map 1 with no medals hints at items and opens the item shop; map 2 with 2
        // medals hints at 2 points and opens the upgrade room; map 5 hints at 3 stars and opens
        // the hero room.
        Constant.AddBonusMedal(medals);
        OpenMap();
        Level.Load(map);
        Level.Run(0.5f);
        // Taking every heart ends the level. The game over panel pauses time at timeScale 0 before
        // its hint button returns to the map.
        GameManager.instance.DecreaseHeart(Level.Hearts);
        Engine.Frame();
        GameOver over = GameManager.instance.gameOver.GetComponent<GameOver>();
        Assert.True(over.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains(hint, over.guide.text);
        over.OnMoreHeroes();
        Engine.Run(1f);
        Assert.Equal(Menus.MapName, Application.loadedLevelName);
        Menus.MapScene m = Menus.Map;
        Assert.Equal(room == 1, m.hero.room.gameObject.activeSelf);
        Assert.Equal(room == 2, m.upgrade.room.gameObject.activeSelf);
        Assert.Equal(room == 3, m.shop.shop.gameObject.activeSelf);
        Assert.Equal(0, MapController.firstIndex);
        NoErrors();
    }

    [Fact]
    public void WebViewMessage_SplitsSchemePathAndUnescapedArguments()
    {
        // The repeated rate argument keeps its last value, 4. The valueless flag is dropped and
        // %20 unescapes to a space. A string with no scheme leaves args null and logs one error.
        UniWebViewMessage m = new UniWebViewMessage("uniwebview://feedback/?name=John%20Doe&flag&rate=5&rate=4");
        Assert.Equal("uniwebview", m.scheme);
        Assert.Equal("feedback", m.path);
        Assert.Equal("John Doe", m.args["name"]);
        Assert.Equal("4", m.args["rate"]);
        Assert.False(m.args.ContainsKey("flag"));
        UniWebViewMessage bad = new UniWebViewMessage("no scheme");
        Assert.Null(bad.args);
        Assert.Single(Engine.errors);
        // Comparing a null inset to null with == gives true, and with != against a real inset
        // gives true.
        UniWebViewEdgeInsets none = null;
        Assert.True(none == null);
        Assert.True(none != new UniWebViewEdgeInsets(5, 0, 0, 0));
    }

    [Fact]
    public void StartWalk_PlaysLevelOneAndComesBackToTheMapShowingItsStars()
    {
        Menus.Register();
        Level.Register();
        Level.Result result = null;
        // Walk plays from the menu, and the callback plays level 1 to its end within 300 seconds.
        // The test then checks that the map shows the saved stars and opens node 2.
        Menus.Walk(n => result = Level.PlayToEnd(300f));
        Assert.True(result.victory);
        Assert.Equal(Menus.MapName, Application.loadedLevelName);
        Assert.Equal(result.stars, Constant.GetLevelStars(1));
        Assert.Equal(result.stars, Menus.Map.Level(1).stars.Count(s => s.activeSelf));
        Assert.True(Menus.Map.Level(2).gameObject.activeSelf);
        NoErrors();
    }
}
