// Host side of the heroes: the prefab of every hero the hero room and the map let the player pick
// (Resources "Heroes/TYPE"), the pools of what their skills spawn, and the reinforcements.
using System;
using System.Linq;
using Forge3D;
using PathologicalGames;
using UnityEngine;

public static partial class Level
{
    /// <summary>
    /// Registers every hero as Resources "Heroes/TYPE" and what the heroes' skills and the
    /// reinforcements spawn: the pools "HONNER", "CAPTAIN_LEO" and "NOVA", the buff zone's effect
    /// and the reinforcements (what they share with the towers comes with the tower pools).
    /// </summary>
    public static void Heroes()
    {
        foreach (HeroData.HERO_TYPE t in Enum.GetValues(typeof(HeroData.HERO_TYPE)))
            Resources.Register("Heroes/" + t, HeroPrefab(t));

        PoolManager.Pools["Effects"].Add(EffectPrefab("BuffZone", 30f).transform);
        PoolManager.Pools["Bullets"].Add(SoliderPointPrefab().transform);

        Drill drill = Engine.NewPrefab("Drill").AddComponent<Drill>();
        drill.poolName = "HONNER";
        drill.explosionEff = "";
        PoolManager.Pools.Create("HONNER").Add(drill.transform);

        SpawnPool leo = PoolManager.Pools.Create("CAPTAIN_LEO");
        leo.Add(PoolEffect("LeoHit", "CAPTAIN_LEO").transform);
        leo.Add(Blast("LeoExplosion", "CAPTAIN_LEO", 0.5f));
        foreach (string n in new[] { "LeoBullet", "LeoBulletSkill3" })
        {
            GameObject b = Engine.NewPrefab(n);
            b.AddComponent<SpriteRenderer>();
            AllyBullet ab = b.AddComponent<AllyBullet>();
            ab.velocity = 6f;
            ab.poolName = "CAPTAIN_LEO";
            ab.explosionEff = "LeoHit";
            leo.Add(b.transform);
        }
        GameObject shell = Engine.NewPrefab("LeoBoom");
        shell.AddComponent<SpriteRenderer>();
        shell.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        CanonBoom cb = shell.AddComponent<CanonBoom>();
        cb.tMax = 0.5f;
        cb.g = 10f;
        cb.listImg = new[] { Sprite.Create("LeoBoom") };
        cb.poolName = "CAPTAIN_LEO";
        cb.effects = "LeoExplosion";
        leo.Add(shell.transform);

        MegaTone robot = AllyUnit<MegaTone>(Engine.NewPrefab("MegaTone"), 0.2f);
        robot.anim = ClipAnim("anim", robot.transform, robot.gameObject, "idle", ("melee_attack", "MeleeAttack"));
        PoolManager.Pools.Create("NOVA").Add(robot.transform);
    }

    /// <summary>The prefab of a hero with the parts its class's skills use; ADA and MINER, with no class of their own, are a plain melee HeroUnit.</summary>
    public static GameObject HeroPrefab(HeroData.HERO_TYPE type)
    {
        switch (type)
        {
            case HeroData.HERO_TYPE.ZACK:
                return ZackPrefab();
            case HeroData.HERO_TYPE.HONNER:
                Honner h = Hero<Honner>(type, Constant.ATTACK_TYPE.MELEE, ("Dam", "ActiveSkill"));
                h.down = Hidden("down", h.transform).AddComponent<Animator>();
                h.up = Hidden("up", h.transform).AddComponent<Animator>();
                h.upPoint = Obj("upPoint", h.up.transform, 0.3f, 0f);
                h.rockEff = Hidden("rock", h.transform);
                h.rockEff.AddComponent<ParticleSystem>();
                GameObject trap = AddTrigger(Hidden("trap", h.transform), 0.5f);
                trap.AddComponent<HonnerTrap>();
                h.honnerTrap = trap.AddComponent<Animator>();
                return h.gameObject;
            case HeroData.HERO_TYPE.CAPTAIN_LEO:
                CaptainLeo leo = Hero<CaptainLeo>(type, Constant.ATTACK_TYPE.RANGE, ("skill1", "Skill1"), ("frezee", "FrezeeShoot"), ("skill2", "Skill2"));
                leo.attackPoint = leo.skill5Point = Obj("attackPoint", leo.model, 0.3f, 0.2f).transform;
                leo.muzzle = leo.attackPoint.gameObject.AddComponent<ParticleSystem>();
                return leo.gameObject;
            case HeroData.HERO_TYPE.NOVA:
                return Hero<Nova>(type, Constant.ATTACK_TYPE.RANGE).gameObject;
            case HeroData.HERO_TYPE.TIN:
                Tin tin = Hero<Tin>(type, Constant.ATTACK_TYPE.RANGE, ("skill3", "FusionAttack"));
                tin.flyPoint = Obj("flyPoint", tin.model, -0.3f, 0.5f).transform;
                tin.healPoint = Obj("healPoint", tin.model, 0f, 0.2f).transform;
                Pipi pipi = tin.pipi = Obj("pipi", tin.transform).AddComponent<Pipi>();
                pipi.controller = tin;
                pipi.shadow = Obj("shadow", pipi.transform).transform;
                pipi.pipiPoint = Obj("pipiPoint", tin.model, 0.2f, 0.3f).transform;
                pipi.healEff = Hidden("healBeam", pipi.transform).AddComponent<F3DBeam>();
                return tin.gameObject;
            case HeroData.HERO_TYPE.PODI:
                return Hero<Podi>(type, Constant.ATTACK_TYPE.RANGE, ("skill2", "WaterWave")).gameObject;
            default:
                return Hero<HeroUnit>(type, Constant.ATTACK_TYPE.MELEE).gameObject;
        }
    }

