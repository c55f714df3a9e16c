// Host side of the level scenes "Map1".."Map19": builds with the engine API the objects a level
// scene holds (only what the game's code reads), its pools and prefabs, and plays it through input.
using System;
using System.Collections.Generic;
using System.Linq;
using Mr1;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// Builders of the plain level scene and helpers to play it: tap a world point, build a tower
/// through the info circle, start the waves and run frames to victory or game over.
/// </summary>
public static partial class Level
{
    /// <summary>Frame step of the helpers (seconds of unscaled time per frame).</summary>
    public static float Step = 1f / 30f;
    /// <summary>Oil at the start and hearts of the level.</summary>
    public static int FirstCoin = 250;
    public static int Hearts = 20;
    /// <summary>The waves the builder gives the WaveManager; tests may swap it before loading.</summary>
    public static Func<List<Wave>> MakeWaves = DefaultWaves;

    /// <summary>The road enemies walk, in world points: "path0" is its middle lane.</summary>
    public static readonly Vector3[] Path0 =
    {
        new Vector3(-6f, 1.5f, 0), new Vector3(-2f, 1.5f, 0), new Vector3(-2f, -1.5f, 0), new Vector3(6f, -1.5f, 0)
    };
    /// <summary>Lanes "path1" and "path2" run beside path0, this far up-left and down-right.</summary>
    public static float LaneOffset = 0.15f;
    /// <summary>Where the empty build slots and the hero point stand.</summary>
    public static readonly Vector3[] SlotPositions = { new Vector3(-3f, 0f, 0), new Vector3(1f, -0.3f, 0) };
    public static readonly Vector3 HeroPointPosition = new Vector3(3f, -1f, 0);

    /// <summary>The empty build slots of the scene built last.</summary>
    public static List<SlotController> Slots = new List<SlotController>();

    /// <summary>Registers the same plain level under the scene names "Map1".."Map19".</summary>
    public static void Register()
    {
        for (int i = 1; i <= 19; i++)
            Engine.RegisterScene("Map" + i, Build);
    }

    /// <summary>Loads map n as the map screen does: selectedLevel first, then the scene.</summary>
    public static void Load(int n)
    {
        LevelInfo.selectedLevel = n;
        SceneManager.LoadScene("Map" + n);
    }

    /// <summary>Two waves: four small walkers on path0, then three small ones on path0 and two normal ones on path1.</summary>
    public static List<Wave> DefaultWaves()
    {
        Wave w0 = new Wave { timeSpawn = 20f, listPath = "0" };
        w0.listSlot.Add(new EnemySlot { pathIndex = 0, number = 4, timeSpawn = 1.5f, delay = 0f, type = EnemyData.ENEMY_TYPE.SAND_SMALL });
        Wave w1 = new Wave { timeSpawn = 45f, listPath = "0" };
        w1.listSlot.Add(new EnemySlot { pathIndex = 0, number = 3, timeSpawn = 1.5f, delay = 0f, type = EnemyData.ENEMY_TYPE.SAND_SMALL });
        w1.listSlot.Add(new EnemySlot { pathIndex = 1, number = 2, timeSpawn = 3f, delay = 2f, type = EnemyData.ENEMY_TYPE.SAND_NORMAL });
        return new List<Wave> { w0, w1 };
    }

    #region Scene
    static List<GameObject> roots;

