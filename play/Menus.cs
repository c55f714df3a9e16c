// The host's menu and map scenes: builders for "Menu" and "MapSelect" holding the objects those
// scenes' code reads (blank art, placeholder Inspector values), and a walk from the menu to level 1
// and back to the map.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// Builds the menu and map-select scenes out of new GameObjects, fills the component fields those
/// scenes' scripts read, and drives a scripted run from the menu into level 1 and back to the map.
/// Register hands the two builders to Engine under the scene names. Each builder creates its roots
/// inactive, wires every reference between the pieces, wakes all roots together, and then stores
/// its handles in the static Menu or Map property. Walk loads the menu by name and advances frames
/// with Engine.Frame, Engine.Run and simulated taps. It then reads what the game's scripts did
/// through those properties, and through PlayerPrefs and Constant, printing each step to the
/// console.
/// </summary>
public static class Menus
{
    /// <summary>
    /// Walk compares Application.loadedLevelName against these names to tell when a scene change
    /// has happened.
    /// </summary>
    public const string MenuName = "Menu";
    public const string MapName = "MapSelect";

    /// <summary>The objects of the last built "Menu" scene.</summary>
    public static MenuScene Menu { get; private set; }
    /// <summary>The objects of the last built "MapSelect" scene.</summary>
    public static MapScene Map { get; private set; }

    /// <summary>
    /// The same GameObjects are assigned into the controllers' fields, so reading their activeSelf
    /// shows what the controllers have switched on or off.
    /// </summary>
    public class MenuScene
    {
        public MenuController controller;
        public StoryController story;
        public LoadingController loading;
        public GameObject ready, gameMode, exitPopup, storyBoard, loadingScreen;
        public ExitGame exit;
    }

    /// <summary>
    /// Each field refers to an object BuildMap created and wired, so Walk can inspect the map's
    /// state after the game's scripts have run.
    /// </summary>
    public class MapScene
    {
        public MapController controller;
        public LevelInfo levelInfo;
        /// <summary>levels[i] is the node of map i + 1.</summary>
        public ButtonLevel[] levels;
        /// <summary>Map badges: upgrade points, hero skill points, selected hero icon.</summary>
        public Text upgradeBadge, skillBadge;
        public Image heroIcon;
        public UpgradeParts upgrade;
        public HeroParts hero;
        public ShopParts shop;
        public GemParts gem;
        public GachaParts gacha;
        public WikiParts wiki;
        public SettingMenu setting;
        public FeedBackView feedback;
        public IAPManager iap;
        /// <summary>
        /// Takes a 1-based map number: Level(1) is levels[0] and Level(19) is levels[18]. Since
        /// BuildMap makes 19 nodes, 0 or 20 throws IndexOutOfRangeException.
        /// </summary>
        public ButtonLevel Level(int index) { return levels[index - 1]; }
    }

    public class UpgradeParts
    {
        public UpgradeRoom room;
        public InfoUpgrade info;
        public List<ButtonUpgrade> buttons = new List<ButtonUpgrade>();
        /// <summary>
        /// List.Find returns the first match, or null when none matches. BuildUpgradeRoom adds one
        /// button per type and level 1 to 5, so Button(ARCHER, 3) gives the third archer button and
        /// level 6 gives null.
        /// </summary>
        public ButtonUpgrade Button(Constant.TOWER_TYPE type, int level) { return buttons.Find(b => b.type == type && b.level == level); }
    }

    public class HeroParts
    {
        public HeroRoom room;
        public HeroRoomInfo info;
        /// <summary>Indexed by HERO_TYPE.</summary>
        public ButtonHero[] buttons;
        /// <summary>
        /// Five entries from BuildHeroRoom, where skills[i] has skillIndex i; the same array is
        /// handed to HeroRoomInfo.listSkills.
        /// </summary>
        public SkillInfo[] skills;
    }

    public class ShopParts
    {
        public ShopItem shop;
        /// <summary>Indexed by ITEM_TYPE, EXP to RESET (the priced ones).</summary>
        public ButtonShopItem[] buttons;
    }

    public class GemParts
    {
        public GemRoom room;
        /// <summary>Indexed by GEM_PACK.</summary>
        public BtGemIAP[] packs;
        public BtGemAds ads;
        public GemIapText gemText;
    }

    public class GachaParts
    {
        public GachaPopup popup;
        public GachaList list;
        /// <summary>The carousel, as GachaList.listButton: daily, standard box (centred), hero box.</summary>
        public BtGacha[] buttons;
        public ButtonStandard standard;
        public ButtonHeroBox heroBox;
        public GachaView view;
        public GameObject cardPrefab;
    }

    public class WikiParts
    {
        public WikiRoom room;
        public ListWiki list;
        public List<ButtonWikiTower> towers = new List<ButtonWikiTower>();
        public List<ButtonWikiEnemy> enemies = new List<ButtonWikiEnemy>();
        public WikiTowerDetail towerDetail;
        public WikiEnemyDetail enemyDetail;
    }

