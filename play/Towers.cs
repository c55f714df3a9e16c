// Host side of the towers a level scene's pools hold: for every row of towerdata.xml a prefab of
// the "Tower" pool carrying the tower class of its type and level, and its info circle; the
// bullets, effects and soldiers the towers spawn; and the "EMPTY" slot a sold tower leaves where
// no empty slot was kept. Art is blank; where the game relies on an animation event, Clips calls it.
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public static partial class Level
{
    /// <summary>The skills the circle of each final tower (level 3 and up) upgrades.</summary>
    static readonly Dictionary<string, Constant.TOWER_SKILL> FinalSkills = new Dictionary<string, Constant.TOWER_SKILL>
    {
        { "ARCHER3", Constant.TOWER_SKILL.POSION }, { "ARCHER4", Constant.TOWER_SKILL.SNIPER },
        { "BARRACK3", Constant.TOWER_SKILL.ARMOR }, { "BARRACK4", Constant.TOWER_SKILL.ASSASSIN }, { "BARRACK5", Constant.TOWER_SKILL.RAZOR },
        { "LASER3", Constant.TOWER_SKILL.TESLA }, { "LASER4", Constant.TOWER_SKILL.INFERNO },
        { "CANON3", Constant.TOWER_SKILL.ROCKET }, { "CANON4", Constant.TOWER_SKILL.HAMMER },
    };

    static readonly string[] GunAngles = { "90", "135", "180", "225", "270" };

    /// <summary>
    /// Registers a prefab and a circle for every tower row (and a soldier for every barrack row),
    /// the empty slot's circle (every level 0) and the "EMPTY" slot, and the bullets and effects
    /// the towers spawn.
    /// </summary>
    static void TowerPools(SpawnPool tower, SpawnPool circle, SpawnPool bullets, SpawnPool effects)
    {
        foreach (TowerData d in GameData.GetInstance().towerDic.Values)
        {
            tower.Add(TowerPrefab(d.type, d.level).transform);
            circle.Add(TowerCircle(d.type, d.level).transform);
            if (d.type == Constant.TOWER_TYPE.BARRACK)
                bullets.Add(SoldierPrefab(d.level).transform);
        }
        circle.Add(CirclePrefab("InfoCircle_EMPTY", GameData.GetInstance().towerDic.Values.Where(d => d.level == 0).Select(d => (d.type, d.level)).ToArray()).transform);
        GameObject empty = Engine.NewPrefab("EMPTY");
        EmptyParts(empty);
        tower.Add(empty.transform);

        foreach (string n in new[] { "PoisonBulletImpact0", "SniperBulletImpact", "BarrackBulletExplosion" })
            bullets.Add(PoolEffect(n, "Bullets").transform);
        bullets.Add(Blast("CanonBoomExplosion", "Bullets", 1f));
        bullets.Add(Blast("SniperBulletExplosion", "Bullets", 0.5f));
        effects.Add(Blast("RocketsImpact", "Effects", 0.5f));
        effects.Add(Blast("ShockWave", "Effects", 0.8f));
        // Held until their holder ends them: a range lent by a radar, an armor broken by a shock.
        foreach (string n in new[] { "RangeEnlarge", "Eff_ArmorDestroy" })
            Shot(effects, n);
        AddTrigger(Shot(effects, "Portal"), 0.6f).AddComponent<TeleportPortal>();

        PoisonBullet poison = Shot(bullets, "PoisonBullet0").AddComponent<PoisonBullet>();
        poison.posion = Hidden("poison", poison.transform);
        AddTrigger(Shot(bullets, "SlowEff"), 0.5f).AddComponent<NucleiPoison>();
        Shot(bullets, "SniperBullet").AddComponent<SniperBullet>();
        Shot(bullets, "LightningBullet").AddComponent<LightningBullet>();
        Shot(bullets, "BarrackBullet").AddComponent<BarrackBullet>();
        MissileBullet missile = Shot(bullets, "Missile").AddComponent<MissileBullet>();
        missile.trail = Hidden("trail", missile.transform);
        TargerMissile rocket = Shot(bullets, "TargetMissile").AddComponent<TargerMissile>();
        rocket.rocket = Obj("rocket", rocket.transform);
        rocket.trail = Obj("trail", rocket.transform).AddComponent<ParticleSystem>();
        // A shell flies 1 s to its aim point (CanonBoom.Init); a sprite per canon level.
        CanonBoom shell = Shot(bullets, "CanonBoom").AddComponent<CanonBoom>();
        shell.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        shell.tMax = 1f;
        shell.g = 10f;
        shell.listImg = Enumerable.Range(0, 3).Select(i => Sprite.Create("CanonBoom" + i)).ToArray();
    }

    /// <summary>A blank prefab with a sprite, registered in pool.</summary>
    static GameObject Shot(SpawnPool pool, string name)
    {
        GameObject p = Engine.NewPrefab(name);
        p.AddComponent<SpriteRenderer>();
        pool.Add(p.transform);
        return p;
    }

    /// <summary>A trigger circle of radius on go.</summary>
    public static GameObject AddTrigger(GameObject go, float radius)
    {
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.isTrigger = true;
        c.radius = radius;
        return go;
    }

    /// <summary>Adds to animGo's Clips (calling receiver) a clip of state that calls ev (if any) half-way and goes on to next.</summary>
    static void AddClip(GameObject animGo, GameObject receiver, string state, string ev, string next, float length = 0.5f)
    {
        Clips c = animGo.GetComponent<Clips>();
        if (c == null)
            c = animGo.AddComponent<Clips>();
        c.receiver = receiver;
        c.clips.Add(new Clips.Clip { state = state, length = length, eventAt = ev == null ? -1f : length / 2f, eventName = ev, next = next });
    }

    /// <summary>
    /// The "Tower" pool's prefab of a tower row, with the class its type and level is: ARCHER 0-2
    /// ArcherTower, 3 PoisonTower, 4 SniperTower; BARRACK 0-2 and 5 BarrackTower, 3 MeleeTower,
    /// 4 RangeBarrackTower; LASER 0-3 TeslaTower, 4 InfernoTower; CANON 0-2 CanonTower, 3
    /// MissileTower, 4 HammerTower. Its range trigger has radius 0.5, so the tower's range (its
    /// scale) is the range circle's diameter.
    /// </summary>
    public static GameObject TowerPrefab(Constant.TOWER_TYPE type, int level)
    {
        string name = type.ToString() + level;
        GameObject p = Engine.NewPrefab(name);
        p.tag = "Tower";
        SlotController slot = SlotParts(p, "InfoCircle_" + name, type, level);
        TurrentRange range = AddTrigger(Obj("attackRange", p.transform), 0.5f).AddComponent<TurrentRange>();
        Transform at = Obj("attackPoint", p.transform, 0f, 0.4f).transform;
        TowerBase t;
        switch (type)
        {
            case Constant.TOWER_TYPE.ARCHER:
                t = Gunner(p, at, level);
                break;
            case Constant.TOWER_TYPE.BARRACK:
                t = Barrack(p, slot, level);
                break;
            case Constant.TOWER_TYPE.LASER:
                t = level < 4 ? Tesla(p, at) : Inferno(p, at);
                break;
            default:
                t = level < 3 ? Canon(p, at) : level == 3 ? Missile(p, at) : Hammer(p);
                break;
        }
        t.AttackRange = range;
        t.targetTYPE = type == Constant.TOWER_TYPE.BARRACK ? EnemyBase.UNIT_TYPE.LAND : EnemyBase.UNIT_TYPE.ALL;
        return p;
    }

    /// <summary>The gun sprite and its angle sprites; its children, named after them, mark the muzzle for each direction.</summary>
    static SpriteRenderer Gun(GameObject p, bool flash, out Sprite[] angles)
    {
        SpriteRenderer gun = Obj("gun", p.transform, 0f, 0.3f).AddComponent<SpriteRenderer>();
        foreach (string a in GunAngles)
        {
            float rad = float.Parse(a) * Mathf.Deg2Rad;
            GameObject muzzle = Obj(a, gun.transform, Mathf.Cos(rad) * 0.3f, Mathf.Sin(rad) * 0.3f);
            if (flash)
                muzzle.AddComponent<ParticleSystem>();
        }
        angles = GunAngles.Select(Sprite.Create).ToArray();
        return gun;
    }

    /// <summary>ARCHER rows: the machine gun (0-2) and the sniper (4) turn their gun to the target; the poison pillar (3) shoots from its top.</summary>
    static TowerBase Gunner(GameObject p, Transform at, int level)
    {
        if (level == 3)
        {
            PoisonTower poison = p.AddComponent<PoisonTower>();
            poison.AttackPoint = at;
            return poison;
        }
        if (level == 4)
        {
            SniperTower sniper = p.AddComponent<SniperTower>();
            sniper.AttackPoint = at;
            sniper.light = Obj("light", p.transform).AddComponent<SpriteRenderer>();
            sniper.gun = Gun(p, true, out sniper.listAngle);
            return sniper;
        }
        ArcherTower t = p.AddComponent<ArcherTower>();
        t.AttackPoint = at;
        t.anim = Obj("body", p.transform).AddComponent<Animator>();
        t.gun = Gun(p, false, out t.listAngle);
        return t;
    }

    /// <summary>The canon's "attack" clip fires the shell (AttackAct); fire is the muzzle flash.</summary>
    static TowerBase Canon(GameObject p, Transform at)
    {
        CanonTower t = p.AddComponent<CanonTower>();
        t.AttackPoint = at;
        t.boom = Obj("boom", p.transform).transform;
        t.anim = Hidden("fire", at).AddComponent<Animator>();
        GameObject canon = Obj("canon", p.transform);
        t.canonAnim = canon.AddComponent<Animator>();
        AddClip(canon, p, "attack", "AttackAct", "idle");
        return t;
    }

    /// <summary>The radar (skill 1) lends its range to the slots its trigger meets; the launcher (skill 2) fires the salvos.</summary>
    static TowerBase Missile(GameObject p, Transform at)
    {
        MissileTower t = p.AddComponent<MissileTower>();
        t.AttackPoint = at;
        t.anim = Hidden("fire", at).AddComponent<Animator>();
        t.radar = AddTrigger(Hidden("radar", p.transform), 2f);
        t.radar.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        RadarController radar = t.radar.AddComponent<RadarController>();
        radar.controller = t;
        radar.range = Obj("range", t.radar.transform).transform;
        t.missileLauncher = Hidden("launcher", p.transform);
        t.missilePoint = Obj("missilePoint", t.missileLauncher.transform, 0f, 0.3f).transform;
        return t;
    }

    static TowerBase Hammer(GameObject p)
    {
        HammerTower t = p.AddComponent<HammerTower>();
        t.hammer = Obj("hammer", p.transform).transform;
        t.eff = Obj("slam", p.transform).AddComponent<ParticleSystem>();
        t.fires = new[] { Obj("fire", t.hammer).AddComponent<SpriteRenderer>() };
        t.ices = new[] { Obj("ice", t.hammer).AddComponent<SpriteRenderer>() };
        t.fireEff = AddTrigger(Hidden("fireZone", p.transform), 1f);
        t.fireEff.AddComponent<HammerFire>();
        return t;
    }

    /// <summary>The coil's "attack" clip sends the bolt (AttackAct).</summary>
    static TowerBase Tesla(GameObject p, Transform at)
    {
        TeslaTower t = p.AddComponent<TeslaTower>();
        t.AttackPoint = at;
        GameObject coil = Obj("coil", p.transform);
        t.anim = coil.AddComponent<Animator>();
        AddClip(coil, p, "attack", "AttackAct", "idle");
        t.aura = Obj("aura", p.transform);
        return t;
    }

    /// <summary>The beam (shown while it has a target) and three orbs, one a level of skill 1.</summary>
    static TowerBase Inferno(GameObject p, Transform at)
    {
        InfernoTower t = p.AddComponent<InfernoTower>();
        t.AttackPoint = at;
        t.plasma = Hidden("plasma", at).transform;
        t.plasma.gameObject.AddComponent<Forge3D.F3DBeam>();
        t.ballBeams = new BallBeam[3];
        for (int i = 0; i < 3; i++)
        {
            t.ballBeams[i] = Hidden("ball" + i, p.transform).AddComponent<BallBeam>();
            t.ballBeams[i].transform.localPosition = new Vector3((i - 1) * 0.4f, 0.8f, 0f);
            t.ballBeams[i].controller = t;
        }
        return t;
    }

    /// <summary>
    /// A barrack: its soldiers guard the three children of the rally point, whose trigger finds
    /// the enemies they fight. A rally-point tap must hit the range's parent (layer 8 of the tap's
    /// mask), as wide as the row's range.
    /// </summary>
    static TowerBase Barrack(GameObject p, SlotController slot, int level)
    {
        BarrackTower t = (BarrackTower)p.AddComponent(level == 3 ? typeof(MeleeTower) : level == 4 ? typeof(RangeBarrackTower) : typeof(BarrackTower));
        t.spawnPoint = Obj("door", p.transform, 0f, -0.2f).transform;
        t.anim = Obj("body", p.transform).AddComponent<Animator>();
        t.flag = Hidden("flag", p.transform);
        t.flag.AddComponent<Flag>();
        if (t is RangeBarrackTower rb)
            rb.smokes = new[] { Obj("smoke", p.transform).AddComponent<Animator>() };
        GameObject point = AddTrigger(Obj("barrackPoint", p.transform, 0f, -0.9f), 0.6f);
        point.AddComponent<BarrackRange>();
        for (int i = 0; i < 3; i++)
            Obj("guard" + i, point.transform, (i - 1) * 0.25f, 0f);
        slot.barrackPoint = point.transform;
        GameObject rangeRoot = slot.range.transform.parent.gameObject;
        rangeRoot.layer = 8;
        AddTrigger(rangeRoot, GameData.GetInstance().GetTowerData(Constant.TOWER_TYPE.BARRACK, level).range / 2f);
        return t;
    }

    /// <summary>
    /// "BarrackUnit&lt;level&gt;" of "Bullets", the soldier of a barrack of that level: a BarrackUnit
    /// (its hit lands by Invoke), a MeleeUnit at 3 and a RangeUnit at 4, whose hits are their clips'
    /// events. Body and collider on the root, on the heroes' layer 8; each swing goes back to
    /// "stand", which a soldier out of targets waits for.
    /// </summary>
    static GameObject SoldierPrefab(int level)
    {
        GameObject p = Engine.NewPrefab("BarrackUnit" + level);
        p.layer = 8;
        p.AddComponent<CircleCollider2D>().radius = 0.15f;
        Body(p, p);
        BarrackUnit u = (BarrackUnit)p.AddComponent(level == 3 ? typeof(MeleeUnit) : level == 4 ? typeof(RangeUnit) : typeof(BarrackUnit));
        GameObject animGo = Obj("anim", p.transform);
        u.anim = animGo.AddComponent<Animator>();
        AddClip(animGo, p, "danh", u.GetType() == typeof(BarrackUnit) ? null : "AttackAct", "stand");
        if (u is MeleeUnit)
            AddClip(animGo, p, "danhskill", "AttackSkillAct", "stand");
        if (u is RangeUnit r)
        {
            r.attackPoint = Obj("gun", animGo.transform, 0.2f, 0.1f).transform;
            AddClip(animGo, p, "ban", "AttackRanage", "stand");
            AddClip(animGo, p, "banskill", null, "stand", 0.8f);
        }
        return p;
    }

    /// <summary>
    /// "InfoCircle_&lt;TYPE&gt;&lt;level&gt;": levels 0 and 1 offer the next level, level 2 every
    /// final row (3 and up), and each circle sells; a final tower's circle holds its skill
    /// buttons, a barrack's the rally-point button.
    /// </summary>
    public static GameObject TowerCircle(Constant.TOWER_TYPE type, int level)
    {
        var entries = GameData.GetInstance().towerDic.Values
            .Where(d => d.type == type && (level < 2 ? d.level == level + 1 : level == 2 && d.level > 2))
            .Select(d => (d.type, d.level)).ToList();
        entries.Add((Constant.TOWER_TYPE.SELL, 0));
        GameObject p = CirclePrefab("InfoCircle_" + type + level, entries.ToArray());
        InfoCircle circle = p.GetComponent<InfoCircle>();
        var objs = new List<GameObject>();
        if (type == Constant.TOWER_TYPE.BARRACK)
        {
            GameObject point = Obj("point", p.transform, 0f, -0.8f);
            point.AddComponent<InfoPoint>().controller = circle;
            objs.Add(point);
        }
        Constant.TOWER_SKILL skill;
        if (FinalSkills.TryGetValue(type.ToString() + level, out skill))
            for (int i = 1; GameData.GetInstance().towerSkillDic.ContainsKey(skill.ToString() + i); i++)
                objs.Add(SkillEntry(circle, skill, i));
        circle.listSlotObj = objs.ToArray();
        return p;
    }

    /// <summary>A skill button of a circle: three level pips (each on a holder it hides for a level without price), lock, price, tick.</summary>
    static GameObject SkillEntry(InfoCircle circle, Constant.TOWER_SKILL skill, int index)
    {
        GameObject s = Obj(skill.ToString() + index, circle.transform, index * 0.5f - 1f, 0.8f);
        InfoSkill k = s.AddComponent<InfoSkill>();
        k.slotSkill = skill;
        k.skillIndex = index;
        k.controller = circle;
        k.activeSlot = Enumerable.Range(0, 3).Select(i => Ui<Image>("pip", Obj("pipBg" + i, s.transform).transform)).ToArray();
        EntryParts(s, out k.lockIcon, out k.uiIconDisable, out k.bgPrice, out k.uiPrice, out k.tick);
        return s;
    }

    /// <summary>The parts a circle entry shows: lock, not-enough-oil cover, price tag, pick tick (hidden).</summary>
    static void EntryParts(GameObject s, out Image lockIcon, out Image disable, out GameObject bgPrice, out Text price, out GameObject tick)
    {
        lockIcon = Ui<Image>("lock", s.transform);
        disable = Ui<Image>("disable", s.transform);
        bgPrice = Obj("bgPrice", s.transform);
        price = Ui<Text>("price", bgPrice.transform);
        tick = Hidden("tick", s.transform);
    }

    /// <summary>A build/upgrade circle of the "Circle" pool with one InfoSlot per entry.</summary>
    public static GameObject CirclePrefab(string name, params (Constant.TOWER_TYPE type, int level)[] entries)
    {
        GameObject p = Engine.NewPrefab(name);
        GameObject bg = Obj("bg", p.transform);
        bg.SetActive(false);
        InfoCircle circle = p.AddComponent<InfoCircle>();
        circle.bg = bg;
        circle.listSlotObj = new GameObject[0];
        var list = new List<InfoSlot>();
        for (int i = 0; i < entries.Length; i++)
        {
            float a = Mathf.PI / 2 - i * 2 * Mathf.PI / entries.Length;
            GameObject s = Obj(entries[i].type.ToString() + entries[i].level, p.transform, Mathf.Cos(a) * 0.8f, Mathf.Sin(a) * 0.8f);
            InfoSlot slot = s.AddComponent<InfoSlot>();
            slot.slotType = entries[i].type;
            slot.slotLevel = entries[i].level;
            EntryParts(s, out slot.lockIcon, out slot.uiIconDisable, out slot.bgPrice, out slot.uiPrice, out slot.tick);
            slot.controller = circle;
            slot.iconLarge = Sprite.Create(s.name);
            list.Add(slot);
        }
        circle.listSlot = list.ToArray();
        return p;
    }
}