    /// <summary>
    /// The level scene. Roots are built inactive and woken at the end in order, so every Awake
    /// sees its serialized fields, as when Unity loads a scene.
    /// </summary>
    public static void Build()
    {
        roots = new List<GameObject>();
        List<Wave> waves = MakeWaves();

        GameObject cam = Root("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().orthographicSize = 4.8f;

        // Walkable ground: heroes walk and barracks rally only on a "Map" collider (layer 17).
        GameObject map = Root("Map");
        map.tag = "Map";
        map.layer = 17;
        map.AddComponent<BoxCollider2D>().size = new Vector2(12.8f, 9.6f);

        GameObject paths = Root("Waypoints");
        WaypointManager wm = paths.AddComponent<WaypointManager>();
        for (int i = 0; i < 3; i++)
        {
            float d = i == 0 ? 0f : i == 1 ? -LaneOffset : LaneOffset;
            wm.pathList.Add(new PathData { pathName = "path" + i, linePoints = Path0.Select(v => v + new Vector3(d, -d, 0)).ToList() });
        }

        // The project's layer collisions: layer 18, where the ranges that look for enemies sit
        // (BarrackRange, Zack's buff zone), meets only heroes and allies (8) and the enemies' fast
        // colliders (19).
        for (int i = 0; i < 32; i++)
            Physics2D.IgnoreLayerCollision(18, i, i != 8 && i != 19);
        Pools();
        Heroes();
        Resources.Register("WikiImages", new SpriteAtlas());

        // Wave indicator at the path's start. It is live in the scene at scale 0 (Active() tweens
        // it up to 1; one no wave shows hides itself on its first Update), and comes before the
        // WaveManager so it is awake when Map1 starts the first wave inside WaveManager.Start.
        GameObject indicators = Root("Indicators");
        GameObject ind = Obj("Indicator0", indicators.transform, -5.5f, 1.5f);
        ind.transform.localScale = Vector3.zero;
        ind.AddComponent<Animator>();
        MapIndicator mi = ind.AddComponent<MapIndicator>();
        mi.progress = Ui<Image>("progress", ind.transform);

        GameObject gmGo = Root("GameManager");
        GameManager gm = gmGo.AddComponent<GameManager>();
        gm.listIndicator = new[] { mi };
        GameObject wmGo = Root("WaveManager");
        WaveManager waveManager = wmGo.AddComponent<WaveManager>();
        waveManager.listWave = waves;
        waveManager.firstCoin = FirstCoin;
        Root("MissionController").AddComponent<MissionController>();
        Root("SlotData").AddComponent<SlotData>();

        GameObject canvas = Root("Canvas");
        canvas.AddComponent<Canvas>();
        Hud(gm, canvas.transform);

        GameObject slots = Root("Slots");
        Slots = new List<SlotController>();
        for (int i = 0; i < SlotPositions.Length; i++)
            Slots.Add(EmptySlot("Slot" + i, slots.transform, SlotPositions[i]));

        GameObject heroPoint = Root("HeroPoint");
        heroPoint.tag = "HeroPoint";
        heroPoint.transform.position = HeroPointPosition;
        // The airship that drops the hero; the scene holds it hidden.
        GameObject ship = new GameObject("Ship");
        ship.AddComponent<Animator>();
        ship.SetActive(false);
        gm.ship = ship;
        gm.heart = Hearts;

        foreach (GameObject r in roots)
            r.SetActive(true);
        roots = null;
    }

    /// <summary>The HUD and screens under the canvas that GameManager and the waves read.</summary>
    static void Hud(GameManager gm, Transform canvas)
    {
        gm.canvasUI = canvas;
        gm.txtHeart = Ui<Text>("txtHeart", canvas);
        gm.txtWave = Ui<Text>("txtWave", canvas);
        gm.speedUp = Obj("speedUp", canvas);
        gm.speedDown = Obj("speedDown", canvas);
        gm.speedDown.SetActive(false);
        gm.oilIcon = Obj("oilIcon", canvas);
        gm.heartIcon = Obj("heartIcon", canvas);

        // Start-wave button with its wave preview grid.
        GameObject bt = Obj("btStart", canvas);
        gm.btStart = bt.AddComponent<Animator>();
        WaveInfo wi = bt.AddComponent<WaveInfo>();
        wi.grid = Obj("grid", bt.transform).transform;
        GameObject row = Engine.NewPrefab("EnemyWaveInfo");
        EnemyWaveInfo ewi = row.AddComponent<EnemyWaveInfo>();
        ewi.imageEnemy = Ui<Image>("image", row.transform);
        ewi.textNumber = Ui<Text>("number", row.transform);
        ewi.atlasEnemy = new SpriteAtlas();
        wi.prefenemyInfo = row;

        GameObject info = Obj("HeroInfo0", canvas);
        HeroInfo hi = info.AddComponent<HeroInfo>();
        hi.health = Ui<Image>("health", info.transform);
        hi.exp = Ui<Image>("exp", info.transform);
        hi.icon = Ui<Image>("icon", info.transform);
        hi.level = Ui<Text>("level", info.transform);
        hi.selected = Obj("selected", info.transform);
        hi.selected.SetActive(false);
        hi.black = Obj("black", info.transform).transform;
        info.SetActive(false);
        gm.heroInfos = new[] { hi };

        GameObject nb = Obj("NewEnemyButton", canvas);
        nb.AddComponent<Animator>();
        gm.newEnemybutton = nb.AddComponent<NewEnemyButton>();
        nb.SetActive(false);

        GameObject np = Obj("PopupNewEnemy", canvas);
        PopupNewEnemy pne = np.AddComponent<PopupNewEnemy>();
        GameObject popup = Obj("popup", np.transform);
        popup.AddComponent<RectTransform>();
        pne.popup = popup.AddComponent<CanvasGroup>();
        pne.icon = Ui<Image>("icon", np.transform);
        pne.title = Ui<Text>("title", np.transform);
        pne.des1 = Ui<Text>("des1", np.transform);
        pne.des2 = Ui<Text>("des2", np.transform);
        np.SetActive(false);
        gm.newEnemyPopup = pne;

        // Item wheel: holds no items here; it hides itself in Start. GameOver reads its count.
        GameObject items = Obj("ButtonGameItem", canvas);
        ButtonGameItem bgi = items.AddComponent<ButtonGameItem>();
        bgi.listItem = Ui<Image>("listItem", items.transform).rectTransform;
        bgi.listItem.gameObject.AddComponent<Animator>();
        bgi.selected = Ui<Image>("selected", items.transform).gameObject;
        bgi.itemSprites = new Sprite[0];

        gm.victory = VictoryScreen(canvas);
        gm.gameOver = GameOverScreen(canvas);
        gm.intros = new[] { IntroScreen(canvas) };
    }

    static GameObject VictoryScreen(Transform canvas)
    {
        GameObject go = Obj("Victory", canvas);
        Victory v = go.AddComponent<Victory>();
        v.anim = go.AddComponent<Animator>();
        v.content = Obj("content", go.transform);
        v.board = Obj("board", go.transform);
        v.txtGems = Ui<Text>("txtGems", go.transform);
        v.txtKill = Ui<Text>("txtKill", go.transform);
        v.txtExp = Ui<Text>("txtExp", go.transform);
        v.txtHero = Ui<Text>("txtHero", go.transform);
        v.icon = Ui<Image>("icon", go.transform);
        v.bts = Obj("bts", go.transform);
        v.bts.SetActive(false);
        v.btX2Gem = Obj("btX2Gem", go.transform);
        v.bgStars = Obj("bgStars", go.transform);
        v.stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject holder = Obj("starHolder" + i, v.bgStars.transform);
            v.stars[i] = Obj("star" + i, holder.transform);
            v.stars[i].SetActive(false);
            holder.SetActive(false);
        }
        v.bgMission = Obj("bgMission", go.transform);
        v.bgMission.SetActive(false);
        GameObject tag = Obj("MissionTag", v.bgMission.transform);
        MissionTag mt = tag.AddComponent<MissionTag>();
        mt.title = Ui<Text>("title", tag.transform);
        mt.des = Ui<Text>("des", tag.transform);
        mt.reward = Ui<Text>("reward", tag.transform);
        mt.done = Obj("done", tag.transform);
        tag.SetActive(false);
        v.prefabMissionTag = tag;
        go.SetActive(false);
        return go;
    }