    /// <summary>
    /// The builders run inside lambdas and their return values are dropped; callers reach the built
    /// objects through Menu and Map, which each builder sets as its last step.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(MenuName, () => BuildMenu());
        Engine.RegisterScene(MapName, () => BuildMap());
    }

    #region Building helpers
    // A scene's root objects are built inactive and woken together at the end, so every Awake and
    // OnEnable sees its Inspector fields filled, as after Unity loads a scene. The room builders
    // below take such an inactive root; SetActive(true) wakes it once built.
    public static GameObject Root(string name, List<GameObject> wake = null)
    {
        var go = new GameObject(name);
        // Deactivated before any component is added, so added components do not get Awake or
        // OnEnable yet. A root created without a wake list stays inactive until some other code
        // activates it.
        go.SetActive(false);
        if (wake != null) wake.Add(go);
        return go;
    }

    static void Wake(List<GameObject> roots)
    {
        // Roots wake in list order, which is the order they were created in. In BuildMenu that is
        // Loading, then Story, then MenuController, so each one's Awake and OnEnable run in that
        // sequence.
        foreach (GameObject go in roots) go.SetActive(true);
    }

    static GameObject Node(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        // With worldPositionStays false the child keeps a default local transform and sits at its
        // parent's origin. Nodes created active under an inactive root stay inactive in the
        // hierarchy until the root wakes.
        go.transform.SetParent(parent.transform, false);
        // Marks the node itself inactive, so waking the root does not show it; only the game's
        // scripts turning it on will.
        if (!active) go.SetActive(false);
        return go;
    }

    static Text Label(string name, GameObject parent, bool active = true) { return Node(name, parent, active).AddComponent<Text>(); }
    static Image Picture(string name, GameObject parent) { return Node(name, parent).AddComponent<Image>(); }
    /// <summary>
    /// A sprite carrying only a name and no texture; it gives the scripts a non-null, identifiable
    /// reference to assign.
    /// </summary>
    static Sprite Art(string name) { return new Sprite { name = name }; }

    static Sprite[] Arts(string prefix, int count)
    {
        var list = new Sprite[count];
        // Names run from prefix plus 0 to prefix plus count - 1; for example,
        // Arts("item_tutorial", 7) gives item_tutorial0 to item_tutorial6.
        for (int i = 0; i < count; i++) list[i] = Art(prefix + i);
        return list;
    }

    static GameObject[] Nodes(string prefix, GameObject parent, int count, bool active)
    {
        var list = new GameObject[count];
        // Same numbering as Arts, with every node taking the same active flag; for example,
        // Nodes("Card", infoGo, 8, false) gives hidden Card0 to Card7.
        for (int i = 0; i < count; i++) list[i] = Node(prefix + i, parent, active);
        return list;
    }
    #endregion

    #region Menu
    public static MenuScene BuildMenu()
    {
        var s = new MenuScene();
        var wake = new List<GameObject>();

        // The loading and story pieces are made before the menu root so that their components
        // exist when MenuController's fields are filled. They also wake before it.
        GameObject loadingRoot = Root("Loading", wake);
        s.loadingScreen = Node("LoadingScreen", loadingRoot);
        s.loading = loadingRoot.AddComponent<LoadingController>();
        s.loading.loadingScreen = s.loadingScreen;

        GameObject storyRoot = Root("Story", wake);
        // Starts hidden; after OnStart, Walk reports whether the story board became visible.
        s.storyBoard = Node("StoryBoard", storyRoot, false);
        s.story = storyRoot.AddComponent<StoryController>();
        s.story.story = s.storyBoard;

        GameObject menuRoot = Root("MenuController", wake);
        // The start prompt starts hidden, and Walk waits up to 5 seconds for the menu's scripts to
        // show it.
        s.ready = Node("TapToStart", menuRoot, false);
        s.gameMode = Node("GameMode", menuRoot, false);
        s.exitPopup = Node("ExitPopup", menuRoot, false);
        // ExitGame sits on the popup node itself, so it stays asleep until the popup is first
        // shown.
        s.exit = s.exitPopup.AddComponent<ExitGame>();
        s.controller = menuRoot.AddComponent<MenuController>();
        s.controller.ready = s.ready;
        s.controller.gameMode = s.gameMode;
        s.controller.loading = s.loading;
        s.controller.storyControl = s.story;
        s.controller.exitPopup = s.exitPopup;

        // Menu is assigned only after Wake, so during these Awake and OnEnable calls Menu still
        // holds the previous build, or null on the first build.
        Wake(wake);
        Menu = s;
        return s;
    }
    #endregion

    #region Map
    public static MapScene BuildMap()
    {
        var s = new MapScene();
        var wake = new List<GameObject>();

        GameObject mapRoot = Root("MapController", wake);
        s.controller = mapRoot.AddComponent<MapController>();
        GameObject infoRoot = Root("LevelInfo", wake);
        s.levelInfo = infoRoot.AddComponent<LevelInfo>();
        // The controller gets its LevelInfo reference while both roots are still inactive, so it
        // is in place before either one's Awake.
        s.controller.levelInfo = s.levelInfo;
        s.levelInfo.heroRow = Node("HeroRow", infoRoot).transform;
        s.levelInfo.subHeroRow = Node("SubHeroRow", infoRoot).transform;
        // The main hero row and the sub-hero row each get their own HeroSelect prefab.
        s.levelInfo.heroButton = BuildHeroSelect();
        s.levelInfo.subHeroButton = BuildHeroSelect();
        s.levelInfo.heroAtlas = new SpriteAtlas { name = "HeroAtlas" };

        GameObject hud = Root("MapHud", wake);
        // Both badges are created before the rooms so that BuildUpgradeRoom and BuildHeroRoom can
        // store them as their mapPoints targets.
        s.upgradeBadge = Label("Points", Node("UpgradeBadge", hud));
        s.skillBadge = Label("Points", Node("SkillBadge", hud));
        s.heroIcon = Picture("HeroIcon", hud);

        // The billing manager is kept across scenes: the game's own accessor finds or makes it.
        s.iap = IAPManager.Instance;

        GameObject levelsRoot = Root("Levels", wake);
        // Node i goes to slot i - 1, which is the layout Level(i) expects; the nodes are named
        // Level1 to Level19.
        s.levels = new ButtonLevel[19];
        for (int i = 1; i <= 19; i++) s.levels[i - 1] = BuildLevelNode(levelsRoot, i);

        s.upgrade = BuildUpgradeRoom(Root("UpgradeRoom", wake), s.upgradeBadge);
        s.hero = BuildHeroRoom(Root("HeroRoom", wake), s.skillBadge, s.heroIcon);
        // The hero room is the only room whose reference is given to MapController here.
        s.controller.heroRoom = s.hero.room;
        s.shop = BuildShop(Root("ShopItem", wake));
        s.gem = BuildGemRoom(Root("GemRoom", wake));
        s.gacha = BuildGacha(Root("GachaPopup", wake));
        s.wiki = BuildWiki(Root("WikiRoom", wake));

        // Closed until its Active is called.
        GameObject settingRoot = Root("SettingMenu", null);
        // Components are added while the root is inactive and it is left out of the wake list, so
        // SettingMenu's Awake and OnEnable wait until something activates the root.
        s.setting = settingRoot.AddComponent<SettingMenu>();
        s.setting.gameModeAnim = Node("GameModeToggle", settingRoot).AddComponent<Animator>();

        GameObject feedbackRoot = Root("FeedBack", wake);
        s.feedback = feedbackRoot.AddComponent<FeedBackView>();
        s.feedback.webView = Engine.NewPrefab("WebView");

        Wake(wake);
        // As in BuildMenu, Map is published only after every root has woken.
        Map = s;
        return s;
    }

    /// <summary>A map node; its stars are hidden and their animators off until ShowStars.</summary>
    public static ButtonLevel BuildLevelNode(GameObject parent, int index)
    {
        // The node itself is active; its challenge and mission icons and all three stars start
        // hidden.
        GameObject go = Node("Level" + index, parent);
        // The Animator on the node's own object is the one Walk reads through Played, including
        // the "mission_done" check after returning from the level.
        go.AddComponent<Animator>();
        ButtonLevel b = go.AddComponent<ButtonLevel>();
        b.index = index;
        b.flag = Node("Flag", go);
        b.doneFlag = Picture("DoneFlag", go).gameObject;
        b.iconChallenge = Node("IconChallenge", go, false);
        b.iconMission = Node("IconMission", go, false);
        b.bgStars = Node("BgStars", go);
        b.stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            b.stars[i] = Node("Star" + i, b.bgStars, false);
            // Each star is both hidden and has its animator disabled, so nothing on it plays until
            // the stars are shown.
            b.stars[i].AddComponent<Animator>().enabled = false;
        }
        b.normalImg = Art("flag");
        b.imgFullStar = Art("flag_full_star");
        return b;
    }

    /// <summary>The hero pick button LevelInfo copies into its rows: an icon and a level label.</summary>
    static ButtonHeroSelect BuildHeroSelect()
    {
        // Made with Engine.NewPrefab rather than under a scene root; the summary above says
        // LevelInfo copies it into its rows.
        GameObject go = Engine.NewPrefab("HeroSelect");
        ButtonHeroSelect b = go.AddComponent<ButtonHeroSelect>();
        b.icon = go.AddComponent<Image>();
        b.level = Label("Level", go);
        return b;
    }

    /// <summary>
    /// Seven tower tracks of five levels; level n costs n points (placeholder Inspector values).
    /// </summary>
    public static UpgradeParts BuildUpgradeRoom(GameObject root, Text mapPoints)
    {
        var p = new UpgradeParts();
        p.room = root.AddComponent<UpgradeRoom>();
        p.room.anim = root.AddComponent<Animator>();
        p.room.starTxt = Label("Stars", root);
        p.room.txtPoint = Label("Points", root);
        p.room.select = Node("Select", root).transform;
        // The map's upgrade badge is shared with the room, so the room can write the map's point
        // count.
        p.room.mapPoints = mapPoints;

        GameObject infoGo = Node("InfoUpgrade", root);
        p.info = infoGo.AddComponent<InfoUpgrade>();
        p.info.icon = Picture("Icon", infoGo);
        p.info.title = Label("Title", infoGo);
        p.info.des = Label("Description", infoGo);
        p.info.txtValue = Label("Value", infoGo);
        p.info.upgradeButton = Node("BtUpgrade", infoGo);
        // The disabled variant of the upgrade button starts hidden and the enabled one starts
        // shown.
        p.info.upgradeButtonDis = Node("BtUpgradeDisabled", infoGo, false);
        p.room.infoUpgrade = p.info;

        Constant.TOWER_TYPE[] types = {
            Constant.TOWER_TYPE.ARCHER, Constant.TOWER_TYPE.BARRACK, Constant.TOWER_TYPE.LASER, Constant.TOWER_TYPE.CANON,
            Constant.TOWER_TYPE.REFORCEMENT, Constant.TOWER_TYPE.ROCKET, Constant.TOWER_TYPE.SUPPORT };
        // Seven types times five levels gives 35 buttons, added to p.buttons type by type in the
        // order of the types array.
        for (int t = 0; t < types.Length; t++)
        {
            for (int level = 1; level <= 5; level++)
            {
                // The enum's name joins the level directly; for example, ARCHER at level 1 is
                // named "Upgrade_ARCHER1".
                GameObject go = Node("Upgrade_" + types[t] + level, root);
                // Levels run along x and types run down y; for example, CANON (t = 3) at level 2
                // sits at (200, -300).
                go.transform.localPosition = new Vector3(100 * level, -100 * t, 0);
                go.AddComponent<Image>().sprite = Art(types[t] + "_upgrade" + level);
                ButtonUpgrade b = go.AddComponent<ButtonUpgrade>();
                b.type = types[t];
                b.level = level;
                // The value equals the level, so a level 4 button carries 4.
                b.value = level;
                b.disable = Node("Disable", go);
                b.bgPoint = Node("BgPoint", go);
                b.txtPoint = Label("Point", go);
                p.buttons.Add(b);
            }
        }
        return p;
    }

    /// <summary>A button and a card for each of the eight HERO_TYPE values, five skills.</summary>
    public static HeroParts BuildHeroRoom(GameObject root, Text mapPoints, Image mapIcon)
    {
        var p = new HeroParts();
        p.room = root.AddComponent<HeroRoom>();
        p.room.anim = root.AddComponent<Animator>();

        GameObject infoGo = Node("HeroRoomInfo", root);
        HeroRoomInfo info = p.info = infoGo.AddComponent<HeroRoomInfo>();
        info.heroName = Label("Name", infoGo);
        info.icon = Picture("Icon", infoGo);
        info.cardBack = Picture("CardBack", infoGo);
        // Eight cards are created hidden, one for each hero button below.
        info.listCard = Nodes("Card", infoGo, 8, false);
        info.white = Picture("White", infoGo);
        info.white.gameObject.AddComponent<Animator>();
        info.txtHeroLevel = Label("Level", infoGo);
        info.txtDamage = Label("Damage", infoGo);
        info.txtHealth = Label("Health", infoGo);
        info.txtArmor = Label("Armor", infoGo);
        info.txtSpeed = Label("Speed", infoGo);
        info.buyGroup = Node("BuyGroup", infoGo);
        info.btBuy = Node("BtBuy", info.buyGroup);
        info.price = Label("Price", info.btBuy);
        info.textUnlock = Label("TextUnlock", info.buyGroup);
        info.unSelect = Node("Selected", infoGo);
        info.select = Node("BtSelect", infoGo);
        info.cardNum = Label("CardNum", infoGo);
        info.cardStatus = Label("CardStatus", infoGo);
        info.cardImg = Picture("CardImg", infoGo);
        info.textUpgrade = Label("CardUpgrade", infoGo);
        info.skillIcon = Picture("SkillIcon", infoGo);
        info.skillPointTxt = Label("SkillPoints", infoGo);
        info.skilltitle = Label("SkillTitle", infoGo);
        info.skillDes = Label("SkillDes", infoGo);
        info.expBar = Picture("ExpBar", infoGo);
        info.infoTitle = Label("InfoTitle", infoGo);
        info.infoDes = Label("InfoDes", infoGo);
        info.heroAtlas = new SpriteAtlas { name = "HeroAtlas" };
        info.mapPoints = mapPoints;
        info.mapIcons = mapIcon;

        p.skills = new SkillInfo[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject go = Node("Skill" + i, infoGo);
            SkillInfo sk = p.skills[i] = go.AddComponent<SkillInfo>();
            sk.skillIndex = i;
            // Each skill gets three hidden point markers, Point0 to Point2.
            sk.skillPoints = Nodes("Point", go, 3, false);
            sk.icon = Picture("Icon", go);
            sk.skillValue = Label("Value", go);
            sk.btAdd = Node("BtAdd", go);
        }
        info.listSkills = p.skills;

        p.buttons = new ButtonHero[8];
        for (int i = 0; i < 8; i++)
        {
            // Casting 0 to 7 makes buttons[i] hold HERO_TYPE value i, which matches how
            // HeroParts.buttons is indexed.
            var type = (HeroData.HERO_TYPE)i;
            GameObject go = Node("Hero_" + type, root);
            go.AddComponent<Image>().sprite = Art(type + "_icon");
            ButtonHero b = p.buttons[i] = go.AddComponent<ButtonHero>();
            b.heroType = type;
            b.selected = Node("Selected", go, false);
            b.tick = Node("Tick", go, false);
            b.lockImg = Node("Lock", go);
        }
        return p;
    }

    public static ShopParts BuildShop(GameObject root)
    {
        var p = new ShopParts();
        p.shop = root.AddComponent<ShopItem>();
        p.shop.anim = root.AddComponent<Animator>();
        p.shop.white = Node("White", root).AddComponent<Animator>();
        p.shop.tutorialImg = Picture("Tutorial", root);
        // Seven tutorial sprites, item_tutorial0 to item_tutorial6.
        p.shop.tutorialSprs = Arts("item_tutorial", 7);
        p.shop.name = Label("Name", root);
        p.shop.des = Label("Description", root);
        p.shop.price = Label("Price", root);
        p.shop.disable = Node("Disable", root, false);

        // The button count follows the length of ShopItem.ITEM_PRICE, and button i gets ITEM_TYPE
        // value i. With a price table of n entries, types 0 to n - 1 get buttons and any later
        // enum values get none.
        p.buttons = new ButtonShopItem[ShopItem.ITEM_PRICE.Length];
        for (int i = 0; i < p.buttons.Length; i++)
        {
            var type = (ShopItem.ITEM_TYPE)i;
            GameObject go = Node("Item_" + type, root);
            ButtonShopItem b = p.buttons[i] = go.AddComponent<ButtonShopItem>();
            b.itemType = type;
            b.txtPrice = Label("Price", go);
            b.txtCount = Label("Count", go);
            b.icon = Picture("Icon", go);
            b.selectedImg = Node("Selected", go, false);
        }
        return p;
    }

    public static GemParts BuildGemRoom(GameObject root)
    {
        var p = new GemParts();
        p.room = root.AddComponent<GemRoom>();
        p.room.anim = root.AddComponent<Animator>();

        // The gem count text starts hidden, with its own Animator.
        GameObject textGo = Node("GemIapText", root, false);
        textGo.AddComponent<Animator>();
        p.gemText = textGo.AddComponent<GemIapText>();
        p.gemText.gemCount = Label("Count", textGo);
        p.room.gemText = p.gemText;

        // Enum.GetValues lists the values sorted by their underlying numbers, so packs[i] is the
        // i-th GEM_PACK in that order, and gemIndex records it.
        var packs = (BtGemIAP.GEM_PACK[])Enum.GetValues(typeof(BtGemIAP.GEM_PACK));
        p.packs = new BtGemIAP[packs.Length];
        for (int i = 0; i < packs.Length; i++)
        {
            GameObject go = Node("Pack_" + packs[i], root);
            BtGemIAP b = p.packs[i] = go.AddComponent<BtGemIAP>();
            b.gemIndex = packs[i];
            b.price = Label("Price", go);
        }
        p.ads = Node("Ads", root).AddComponent<BtGemAds>();
        return p;
    }

    public static GachaParts BuildGacha(GameObject root)
    {
        var p = new GachaParts();
        // The root's Animator sits alongside GachaPopup on the same object.
        root.AddComponent<Animator>();
        p.popup = root.AddComponent<GachaPopup>();

        // The carousel is the popup's "in game" part, hidden while the machine draws. GachaList
        // starts centred on index 1, here the standard box, with the hero box right of it.
        GameObject listGo = Node("GachaList", root);
        p.list = listGo.AddComponent<GachaList>();
        string[] names = { "Daily", "Standard", "HeroBox" };
        p.buttons = new BtGacha[3];
        p.list.listButton = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject go = Node(names[i], listGo);
            // Positions the buttons at x = -450, 0 and 450 for i = 0, 1 and 2, which puts index 1
            // in the centre.
            go.transform.localPosition = Vector3.right * 450 * (i - 1);
            p.buttons[i] = go.AddComponent<BtGacha>();
            p.buttons[i].controller = p.list;
            p.list.listButton[i] = go;
        }
        // The centred standard box at index 1 gets the extra ButtonStandard parts: a status label,
        // a count label, an image and two state sprites.
        GameObject std = p.list.listButton[1];
        p.standard = std.AddComponent<ButtonStandard>();
        p.standard.status = Label("Status", std);
        p.standard.goldBoxCount = Label("GoldBoxCount", std);
        p.standard.buttonImg = std.AddComponent<Image>();
        p.standard.btStatus = new Sprite[] { Art("box_on"), Art("box_off") };
        GameObject box = p.list.listButton[2];
        p.heroBox = box.AddComponent<ButtonHeroBox>();
        p.heroBox.price = Label("Price", box);
        // The hero box's gacha reference is the BtGacha on the same object, since buttons[2] and
        // listButton[2] were created together.
        p.heroBox.gacha = p.buttons[2];

        // The machine view starts hidden; inGame points at the carousel so the two can be swapped.
        GameObject viewGo = Node("GachaView", root, false);
        GachaView v = p.view = viewGo.AddComponent<GachaView>();
        p.list.view = v;
        v.gachaMachine = Picture("Machine", viewGo).gameObject;
        v.screenImg = Picture("Screen", v.gachaMachine);
        // Eight screen sprites and three machine sprites, numbered from 0.
        v.listImg = Arts("gacha_screen", 8);
        v.listGacha = Arts("gacha_machine", 3);
        v.loadingEff = Node("LoadingEffect", viewGo).AddComponent<ParticleSystem>();
        v.spawnEff = Node("SpawnEffect", viewGo).AddComponent<ParticleSystem>();
        v.spawnPoint = Node("SpawnPoint", viewGo).transform;
        v.inGame = listGo;
        v.listCard = Node("Cards", viewGo);
        v.backBt = Node("BtBack", viewGo, false);
        // The card prefab is told to place kept cards under the view's Cards node, and both the
        // view and GachaParts keep a reference to it.
        v.cardPrefab = p.cardPrefab = BuildCardPrefab(v.listCard);
        return p;
    }

    /// <summary>The gacha card: two faces, a count label and an effect; kept cards go to listCard.</summary>
    public static GameObject BuildCardPrefab(GameObject listCard)
    {
        GameObject prefab = Engine.NewPrefab("CardItem");
        GameObject face0 = new GameObject("Face0");
        face0.transform.SetParent(prefab.transform, false);
        GameObject face1 = new GameObject("Face1");
        face1.transform.SetParent(prefab.transform, false);
        GameObject count = new GameObject("Count");
        count.transform.SetParent(prefab.transform, false);
        // The count label starts hidden.
        count.SetActive(false);
        GameObject effect = new GameObject("DoneEffect");
        effect.transform.SetParent(prefab.transform, false);

        CardItem c = prefab.AddComponent<CardItem>();
        // Face0 is spr[0] and Face1 is spr[1], one renderer for each side of the card.
        c.spr = new SpriteRenderer[] { face0.AddComponent<SpriteRenderer>(), face1.AddComponent<SpriteRenderer>() };
        // Unlike the shop buttons, which stop at the length of ITEM_PRICE, this gives one image
        // for every ITEM_TYPE value.
        c.listItemImg = Arts("item", Enum.GetValues(typeof(ShopItem.ITEM_TYPE)).Length);
        c.listHeroImg = Arts("hero_card", 8);
        c.defaultImg = Art("card_back");
        c.gemImg = Art("card_gem");
        c.textMesh = count.AddComponent<TextMesh>();
        c.doneEff = effect.AddComponent<ParticleSystem>();
        c.listCard = listCard;
        return prefab;
    }

    /// <summary>A button for every tower level in Datas/towerdata and every ENEMY_TYPE.</summary>
    public static WikiParts BuildWiki(GameObject root)
    {
        var p = new WikiParts();
        p.room = root.AddComponent<WikiRoom>();
        p.room.anim = root.AddComponent<Animator>();

        GameObject towerGo = Node("TowerDetail", root);
        WikiTowerDetail td = p.towerDetail = towerGo.AddComponent<WikiTowerDetail>();
        td.icon = Picture("Icon", towerGo);
        td.name = Label("Name", towerGo);
        td.des = Label("Description", towerGo);
        td.attack = Label("Attack", towerGo);
        td.range = Label("Range", towerGo);
        td.speed = Label("Speed", towerGo);
        td.price = Label("Price", towerGo);
        td.special = Label("Special", towerGo);

        GameObject enemyGo = Node("EnemyDetail", root);
        WikiEnemyDetail ed = p.enemyDetail = enemyGo.AddComponent<WikiEnemyDetail>();
        ed.icon = Picture("Icon", enemyGo);
        ed.name = Label("Name", enemyGo);
        ed.des = Label("Description", enemyGo);
        ed.attack = Label("Attack", enemyGo);
        ed.health = Label("Health", enemyGo);
        ed.speed = Label("Speed", enemyGo);
        ed.armor = Label("Armor", enemyGo);
        ed.skull = Label("Skull", enemyGo);
        ed.special = Label("Special", enemyGo);

        GameObject listGo = Node("ListWiki", root);
        p.list = listGo.AddComponent<ListWiki>();
        // The tower detail comes first and the enemy detail second in listItems.
        p.list.listItems = new GameObject[] { towerGo, enemyGo };
        p.list.wikiImage = new SpriteAtlas { name = "WikiImages" };

        // There is one button per key in GameData's towerDic, in the dictionary's enumeration
        // order, so the tower data must be loaded before this runs.
        foreach (string key in GameData.GetInstance().towerDic.Keys)
        {
            // Splits the key into a name and a trailing number by walking back over digits, always
            // keeping the last character in the number. "ARCHER3" splits at 6 into "ARCHER" and
            // "3"; "ARCHER12" moves from 7 to 6 and gives "ARCHER" and "12".
            int split = key.Length - 1;
            while (split > 0 && char.IsDigit(key[split - 1])) split--;
            GameObject go = Node("Tower_" + key, listGo);
            go.AddComponent<Image>();
            ButtonWikiTower b = go.AddComponent<ButtonWikiTower>();
            // Enum.Parse is case-sensitive here and throws ArgumentException when the name part is
            // not a TOWER_TYPE name; int.Parse throws FormatException when the number part is not
            // numeric.
            b.type = (Constant.TOWER_TYPE)Enum.Parse(typeof(Constant.TOWER_TYPE), key.Substring(0, split));
            b.towerLevel = int.Parse(key.Substring(split));
            b.selected = Node("Selected", go, false);
            b.lockImg = Node("Lock", go);
            p.towers.Add(b);
        }
        // One button per ENEMY_TYPE value, in the order Enum.GetValues returns them.
        foreach (EnemyData.ENEMY_TYPE type in Enum.GetValues(typeof(EnemyData.ENEMY_TYPE)))
        {
            GameObject go = Node("Enemy_" + type, listGo);
            ButtonWikiEnemy b = go.AddComponent<ButtonWikiEnemy>();
            b.type = type;
            b.image = go.AddComponent<Image>();
            b.selected = Node("Selected", go, false);
            b.lockImg = Node("Lock", go);
            p.enemies.Add(b);
        }
        return p;
    }
    #endregion

    #region Walk
    static void Say(string text)
    {
        // Stamps each line with game time to two decimals, for example "[walk 1.50s] ...".
        Console.WriteLine("[walk " + Time.time.ToString("0.00") + "s] " + text);
    }

    /// <summary>Runs frames until the condition holds or the seconds pass; true if it held.</summary>
    static bool RunUntil(Func<bool> done, float seconds)
    {
        // Steps in 1/60 second frames, so 5 seconds is about 300 frames. The condition is checked
        // before each frame, so if it already holds, the method returns true without advancing.
        for (float t = 0; t < seconds; t += 1f / 60f)
        {
            if (done()) return true;
            Engine.Frame();
        }
        // One last check after the final frame, so a condition met by the last frame still counts.
        return done();
    }

    /// <summary>A tap: pressed for one frame, released in the next; the release is this frame's.</summary>
    static void Tap()
    {
        // The press is aimed at the middle of the screen; on a 1920 by 1080 screen that is (960,
        // 540).
        Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Input.SetMouse(centre, true);
        // The press has to last a whole frame before the release so that the game's input code
        // sees the button go down and then come up.
        Engine.Frame();
        Input.SetMouse(centre, false);
        Engine.Frame();
    }

    static string Stars(ButtonLevel node)
    {
        int shown = 0;
        // Counts the stars shown by their own active flag; for example, two visible stars gives "2
        // of 3".
        foreach (GameObject s in node.stars) if (s.activeSelf) shown++;
        return shown + " of " + node.stars.Length;
    }

    static string Played(Component c)
    {
        Animator a = c.GetComponent<Animator>();
        // Joins the names in the Animator's played list with commas, or returns "nothing" when the
        // list is empty. This needs an Animator on the component's object, as BuildLevelNode adds.
        return a.played.Count == 0 ? "nothing" : string.Join(", ", a.played);
    }

    /// <summary>
    /// Starts the game at the menu, taps through the story to the map, picks level 1, lets
    /// playLevel play it, and comes back to the map to read level 1's stars. playLevel is called
    /// with "Map1" already loaded by the game; if it ends on the victory or game-over board, the
    /// walk presses that board's way back to the map.
    /// </summary>
    public static void Walk(Action<int> playLevel)
    {
        Say("load the first scene, \"" + MenuName + "\"");
        // Menu is read on the next line, so the menu's objects must be available as soon as this
        // call returns.
        SceneManager.LoadScene(MenuName);
        Say("menu built: ready shown " + Menu.ready.activeSelf + ", play_count " + PlayerPrefs.GetInt("play_count", 0));
        // One frame lets MenuController.Start run before PlayerPrefs are read again.
        Engine.Frame();
        Say("MenuController.Start ran: play_count " + PlayerPrefs.GetInt("play_count", 0) + ", version \"" + PlayerPrefs.GetString("version", "") + "\"");

        // Waits up to 5 seconds for the menu's scripts to show the start prompt.
        bool ready = RunUntil(() => Menu.ready.activeSelf, 5f);
        Say("start prompt (ready) shown: " + ready);

        Tap();
        // The start prompt's UI handler, run in the frame the tap was released.
        Menu.controller.OnStart();
        Say("tap + MenuController.OnStart: story shown " + Menu.storyBoard.activeSelf + ", menu enabled " + Menu.controller.enabled);

        // The story runs on its own, so the wait for the loading screen allows up to 10 seconds.
        bool loading = RunUntil(() => Menu.loadingScreen.activeSelf, 10f);
        Say("story over, LoadingController.Close(\"" + MapName + "\"): loading screen shown " + loading);
        // Once the scene name changes, another half second gives the new map's scripts time to set
        // up the nodes before they are read.
        bool onMap = RunUntil(() => Application.loadedLevelName == MapName, 2f);
        Engine.Run(0.5f);
        Say("scene \"" + Application.loadedLevelName + "\" (" + onMap + "), loading screen shown " + Menu.loadingScreen.activeSelf
            + "; current_level " + Map.controller.current_level + ", maplevel " + Map.controller.maplevel);
        // Only nodes 1 and 2 are printed, which is enough to see the first level and the one after
        // it.
        for (int i = 1; i <= 2; i++)
            Say("  node " + i + ": active " + Map.Level(i).gameObject.activeSelf + ", played " + Played(Map.Level(i)));
        // Each flag is negated, so true means that room is hidden.
        Say("  rooms hidden: upgrade " + !Map.upgrade.room.gameObject.activeSelf + ", hero " + !Map.hero.room.gameObject.activeSelf
            + ", shop " + !Map.shop.shop.gameObject.activeSelf + ", gem " + !Map.gem.room.gameObject.activeSelf
            + ", gacha " + !Map.gacha.popup.gameObject.activeSelf + ", wiki " + !Map.wiki.room.gameObject.activeSelf);

        // The level 1 node's button, then LevelInfo loads the level through the loading screen.
        Map.Level(1).OnClick();
        // Allows up to 2 seconds for the level 1 scene, "Map1", to become the loaded scene.
        bool inLevel = RunUntil(() => Application.loadedLevelName == "Map1", 2f);
        Say("ButtonLevel(1).OnClick -> LevelInfo.Init(1): selectedLevel " + LevelInfo.selectedLevel + ", scene \"" + Application.loadedLevelName + "\" (" + inLevel + ")");

        // playLevel gets control with the level scene loaded and may end on the map, on the
        // victory board or on the game-over board.
        playLevel(1);
        Say("level played: scene \"" + Application.loadedLevelName + "\", stars saved for map 1: " + Constant.GetLevelStars(1)
            + ", current_level " + Constant.GetCurrentLevel());

        if (Application.loadedLevelName != MapName)
        {
            // FindObjectOfType returns null when no such object exists. The victory board is
            // checked first, so it wins if both boards are present.
            Victory victory = UnityEngine.Object.FindObjectOfType<Victory>();
            GameOver gameOver = UnityEngine.Object.FindObjectOfType<GameOver>();
            if (victory != null)
            {
                // The victory board's continue button.
                victory.OnContinue();
                Say("Victory.OnContinue");
            }
            else if (gameOver != null)
            {
                // The game-over board's quit button.
                gameOver.OnQuit();
                Say("GameOver.OnQuit");
            }
            // Allows up to 2 seconds for the map to load again, overwriting the earlier onMap
            // result.
            onMap = RunUntil(() => Application.loadedLevelName == MapName, 2f);
        }
        Engine.Run(0.5f);
        // Map is read here rather than kept from before the level, so it holds the most recently
        // built map scene.
        ButtonLevel node = Map.Level(1);
        Say("back on \"" + Application.loadedLevelName + "\": current_level " + Map.controller.current_level + ", node 1 played " + Played(node)
            + ", level_done1 " + Constant.IsDoneLevel(1) + ", node 2 active " + Map.Level(2).gameObject.activeSelf + " played " + Played(Map.Level(2)));
        // Only when the node's animator has played "mission_done" is OnDone sent by message. A
        // further second then runs so its effects play out before the stars are counted.
        if (node.GetComponent<Animator>().played.Contains("mission_done"))
        {
            // The mission_done clip's event at its end.
            node.SendMessage("OnDone");
            Engine.Run(1f);
        }
        // Prints the stars the node shows next to the stars saved for map 1, so any mismatch
        // between them is visible.
        Say("level 1 node shows stars: " + Stars(node) + " (saved " + Constant.GetLevelStars(1) + ")");
        // Engine.errors collects every error logged during the whole run, so its count covers the
        // menu, the level and the return to the map.
        Say("errors logged: " + Engine.errors.Count);
    }
    #endregion
}