    /// <summary>
    /// ZACK: a gunner with a muzzle, the buff zone of skill 3 (layer 18 with a kinematic
    /// Rigidbody2D of its own, so it meets the allies' bodies on layer 8 and no enemy root) and
    /// the slow zone of skill 4.
    /// </summary>
    public static GameObject ZackPrefab()
    {
        Zack z = Hero<Zack>(HeroData.HERO_TYPE.ZACK, Constant.ATTACK_TYPE.RANGE, ("buff", "buff"));
        z.meleeSfx = "zack_melee";
        z.rangeSfx = "zack_shoot";
        z.muzzle = Obj("muzzle", z.anim.transform, 0.3f, 0.1f).AddComponent<Animator>();
        GameObject buff = AddTrigger(Obj("buffZone", z.model), 1f);
        buff.layer = 18;
        buff.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        z.buffZone = buff.AddComponent<BuffZone>();
        CircleCollider2D zone = AddTrigger(Obj("slowZone", z.transform), 1f).GetComponent<CircleCollider2D>();
        zone.enabled = false;
        z.zone = zone.gameObject.AddComponent<ZackSlowZone>();
        z.zone.eff = zone.gameObject.AddComponent<ParticleSystem>();
        return z.gameObject;
    }

    /// <summary>
    /// A hero: the T script on the root; the model (layer 8) walks (PolyNavAgent) and carries the
    /// UnitBody and the tap collider, with a foot collider under it (root, model and foot tagged
    /// "Hero"); the animator under the model plays the attacks and the given skill clips;
    /// targetPoint holds the BarrackRange that finds enemies.
    /// </summary>
    static T Hero<T>(HeroData.HERO_TYPE type, Constant.ATTACK_TYPE attack, params (string state, string ev)[] skills) where T : HeroUnit
    {
        GameObject p = Engine.NewPrefab(type.ToString());
        GameObject model = Obj("model", p.transform);
        GameObject foot = Obj("foot", model.transform);
        foreach (GameObject go in new[] { p, model, foot })
            go.tag = "Hero";
        model.layer = foot.layer = 8;
        model.AddComponent<CircleCollider2D>().radius = 0.25f;
        foot.AddComponent<CircleCollider2D>().radius = 0.1f;
        GameObject target = AddTrigger(Obj("targetPoint", p.transform), 1f);
        target.AddComponent<BarrackRange>();
        T h = p.AddComponent<T>();
        h.heroType = type;
        h.attackType = attack;
        h.model = model.transform;
        h.body = Body(model, model);
        h.pathFinding = model.AddComponent<PolyNavAgent>();
        h.anim = ClipAnim("anim", model.transform, p, "idle", new[] { ("melee_attack", "MeleeAttack"), ("range_attack", "AttackRange") }.Concat(skills).ToArray());
        h.targetPoint = target.transform;
        h.selected = Hidden("selected", model.transform);
        h.icon = Sprite.Create(type.ToString());
        h.sound_move = h.sound_touch = "";
        return h;
    }

    /// <summary>
    /// "SoliderPoint", the reinforcements: two soldiers around the point, sharing one range that
    /// finds enemies.
    /// </summary>
    public static GameObject SoliderPointPrefab()
    {
        GameObject p = Engine.NewPrefab("SoliderPoint");
        BarrackRange range = AddTrigger(Obj("range", p.transform), 1f).AddComponent<BarrackRange>();
        SoliderPoint sp = p.AddComponent<SoliderPoint>();
        sp.soliders = new SoliderUnit[2];
        for (int i = 0; i < 2; i++)
        {
            SoliderUnit u = AllyUnit<SoliderUnit>(Obj("solider" + i, p.transform), 0.15f);
            u.anim = ClipAnim("anim", u.transform, u.gameObject, "stand", ("danh", "tancong"));
            u.controller = range;
            u.defaultPoint = Obj("point" + i, p.transform, 0.4f * i - 0.2f, 0f).transform;
            sp.soliders[i] = u;
        }
        return p;
    }

    /// <summary>An ally's own parts on go: tag "soldier", layer 8, its collider and UnitBody (no Rigidbody2D), and its T script.</summary>
    public static T AllyUnit<T>(GameObject go, float radius) where T : Component
    {
        go.tag = "soldier";
        go.layer = 8;
        go.AddComponent<CircleCollider2D>().radius = radius;
        Body(go, go);
        return go.AddComponent<T>();
    }

    /// <summary>An animator on a new child whose clips call their event on receiver half-way through and end in next.</summary>
    public static Animator ClipAnim(string name, Transform parent, GameObject receiver, string next, params (string state, string ev)[] clips)
    {
        GameObject go = Obj(name, parent);
        Animator anim = go.AddComponent<Animator>();
        anim.runtimeAnimatorController = new RuntimeAnimatorController();
        foreach (var (state, ev) in clips)
            AddClip(go, receiver, state, ev, next);
        return anim;
    }

    /// <summary>A blank effect of pool that goes back there after time seconds.</summary>
    public static GameObject PoolEffect(string name, string pool, float time = 0.6f)
    {
        GameObject p = EffectPrefab(name, time);
        p.GetComponent<AutoDespawn>().Poolname = pool;
        return p;
    }

    /// <summary>An effect of pool whose Explosion hits once, on Init, the enemies within radius.</summary>
    static Transform Blast(string name, string pool, float radius)
    {
        GameObject p = PoolEffect(name, pool);
        p.AddComponent<Explosion>().radius = radius;
        return p.transform;
    }
}