    static GameObject GameOverScreen(Transform canvas)
    {
        GameObject go = Obj("GameOver", canvas);
        GameOver g = go.AddComponent<GameOver>();
        g.guide = Ui<Text>("guide", go.transform);
        g.buttonText = Ui<Text>("buttonText", go.transform);
        go.SetActive(false);
        return go;
    }

    /// <summary>The closing cut-scene Map1 and Map6 show instead of the victory screen; it ends on a tap.</summary>
    static GameObject IntroScreen(Transform canvas)
    {
        GameObject go = Obj("Intro2", canvas);
        Intro2 intro = go.AddComponent<Intro2>();
        intro.black = Ui<Image>("black", go.transform);
        intro.anim = go.AddComponent<Animator>();
        intro.totalStep = 2;
        intro.timeStep = 1f;
        go.SetActive(false);
        return go;
    }

    /// <summary>An empty build slot: tapping it opens the "InfoCircle_EMPTY" circle.</summary>
    public static SlotController EmptySlot(string name, Transform parent, Vector3 position)
    {
        GameObject go = Obj(name, parent);
        go.transform.position = position;
        return EmptyParts(go);
    }

    /// <summary>The parts of an empty slot, as the scene's slots and the "EMPTY" prefab hold them.</summary>
    static SlotController EmptyParts(GameObject go)
    {
        SlotController slot = SlotParts(go, "InfoCircle_EMPTY", Constant.TOWER_TYPE.EMPTY, 0);
        slot.isEmpty = true;
        // Where a barrack built here rallies: on the path beside the slot.
        slot.barrackPoint = Obj("barrackPoint", go.transform, 0f, -0.9f).transform;
        return slot;
    }

