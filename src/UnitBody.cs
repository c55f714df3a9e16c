/*
 * Holds a unit's combat stats, health and timed status effects, and turns incoming hits into
 * health changes. Init registers the body in the static listBody, sets its stats and clears
 * effects. TakeDamage and CalculateDamage share one armor formula. The Init* methods add entries
 * to listEffect, which Update ticks each frame and removes when their timers run out. Poison and
 * Bleed deal their damage through TakeDamage, so evasion, shield and the regeneration reset apply
 * to them too. Health changes rescale healthBar and raise OnChangeHeart, and a controller tagged
 * Hero is told of hits through SendMessage("OnAttacked").
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitBody : MonoBehaviour
{
    /// <summary>
    /// Shared registry of bodies: each is added once in Init and removed again when it is disabled
    /// or destroyed.
    /// </summary>
    public static List<UnitBody> listBody;
    /// <summary>
    /// Each Init* method checks Contains before adding, so an effect appears here at most once;
    /// Update ticks these entries and TakeDamage reads them.
    /// </summary>
    public List<Constant.EFFECTS> listEffect;
    public GameObject controller;
    /// <summary>
    /// poisonEff, bleedEff, flameEff and frozenEff are shown and hidden in place. armorBreakEff and
    /// shiekdEff hold pooled objects that are spawned while their effect lasts and set to null
    /// otherwise.
    /// </summary>
    public GameObject poisonEff;
    public GameObject stunEff;
    public GameObject bleedEff;
    public GameObject flameEff;
    public GameObject frozenEff;
    public GameObject armorBreakEff;
    public GameObject shiekdEff;
    public Transform healthBar;

    [NonSerialized]
    public int damage;
    [NonSerialized]
    public float fireRate;
    [NonSerialized]
    public int healthMax;
    public bool canRengeration = true;
    [NonSerialized]
    public float armor = 0;

    [NonSerialized]
    public float speed = 0;
    [NonSerialized]
    public float evasion = 0;
    [NonSerialized]
    public float damageExchance = 0;
    float reflectDamage = 0;
    /// <summary>
    /// Fraction of the incoming pre-armor damage that TakeDamage sends back to fromBody; 0 turns it
    /// off.
    /// </summary>
    public float ReflectDamage
    {
        get { return reflectDamage; }
        set { reflectDamage = value; }
    }

    public System.Action OnChangeHeart;
    int health = 0;
    public int Health
    {
        get { return health; }
        set
        {
            // The comparison uses the raw value, so setting -5 while health is 0 still clamps to
            // 0, rescales the bar and raises OnChangeHeart.
            if (health != value)
            {
                health = Mathf.Min(value, healthMax);
                health = Mathf.Max(0, health);
                // The bar's x scale is the health fraction, for example 30 of 120 gives 0.25.
                healthBar.localScale = new Vector3(Mathf.Max(0, (float)health / (float)healthMax), 1, 1);
                if (OnChangeHeart != null)
                    OnChangeHeart();
            }
        }
    }

    float timePoison;
    float timeStun;
    float timeBleed;
    float timeFlame;
    float timeFrozen;
    float timeReneration;
    float timeDoubleHit;
    float timeArmorDestroy;
    float timeBuff;
    float timeShield;

    float timePoisonCount = 0;
    int poisonDamage = 0;
    float timeBleedCount = 0;
    Transform buffEff;
    /// <summary>
    /// Added to armor in the damage reduction while DAMAGE_UP lasts, and reset to 0 when it ends.
    /// </summary>
    public float buffValue;
    // Use this for initialization
    public void Init(GameObject control, int _damage, float _fireRate, int _healthMax, float _speed,float _armor)
    {
        controller = control;
        if (listBody == null)
            listBody = new List<UnitBody>();
        if (!listBody.Contains(this))
            listBody.Add(this);
        damage = _damage;
        fireRate = _fireRate;
        // healthMax must be assigned before Health, because the setter clamps to healthMax; with
        // the old max still set, a larger new value would be cut down.
        healthMax = _healthMax;
        Health = healthMax;
        speed = _speed;
        armor = _armor;
        // The bar is set directly because the setter skips all work when health already equals
        // healthMax, as with a reused body that is still at full health.
        healthBar.localScale = new Vector3(1, 1, 1);
        healthBar.parent.gameObject.SetActive(true);
        if (listEffect == null)
            listEffect = new List<Constant.EFFECTS>();
        listEffect.Clear();
        // Pooled effect objects left from an earlier use go back to the Effects pool, so a reused
        // body starts with none.
        if (armorBreakEff != null)
        {
            MyPool.DespawnObj("Effects", armorBreakEff.transform);
            armorBreakEff.SetActive(false);
            armorBreakEff = null;
        }
        if (shiekdEff != null)
        {
            MyPool.DespawnObj("Effects", shiekdEff.transform);
            shiekdEff.SetActive(false);
            shiekdEff = null;
        }
        if (buffEff != null)
        {
            MyPool.DespawnObj("Effects", buffEff);
            buffEff = null;
        }

        poisonEff.SetActive(false);
        stunEff.SetActive(false);
        bleedEff.SetActive(false);
        flameEff.SetActive(false);
        frozenEff.SetActive(false);

        timeReneration = 0;
        timeDoubleHit = 0;
        timeArmorDestroy = 0;
        timeBuff = 0;
        buffValue = 0;
        timeShield = 0;
        timeFrozen = 0;
    }

    /// <summary>
    /// Leaves the registry and returns the buff zone object to the pool.
    /// </summary>
    void OnDisable()
    {
        if (listBody != null)
            if (listBody.Contains(this))
                listBody.Remove(this);
        if (buffEff != null)
        {
            MyPool.DespawnObj("Effects", buffEff);
            buffEff = null;
        }
    }

    private void OnDestroy()
    {
        if (listBody != null && listBody.Contains(this))
            listBody.Remove(this);
    }
    public void Revive()
    {
        Health = healthMax;
        healthBar.localScale = new Vector3(1, 1, 1);
        healthBar.parent.gameObject.SetActive(true);

    }
    /// <summary>
    /// Drops health to 0 without any evasion, shield or armor check, then hides the bar.
    /// </summary>
    public void InstantKill(UnitBody fromBody = null)
    {
        Health = 0;
        if (Health <= 0)
        {
            Health = 0;
            healthBar.parent.gameObject.SetActive(false);
        }
        if (controller.tag == "Hero")
            controller.SendMessage("OnAttacked");
    }
    /// <summary>
    /// Order matters: a regeneration reset, then evasion (shows MISS and ends), then shield
    /// (absorbs everything), then armor. Example: damage 100, armor 0.4, no buff, ignoreArmor 0.5:
    /// ac = 0.2, so 80 is dealt; with POISON ac = 0.1, so 90.
    /// </summary>
    public void TakeDamage(int damage, float ignoreArmor = 0f, UnitBody fromBody = null)
    {

        // A hit restarts the wait that Update's regeneration needs before it heals.
        timeReneration = 0;
        if (Constant.HasChance(evasion))
        {
            var dText = MyPool.SpawnObj("Effects", "SoundText", transform.position + Vector3.up * 0.5f).GetComponent<SoundText>();
            dText.Init(SoundText.TEXT.MISS, transform.position + Vector3.up * 0.5f);
            return;
        }
        if (listEffect.Contains(Constant.EFFECTS.SHIELD))
            return;
        if (listEffect.Contains(Constant.EFFECTS.DOUBLE_HIT))
            damage *= 2;
        // Armor plus buff is capped at 1, so with ignoreArmor between 0 and 1 a hit never heals
        // through the reduction.
        float reductionPhys = Mathf.Min(1, armor + buffValue);
        if (listEffect.Contains(Constant.EFFECTS.POISON))
            reductionPhys /= 2;
        float ac = reductionPhys * (1 - ignoreArmor);
        if (listEffect.Contains(Constant.EFFECTS.ARMOR_DESTROY) || listEffect.Contains (Constant.EFFECTS.FREEZE))
            ac = 0;
        int d = Mathf.FloorToInt(damage * (1 - ac));
        // On a successful damageExchance roll, the floored damage is added instead; the setter
        // still clamps it to healthMax.
        if (damageExchance > 0 && Constant.HasChance(damageExchance))
            Health += d;
        else
            Health -= d;
        if (Health <= 0)
        {
            Health = 0;
            healthBar.parent.gameObject.SetActive(false);
        }
        // The reflection uses the doubled but pre-armor damage, so 100 with ReflectDamage 0.3
        // sends back 30. The attacker takes it through its own evasion, shield and armor, and
        // because no fromBody is passed it cannot bounce back.
        if (fromBody != null && ReflectDamage > 0)
            fromBody.TakeDamage((int)(damage * ReflectDamage));
		if(controller.tag == "Hero")
				controller.SendMessage ("OnAttacked");
    }

    /// <summary>
    /// Runs the same formula as TakeDamage but changes no health, effects or timers. Because the
    /// evasion roll is made fresh, two calls with the same input can return different results.
    /// </summary>
    public int CalculateDamage(int damage, float ignoreArmor)
    {
        if (Constant.HasChance(evasion))
            return 0;
        if (listEffect.Contains(Constant.EFFECTS.SHIELD))
            return 0;
        if (listEffect.Contains(Constant.EFFECTS.DOUBLE_HIT))
            damage *= 2;
        float reductionPhys = Mathf.Min(1, armor + buffValue);
        if (listEffect.Contains(Constant.EFFECTS.POISON))
            reductionPhys /= 2;
        float ac = reductionPhys * (1 - ignoreArmor);
        if (listEffect.Contains(Constant.EFFECTS.ARMOR_DESTROY) || listEffect.Contains(Constant.EFFECTS.FREEZE))
            ac = 0;
        return Mathf.FloorToInt(damage * (1 - ac));
     }
     void Update()
    {
        if (canRengeration)
        {
            if (Health < healthMax && Health > 0)
            {
                timeReneration += Time.deltaTime;
                // Healing starts once the timer passes 11 seconds without a hit. Subtracting 1
                // instead of resetting makes further heals follow about once a second, each
                // healthMax / 5 in integer division, for example 20 for a max of 100.
                if (timeReneration > 10 && timeReneration > 11)
                {
                    timeReneration--;
                    Health = Mathf.Min(healthMax, Health + healthMax / 5);
                }
            }
        }


        // Durations: ARMOR_DESTROY lasts 5 seconds counted up, FREEZE, DAMAGE_UP and SHIELD count
        // their timers down, BURN lasts 0.3 s, DOUBLE_HIT 0.2 s and BLEED 3 s.
        for (int i = 0; i < listEffect.Count; ++i)
        {
            switch (listEffect[i])
            {
                case Constant.EFFECTS.POISON:
                    Poison();
                    break;
                case Constant.EFFECTS.DOUBLE_HIT:
                    DoubleHit();
                    break;
                case Constant.EFFECTS.ARMOR_DESTROY:
                    // The armor-break visual is spawned once per application and placed 0.1 above
                    // the body's origin.
                    if (armorBreakEff == null)
                    {
                        armorBreakEff = MyPool.SpawnObj("Effects", "Eff_ArmorDestroy", transform).gameObject;
                        armorBreakEff.transform.localPosition = Vector3.zero + Vector3.up * .1f;
                    }
                    timeArmorDestroy += Time.deltaTime;
                    if (timeArmorDestroy > 5)
                    {
                        listEffect.Remove(Constant.EFFECTS.ARMOR_DESTROY);
                        timeArmorDestroy = 0;
                        if (armorBreakEff != null)
                        {
                            MyPool.DespawnObj("Effects", armorBreakEff.transform);
                            armorBreakEff = null;
                        }
                    }
                    break;
                case Constant.EFFECTS.BURN:
                    Burn();
                    break;
                case Constant.EFFECTS.FREEZE:
                    // Counts down the time set by InitFreeze; frozenEff is shown every frame while
                    // the freeze lasts.
                    timeFrozen -= Time.deltaTime;
                    frozenEff.SetActive(true);
                    if (timeFrozen <= 0)
                    {
                        listEffect.Remove(Constant.EFFECTS.FREEZE);
                        timeFrozen = 0;
                        frozenEff.SetActive(false);
                    }
                    break;
                case Constant.EFFECTS.BLEED:
                    Bleed();
                    break;
                case Constant.EFFECTS.DAMAGE_UP:
                    // When the buff time runs out, the buff zone is returned and buffValue drops
                    // to 0, so armor goes back to its base value.
                    timeBuff -= Time.deltaTime;
                    if (timeBuff <= 0)
                    {
                        if (buffEff != null)
                            MyPool.DespawnObj("Effects", buffEff);
                        buffEff = null;
                        listEffect.Remove(Constant.EFFECTS.DAMAGE_UP);
                        buffValue = 0;
                    }
                    break;
                case Constant.EFFECTS.SHIELD:
                    // The shield lasts 5 seconds from InitShield, after which its pooled object is
                    // returned.
                    timeShield -= Time.deltaTime;
                    if (timeShield <= 0)
                    {
                        MyPool.DespawnObj("Effects", shiekdEff.transform);
                        shiekdEff = null;
                        listEffect.Remove(Constant.EFFECTS.SHIELD);
                        timeShield = 0;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Only FREEZE is cleared here; all other effects keep running.
    /// </summary>
    public void ClearEffects()
    {
        if (listEffect.Contains(Constant.EFFECTS.FREEZE))
        {
            listEffect.Remove(Constant.EFFECTS.FREEZE);
            timeFrozen = 0;
            frozenEff.SetActive(false);
        }
    }

    /// <summary>
    /// Deals 2% of healthMax rounded each second with ignoreArmor 1, which makes ac 0, so armor is
    /// skipped but evasion and shield still apply. Example: healthMax 500 gives 10 per tick.
    /// InitBleed restarts the 3-second window.
    /// </summary>
    void Bleed()
    {
        timeBleed += Time.deltaTime;
        timeBleedCount += Time.deltaTime;
        if (timeBleedCount > 1)
        {
            timeBleedCount -= 1;
            TakeDamage(Mathf.RoundToInt(healthMax * 0.02f), 1);
        }

        if (timeBleed >= 3)
        {
            listEffect.Remove(Constant.EFFECTS.BLEED);
            timeBleed = 0;
            timeBleedCount = 0;
            bleedEff.SetActive(false);
        }
    }

    /// <summary>
    /// BURN deals no damage itself; it only shows flameEff for about 0.3 seconds, and InitFire
    /// restarts that window.
    /// </summary>
    void Burn()
    {
        flameEff.SetActive(true);

        timeFlame += Time.deltaTime;
        if (timeFlame > 0.3f)
        {
            listEffect.Remove(Constant.EFFECTS.BURN);
            timeFlame = 0;
            flameEff.SetActive(false);
        }
    }

    /// <summary>
    /// While DOUBLE_HIT lasts, TakeDamage doubles incoming damage; each InitDoubleDamageTake
    /// restarts the 0.2-second window.
    /// </summary>
    void DoubleHit()
    {
        timeDoubleHit += Time.deltaTime;
        if (timeDoubleHit > 0.2f)
        {
            listEffect.Remove(Constant.EFFECTS.DOUBLE_HIT);
            timeDoubleHit = 0;
        }
    }

    //ADD EFFECT
    public void InitPoison(int _poisonDamage, float time)
    {
        poisonDamage = _poisonDamage;
        timePoison = time;
        if (!listEffect.Contains(Constant.EFFECTS.POISON))
            listEffect.Add(Constant.EFFECTS.POISON);
    }
    /// <summary>
    /// Ticks call TakeDamage with no ignoreArmor, so armor applies, halved by POISON itself.
    /// Example: poisonDamage 10 with armor 0.4 gives a reduction of 0.2 and floor(10 × 0.8) = 8 per
    /// tick.
    /// </summary>
    protected virtual void Poison()
    {
        poisonEff.SetActive(timePoison > 0);
        if (timePoison > 0)
        {
            timePoison -= Time.deltaTime;
            // timePoisonCount is not reset between poisons, so leftover fractional time carries
            // into the next one.
            timePoisonCount += Time.deltaTime;
            if (timePoisonCount >= 1)
            {
                timePoisonCount--;
                TakeDamage(poisonDamage);
            }
        }
        else if (listEffect.Contains(Constant.EFFECTS.POISON))
            listEffect.Remove(Constant.EFFECTS.POISON);
    }
    public bool IsPoison()
    {
        return listEffect.Contains(Constant.EFFECTS.POISON);
    }
    public void Regeneration()
    {
    }
    public void InitDoubleDamageTake()
    {
        if (!listEffect.Contains(Constant.EFFECTS.DOUBLE_HIT))
            listEffect.Add(Constant.EFFECTS.DOUBLE_HIT);
        timeDoubleHit = 0;
    }
    public void InitArmorDestroy()
    {
        if (!listEffect.Contains(Constant.EFFECTS.ARMOR_DESTROY))
            listEffect.Add(Constant.EFFECTS.ARMOR_DESTROY);
        timeArmorDestroy = 0;
    }
    public void InitFire()
    {
        if (!listEffect.Contains(Constant.EFFECTS.BURN))
            listEffect.Add(Constant.EFFECTS.BURN);
        timeFlame = 0;
    }
    /// <summary>
    /// Keeps the longer of the new and remaining freeze, so with 2 s left, InitFreeze(1) leaves 2
    /// s.
    /// </summary>
    public void InitFreeze(float pTime = 3f)
    {
        if (!listEffect.Contains(Constant.EFFECTS.FREEZE))
            listEffect.Add(Constant.EFFECTS.FREEZE);
        timeFrozen = Mathf.Max(pTime, timeFrozen);
    }
    /// <summary>
    /// bleedEff is turned on only at first application, while the timer restarts on every call.
    /// </summary>
    public void InitBleed()
    {
        if (!listEffect.Contains(Constant.EFFECTS.BLEED))
        {
            listEffect.Add(Constant.EFFECTS.BLEED);
            bleedEff.SetActive(true);
        }
        timeBleed = 0;
    }
    /// <summary>
    /// The value and buff zone are set only when DAMAGE_UP is not yet active. A repeat call
    /// refreshes the time but keeps the first value.
    /// </summary>
    public void InitBuff(int pTime, float value)
    {
        if(!listEffect.Contains(Constant.EFFECTS.DAMAGE_UP))
        {
            listEffect.Add(Constant.EFFECTS.DAMAGE_UP);
            buffEff = MyPool.SpawnObj("Effects", "BuffZone", transform);
            buffEff.localPosition = Vector3.zero;
            buffValue = value;
        }
            timeBuff = pTime;
    }
    /// <summary>
    /// A repeat call while shielded neither refreshes the 5 seconds nor spawns a second shield.
    /// </summary>
    public void InitShield()
    {
        if (!listEffect.Contains(Constant.EFFECTS.SHIELD))
        {
            listEffect.Add(Constant.EFFECTS.SHIELD);
            shiekdEff = MyPool.SpawnObj("Effects", "Shield", transform).gameObject;
            shiekdEff.transform.position= transform.position + Vector3.up * 0.18f;
            timeShield = 5;
        }
    }

    Transform expEff;
    /// <summary>
    /// The exp visual is spawned only while expEff is null, so repeated calls reuse the one already
    /// attached.
    /// </summary>
    public void InitExp()
    {
        if(expEff == null)
        {
            expEff = MyPool.SpawnObj("Effects", "BuffExp", transform);
            expEff.localPosition = Vector3.zero;
        }
    }

    public bool IsFreeze()
    {
        return listEffect.Contains(Constant.EFFECTS.FREEZE);
    }
}