    /// <summary>The parts every SlotController reads: icon, range (scaled through its parent), slot range, tap collider.</summary>
    public static SlotController SlotParts(GameObject go, string circle, Constant.TOWER_TYPE type, int level)
    {
        SpriteRenderer image = Obj("image", go.transform).AddComponent<SpriteRenderer>();
        image.sprite = Sprite.Create(type == Constant.TOWER_TYPE.EMPTY ? "slot" : type.ToString() + level);
        GameObject rangeRoot = Obj("rangeRoot", go.transform);
        GameObject range = Obj("range", rangeRoot.transform);
        range.AddComponent<SpriteRenderer>();
        GameObject slotRange = Obj("slotRange", go.transform);
        slotRange.AddComponent<SpriteRenderer>();
        go.AddComponent<CircleCollider2D>().radius = 0.4f;
        SlotController slot = go.AddComponent<SlotController>();
        slot.slotCircle = circle;
        slot.image = image;
        slot.towerType = type;
        slot.level = level;
        slot.range = range;
        slot.slotRange = slotRange;
        return slot;
    }
    #endregion

    #region Pools and prefabs
    /// <summary>Plain effects the level spawns (taps, shots, builds, level-ups, the ship drop, soldiers' muzzles, teleports).</summary>
    static readonly string[] PlainEffects = { "ArcherMuzzle", "rikochet", "Smoke", "LevelUp", "LevelUpTxt", "Cross", "PointClick", "ShipDeliver", "muzzle1", "YellowBeamUp" };

    /// <summary>Makes the pools "Enemy", "Tower", "Circle", "Bullets" and "Effects" and registers their prefabs (the towers' in Towers.cs).</summary>
    public static void Pools()
    {
        SpawnPool enemy = PoolManager.Pools.Create("Enemy");
        foreach (EnemyData.ENEMY_TYPE t in new[] { EnemyData.ENEMY_TYPE.SAND_SMALL, EnemyData.ENEMY_TYPE.SAND_NORMAL })
            enemy.Add(EnemyPrefab(t).transform);

        SpawnPool tower = PoolManager.Pools.Create("Tower");
        SpawnPool circle = PoolManager.Pools.Create("Circle");
        SpawnPool bullets = PoolManager.Pools.Create("Bullets");
        SpawnPool effects = PoolManager.Pools.Create("Effects");
        TowerPools(tower, circle, bullets, effects);
        foreach (string n in PlainEffects)
            effects.Add(EffectPrefab(n, 0.6f).transform);
        GameObject blood = EffectPrefab("Fx_BloodPuddle", 3f);
        blood.AddComponent<ParticleSystem>();
        effects.Add(blood.transform);

        GameObject st = Engine.NewPrefab("SoundText");
        SoundText sound = st.AddComponent<SoundText>();
        sound.image = st.AddComponent<SpriteRenderer>();
        sound.textSprites = Enum.GetNames(typeof(SoundText.TEXT)).Select(Sprite.Create).ToArray();
        effects.Add(st.transform);

        GameObject gt = Engine.NewPrefab("GemText");
        GemText gem = gt.AddComponent<GemText>();
        gem.gemText = Ui<Text>("text", gt.transform);
        gem.anim = gt.AddComponent<Animator>();
        effects.Add(gt.transform);
    }

    /// <summary>A blank effect that goes back to "Effects" after time seconds.</summary>
    public static GameObject EffectPrefab(string name, float time)
    {
        GameObject p = Engine.NewPrefab(name);
        p.AddComponent<SpriteRenderer>();
        AutoDespawn ad = p.AddComponent<AutoDespawn>();
        ad.Poolname = "Effects";
        ad.time = time;
        return p;
    }

    /// <summary>
    /// A walker of the "Enemy" pool (body and collider on the root with a kinematic Rigidbody2D, a
    /// "fast" child collider on layer 19): SAND_NORMAL is a SandNormal (flame attack on the clip's
    /// "tancong" event), other types the plain EnemyBase that hits on Attack.
    /// </summary>
    public static GameObject EnemyPrefab(EnemyData.ENEMY_TYPE type)
    {
        GameObject p = Engine.NewPrefab(type.ToString());
        p.tag = "Enemy";
        GameObject model = Obj("model", p.transform);
        Animator anim = model.AddComponent<Animator>();
        anim.runtimeAnimatorController = new RuntimeAnimatorController();
        Transform center = Obj("center", p.transform, 0f, 0.2f).transform;
        Transform opponent = Obj("opponent", p.transform, 0.35f, 0f).transform;
        Type cls = type == EnemyData.ENEMY_TYPE.SAND_NORMAL ? typeof(SandNormal) : typeof(EnemyBase);
        EnemyBase e = (EnemyBase)p.AddComponent(cls);
        e.enemyType = type;
        e.centerPoint = center;
        e.opponentPoint = opponent;
        e.anim = anim;
        e.attackType = EnemyBase.ATTACK_TYPE.MELEE;
        e.unitType = EnemyBase.UNIT_TYPE.LAND;
        Body(p, p);
        p.AddComponent<CircleCollider2D>().radius = 0.2f;
        Rigidbody2D rb = p.AddComponent<Rigidbody2D>();
        rb.bodyType = RigidbodyType2D.Kinematic;
        rb.isKinematic = true;
        rb.gravityScale = 0f;
        // The fast collider on layer 19 is the one the layer-18 ranges meet.
        GameObject fast = Obj("fast", p.transform);
        fast.layer = 19;
        fast.AddComponent<CircleCollider2D>().radius = 0.2f;
        Clips clips = model.AddComponent<Clips>();
        clips.receiver = p;
        if (e is SandNormal sn)
        {
            sn.flame = Obj("flame", p.transform, 0.3f, 0f);
            sn.flame.AddComponent<ParticleSystem>();
            sn.flame.SetActive(false);
            // The attack clip calls "tancong" (the flame's hit) mid-way.
            clips.clips.Add(new Clips.Clip { state = "attack", length = 0.6f, eventAt = 0.3f, eventName = "tancong", next = "idle" });
        }
        else
        {
            clips.clips.Add(new Clips.Clip { state = "attack", length = 0.5f, next = "idle" });
        }
        return p;
    }

    /// <summary>A UnitBody on go with its health bar and hidden status effects under parent.</summary>
    public static UnitBody Body(GameObject go, GameObject parent)
    {
        UnitBody body = go.AddComponent<UnitBody>();
        body.listEffect = new List<Constant.EFFECTS>();
        GameObject hp = Obj("hp", parent.transform, 0f, 0.45f);
        body.healthBar = Obj("bar", hp.transform).transform;
        body.poisonEff = Hidden("poison", parent.transform);
        body.stunEff = Hidden("stun", parent.transform);
        body.bleedEff = Hidden("bleed", parent.transform);
        body.flameEff = Hidden("flame", parent.transform);
        body.frozenEff = Hidden("frozen", parent.transform);
        return body;
    }
    #endregion

    #region Playing
    /// <summary>Taps a world point: press in one frame, release in the next, through Input (EasyTouch reads it).</summary>
    public static void Tap(Vector3 world)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        screen.z = 0f;
        Input.SetMouse(screen, true);
        Engine.Frame(Step);
        Input.SetMouse(screen, false);
        Engine.Frame(Step);
    }

    /// <summary>Runs frames for seconds of unscaled time.</summary>
    public static void Run(float seconds)
    {
        Engine.Run(seconds, Step);
    }

    /// <summary>Taps the slot and returns the info circle it opened (null if none).</summary>
    public static InfoCircle OpenCircle(SlotController slot)
    {
        Tap(slot.transform.position);
        return UnityEngine.Object.FindObjectsOfType<InfoCircle>().FirstOrDefault(c => c.slotController == slot);
    }

    /// <summary>Presses a circle entry as its UI button does (the button's click calls InfoSlot.OnClick), then runs a frame.</summary>
    public static void Press(InfoSlot entry)
    {
        entry.OnClick();
        Engine.Frame(Step);
    }

    /// <summary>
    /// Builds (or upgrades to, or sells with SELL) type+level on the slot: opens its circle, then
    /// presses the entry twice, preview then buy. Returns the new tower's SlotController, or null.
    /// </summary>
    public static SlotController BuildTower(SlotController slot, Constant.TOWER_TYPE type, int level)
    {
        Vector3 at = slot.transform.position;
        InfoCircle circle = OpenCircle(slot);
        if (circle == null)
            return null;
        InfoSlot entry = circle.listSlot.FirstOrDefault(s => s.slotType == type && s.slotLevel == level);
        if (entry == null)
            return null;
        Press(entry);
        Press(entry);
        return UnityEngine.Object.FindObjectsOfType<SlotController>().FirstOrDefault(s =>
            s != slot && s.towerType == type && s.level == level && Vector2.Distance(s.transform.position, at) < 0.01f);
    }

    /// <summary>Calls the next wave as the wave indicator's button does (MapIndicator.StartWave); false if none is shown.</summary>
    public static bool StartWaves()
    {
        MapIndicator ind = UnityEngine.Object.FindObjectsOfType<MapIndicator>().FirstOrDefault();
        if (ind == null)
            return false;
        ind.StartWave();
        Engine.Frame(Step);
        return true;
    }

    /// <summary>What a played level ended in.</summary>
    public class Result
    {
        public bool victory, gameOver, timeout;
        public int stars, hearts, wave, waveMax, oil;
        public float gameTime;
        public override string ToString()
        {
            string end = victory ? "VICTORY, " + stars + " star(s)" : gameOver ? "GAME OVER" : "TIMEOUT";
            return end + " (hearts " + hearts + ", wave " + wave + "/" + waveMax + ", oil " + oil + ", game time " + gameTime.ToString("0.0") + " s)";
        }
    }

    /// <summary>A line with the wave, oil, hearts and enemies left.</summary>
    public static string Status()
    {
        WaveManager w = WaveManager.Instance;
        return "t=" + Time.time.ToString("0.0").PadLeft(5) + "s wave " + w.CurrentWave + "/" + w.WaveMax + "  oil " + CoinManager.instance.Coin
            + "  hearts " + GameManager.instance.heart + "  enemies " + w.listEnemies.Count;
    }

    /// <summary>
    /// Runs frames until the victory screen has drawn its stars, the game-over screen is up, or
    /// maxSeconds of unscaled time pass. A closing cut-scene (Map1, Map6) is tapped through.
    /// log gets a status line when the wave, hearts or enemy count change and every 10 s.
    /// </summary>
    public static Result PlayToEnd(float maxSeconds = 300f, Action<string> log = null)
    {
        float start = Time.unscaledTime;
        float lastTap = start, lastLog = -100f;
        string last = null;
        GameManager gm = GameManager.instance;
        while (Time.unscaledTime - start < maxSeconds)
        {
            Engine.Frame(Step);
            WaveManager w = WaveManager.Instance;
            string key = w.CurrentWave + "/" + gm.heart + "/" + w.listEnemies.Count;
            if (log != null && (key != last || Time.time - lastLog >= 10f))
            {
                log(Status());
                last = key;
                lastLog = Time.time;
            }
            if (gm.gameOver.activeSelf)
            {
                Engine.Frame(Step);
                return Finish(gm, false);
            }
            if (gm.victory.activeSelf)
            {
                Victory v = gm.victory.GetComponent<Victory>();
                float shown = Time.unscaledTime;
                while (!v.bts.activeSelf && Time.unscaledTime - shown < 10f)
                    Engine.Frame(Step);
                return Finish(gm, true);
            }
            if (gm.intros.Length > 0 && gm.intros[0].activeSelf && Time.unscaledTime - lastTap >= 1f)
            {
                lastTap = Time.unscaledTime;
                Tap(new Vector3(-6f, 4.5f, 0));
            }
        }
        Result r = Finish(gm, false);
        r.timeout = true;
        return r;
    }

    static Result Finish(GameManager gm, bool victory)
    {
        Result r = new Result();
        r.victory = victory;
        r.gameOver = !victory && gm.gameOver.activeSelf;
        if (victory)
            r.stars = gm.victory.GetComponent<Victory>().stars.Count(s => s.activeSelf);
        r.hearts = gm.heart;
        r.wave = WaveManager.Instance.CurrentWave;
        r.waveMax = WaveManager.Instance.WaveMax;
        r.oil = CoinManager.instance.Coin;
        r.gameTime = Time.time;
        return r;
    }

    /// <summary>
    /// The start program's run: loads map n (unless it is the scene already), speeds up (the speed button), builds an archer on
    /// each empty slot, calls the first wave and plays to the end.
    /// </summary>
    public static Result PlayLevel(int n, Action<string> log = null, float maxSeconds = 300f)
    {
        if (Application.loadedLevelName != "Map" + n)
            Load(n);
        Run(0.5f);
        GameManager.instance.SpeedUp();
        foreach (SlotController slot in Slots.ToList())
        {
            SlotController t = BuildTower(slot, Constant.TOWER_TYPE.ARCHER, 0);
            if (log != null)
                log(t != null ? "built ARCHER0 at " + t.transform.position + ", oil left " + CoinManager.instance.Coin : "no tower built at " + slot.transform.position);
        }
        if (!WaveManager.Instance.IsStart)
        {
            StartWaves();
            if (log != null)
                log("called wave 1 early");
        }
        return PlayToEnd(maxSeconds, log);
    }
    #endregion

    #region Parts
    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    /// <summary>A child object at a local position (scene or prefab; components added later wake only if it is live).</summary>
    public static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    public static GameObject Hidden(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>A child holding one UI component (which brings its RectTransform).</summary>
    static T Ui<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }
    #endregion

    /// <summary>
    /// Stands in for animation clips, which don't run here: when the Animator next to it plays a
    /// listed state, it calls the clip's event on the receiver's scripts at eventAt seconds (as the
    /// clip's animation event would) and plays next after length seconds (the state's exit
    /// transition). Time follows the animator's speed, so a stun (speed 0) holds the clip.
    /// </summary>
    public class Clips : MonoBehaviour
    {
        [Serializable]
        public class Clip
        {
            public string state;
            public float length;
            public float eventAt = -1f;
            public string eventName;
            public string next;
        }

        public List<Clip> clips = new List<Clip>();
        public GameObject receiver;

        Animator anim;
        int seen;
        Clip current;
        float t;
        bool fired;

        void LateUpdate()
        {
            if (anim == null)
                anim = GetComponent<Animator>();
            if (anim.played.Count != seen)
                Begin(anim.played[anim.played.Count - 1]);
            if (current == null)
                return;
            t += Time.deltaTime * anim.speed;
            if (!fired && current.eventAt >= 0f && t >= current.eventAt)
            {
                fired = true;
                receiver.SendMessage(current.eventName);
                if (anim.played.Count != seen)
                    return;
            }
            if (!string.IsNullOrEmpty(current.next) && t >= current.length)
            {
                anim.Play(current.next);
                Begin(current.next);
            }
        }

        void Begin(string state)
        {
            seen = anim.played.Count;
            current = clips.FirstOrDefault(c => c.state == state);
            t = 0f;
            fired = false;
        }
    }
}
