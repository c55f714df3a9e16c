/*
 * Drives one controllable hero in battle. Update forwards to DoUpdate once Init has run. DoUpdate
 * runs the handler for the current STATE, then drops stale targets, detects death, advances the
 * attack cooldown and clamps the position. The hero guards a rally point (targetPoint) whose
 * BarrackRange lists nearby enemies: an idle hero takes a melee target from that list, walks to it
 * and switches to ATTACK, and a ranged hero also shoots the nearest WaveManager enemy while
 * standing at the rally point. Tapping selects the hero, and a second tap on valid ground moves
 * the rally point through the PolyNavAgent.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;
using System;

public class HeroUnit : MonoBehaviour
{
    /// <summary>
    /// Each value selects one per-frame handler in DoUpdate, but only IDLE, MOVE, ATTACK and DEATH
    /// also change animation or regeneration in OnChangeState.
    /// </summary>
    public enum STATE
    {
        IDLE,
        MOVE,
        ATTACK,
        SKILL1,
        SKILL2,
        SKILL3,
        SKILL4,
        SKILL5,
        DEATH
    }
    public HeroData.HERO_TYPE heroType;
    public Constant.ATTACK_TYPE attackType;
    public Transform model;
    public Animator anim;
    /// <summary>
    /// Rally point the hero returns to when it has no target. It also carries the BarrackRange
    /// fetched in Start, so moving it moves the area searched for melee targets.
    /// </summary>
    public Transform targetPoint;
    public GameObject selected;
    public string meleeSfx;
    public string rangeSfx;
    public Sprite icon;

    public string sound_move;
    public string sound_touch;

    /// <summary>
    /// Moves the hero on player orders, with maxSpeed set from body.speed in Init; chasing enemies
    /// uses MoveToPosition instead.
    /// </summary>
    public PolyNavAgent pathFinding;

    public UnitBody body;

    /// <summary>
    /// When true, Start calls Init itself with default arguments, so the hero runs without anything
    /// else calling Init.
    /// </summary>
    public bool autoInit = false;
    /// <summary>
    /// Support heroes take no hero info slot and ignore taps. They get the support damage bonus
    /// when that upgrade is owned and are deactivated at the end of Init.
    /// </summary>
    public bool isSupportHero;
    /// <summary>
    /// Hired heroes take their level from Init's argument, are destroyed on death instead of
    /// reviving, and never save level or exp.
    /// </summary>
    public bool isHire;

    private bool isInit = false;
    public bool IsInit
    {
        get { return isInit; }
        set { isInit = value; }
    }

    private STATE _state;
    public STATE State
    {
        get { return _state; }
        // Only a real change runs OnChangeState, so assigning the current state again does not
        // restart its animation.
        set
        {
            if (_state != value)
            {
                _state = value;
                OnChangeState();
            }
        }
    }

    protected int level = 1;
    /// <summary>
    /// Primary melee target, claimed through SetTarget(model) and released with SetTarget(null)
    /// whenever it is dropped.
    /// </summary>
    protected EnemyBase _target;
    /// <summary>
    /// Fallback melee target used when no unclaimed enemy is free. It is never claimed, so several
    /// heroes may share it.
    /// </summary>
    protected EnemyBase subTarget;
    /// <summary>
    /// Ranged target, picked from the WaveManager enemy list within rangeAttack rather than from
    /// the barrack range.
    /// </summary>
    protected EnemyBase rangeTarget;
    protected BarrackRange barrackRange;
    protected HeroData data;
    protected int exp;
    protected int[] skillLevel;
    protected float[] skillTimeCount;
    /// <summary>
    /// Seconds since the last attack. Each attack subtracts fireRate, so leftover time carries into
    /// the next cycle.
    /// </summary>
    protected float timeAttack = 0;

    public float rangeAttack = 2f;

    protected HeroInfo info;

    protected int expAcquire;
    protected int kill;
    public int Exp
    {
        get { return exp; }
    }
    public int Level
    {
        get { return level; }
    }
    public int Kill
    {
        get { return kill; }
        set { kill = value; }
    }
    public int ExpAcquire
    {
        get { return expAcquire; }
        set { expAcquire = value; }
    }

    void Start()
    {
        // Skill levels are read from saved data here and overwritten in Init for hired heroes, so
        // Start has to run before Init.
        skillLevel = new int[5];
        for (int i = 0; i < skillLevel.Length; i++)
        {
            skillLevel[i] = Constant.GetHeroSkillLevel(heroType, i);
        }

        skillTimeCount = new float[5];
        for (int i = 0; i < skillTimeCount.Length; i++)
        {
            skillTimeCount[i] = 5;
        }

        State = STATE.IDLE;

        // FindEnemy and CheckTarget both read this component's listEnemy.
        barrackRange = targetPoint.GetComponent<BarrackRange>();

        if (autoInit)
        {
            isInit = true;
            Init();
        }
    }

    public virtual void Init(bool pisHire = false, int hireLevel = -1)
    {
        isInit = true;

        isHire = pisHire;

        // Hire levels 4, 7 and 10 set every skill to level 1, 2 and 3. Any other hireLevel leaves
        // level and skills as they were; for example, Init(true) keeps level 1 and the saved
        // skills.
        if (isHire)
        {
            if (hireLevel == 4)
            {
                level = 4;
                for (int i = 0; i < skillLevel.Length; i++)
                {
                    skillLevel[i] = 1;
                }
            }
            else if (hireLevel == 7)
            {
                level = 7;
                for (int i = 0; i < skillLevel.Length; i++)
                {
                    skillLevel[i] = 2;
                }
            }
            else if (hireLevel == 10)
            {
                level = 10;
                for (int i = 0; i < skillLevel.Length; i++)
                {
                    skillLevel[i] = 3;
                }
            }
        }
        else
        {
            level = Constant.GetHeroLevel(heroType);
        }
        // Exp is read from the saved value for this hero type even when the hero is hired.
        exp = Constant.GetHeroExp(heroType);
        data = GameData.GetInstance().heroDic[heroType.ToString()];
        // Body stats come from the level-scaled HeroData entry, and LevelUp repeats this call with
        // the new level.
        body.Init(gameObject, data.GetDamage(level), data.fireRate, data.GetHealth(level), data.velocity, data.GetArmor(level));

        if (!isSupportHero)
        {
            // Binds to the first hero info slot with no controller and keeps it for selection
            // feedback.
            for (int i = 0; i < GameManager.instance.heroInfos.Length; i++)
            {
                if (GameManager.instance.heroInfos[i].controller == null)
                {
                    GameManager.instance.heroInfos[i].Init(this);
                    info = GameManager.instance.heroInfos[i];
                    break;
                }
            }

            Constant.LogAnalytics(Application.loadedLevelName, "control", heroType + "lv " + level, 0);
        }
        else
        {
            int supportUpgradeLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.SUPPORT);
            if(supportUpgradeLevel >= 1)
            {
                // The 15% bonus is truncated to an int: damage 40 becomes 46, and 45 becomes 51
                // because 6.75 is cut to 6.
                body.damage += (int)(body.damage * 0.15f);
            }

            gameObject.SetActive(false);
            Constant.LogAnalytics(Application.loadedLevelName, "control_support", heroType + "lv " + level, 0);
        }

        // Every initialized hero joins GameManager.ListHeroes, support or not.
        GameManager.instance.ListHeroes.Add(this);

        pathFinding.maxSpeed = body.speed;
    }

    public virtual void Revive()
    {
        // Re-shows the model that OnInWater hid.
        anim.gameObject.SetActive(true);

        MyPool.SpawnObj("Effects", "LevelUp", model.position, Quaternion.Euler(Vector3.forward * -62.860f));
        // A level gained while dead is applied here, which rebuilds body stats before body.Revive
        // runs.
        if (isLevelUpDeath)
        {
            isLevelUpDeath = false;
            LevelUp();
        }
        body.Revive();
        State = STATE.IDLE;
    }

    protected virtual void OnChangeState()
    {
        switch (State)
        {
            // IDLE and MOVE allow body regeneration; ATTACK and DEATH turn it off.
            case STATE.IDLE:
                anim.Play("idle");
                body.canRengeration = true;
                break;
            case STATE.MOVE:
                anim.Play("idle");
                body.canRengeration = true;
                break;
            case STATE.ATTACK:
                body.canRengeration = false;
                break;
            case STATE.DEATH:
                // Death releases the claimed enemy so another unit can pick it.
                if (_target != null)
                {
                    _target.SetTarget(null);
                    _target = null;
                }
                anim.Play("die");
                body.canRengeration = false;
                OnDeath();
                break;
        }
    }

    protected virtual void OnDeath()
    {
        // Only hired heroes are destroyed; the others stay, and OnDeathUpdate revives them.
        if (isHire)
        {
            Destroy(gameObject);
        }
    }

    public virtual void DoUpdate()
    {
        switch (State)
        {
            case STATE.IDLE:
                OnIdleUpdate();
                break;
            case STATE.ATTACK:
                OnAttackUpdate();
                break;
            case STATE.MOVE:
                OnMoveUpdate();
                break;
            case STATE.SKILL1:
                OnSkill1Update();
                break;
            case STATE.SKILL2:
                OnSkill2Update();
                break;
            case STATE.SKILL3:
                OnSkill3Update();
                break;
            case STATE.SKILL4:
                OnSkill4Update();
                break;
            case STATE.SKILL5:
                OnSkill5Update();
                break;
            case STATE.DEATH:
                OnDeathUpdate();
                break;
        }
        // Runs after the state handler, so a target that died this frame was still used once
        // before being dropped here.
        CheckTarget();

        // The state check switches to DEATH once, so pathFinding.Stop is not repeated every frame.
        if (body.Health <= 0 && State != STATE.DEATH)
        {
            State = STATE.DEATH;
            pathFinding.Stop();
        }

        // Counting stops once fireRate is reached. With fireRate 1 and 0.3 s frames, 0.9 goes to
        // 1.2 and stops; the next attack leaves 0.2.
        if (timeAttack < body.fireRate)
        {
            timeAttack += Time.deltaTime;
        }

        // Constant.MapPosition is applied to the position after all of this frame's movement.
        model.position = Constant.MapPosition(model.position);
    }

    public virtual void OnIdleUpdate()
    {
        // With no target, the hero walks back to its rally point and runs ranged logic once there.
        // It keeps scanning for melee targets even while walking.
        if (_target == null && subTarget == null)
        {
            if (MoveToPosition(targetPoint.position, 0.05f))
            {
                OnIdle();
            }

            FindEnemy();
        }
        else
        {
            // The claimed target takes priority over the shared subTarget.
            EnemyBase target = null;
            if (_target != null)
            {
                target = _target;
            }
            else
            {
                target = subTarget;
            }
            // Approaches to within 0.05 of the enemy's opponentPoint, then faces it by x and
            // enters ATTACK. Only the claimed target is told to StartFight.
            if (MoveToPosition(target.opponentPoint.position, 0.05f))
            {
                if (model.position.x < target.transform.position.x)
                {
                    anim.transform.eulerAngles = Vector3.zero;
                }
                else if (model.position.x > target.transform.position.x)
                {
                    anim.transform.eulerAngles = Vector3.up * 180;
                }

                if (_target != null)
                {
                    _target.StartFight();
                }
                State = STATE.ATTACK;
            }
        }
    }

    public virtual void OnMoveUpdate()
    {

    }

    public virtual void OnAttackUpdate()
    {
        // One melee animation plays per fireRate seconds, not one per frame.
        if (timeAttack >= body.fireRate)
        {
            timeAttack -= body.fireRate;
            OnAttackMelee();
        }
        // With no target left, the hero returns to IDLE only after the melee_attack animation has
        // ended.
        if (_target == null && subTarget == null)
        {
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("melee_attack"))
                State = STATE.IDLE;
        }
    }

    protected virtual void OnAttackMelee()
    {
        anim.Play("melee_attack");

    }


    public virtual int GetDamage()
    {
        return data.GetDamage(level);
    }

    protected virtual void MeleeAttack()
    {
        // Damages the claimed target first, else subTarget, and does nothing when both are null.
        if (_target != null)
        {
            _target.TakeDamage(GetDamage(), SoundText.TEXT.POW, 0, body);
        }
        else if (subTarget != null)
        {
            subTarget.TakeDamage(GetDamage(), SoundText.TEXT.POW, 0, body);
        }
    }

    public virtual void OnSkill1Update()
    {
    }

    public virtual void OnSkill2Update()
    {

    }

    public virtual void OnSkill3Update()
    {

    }

    public virtual void OnSkill4Update()
    {

    }

    public virtual void OnSkill5Update()
    {

    }

    float timeDeath;
    bool isLevelUpDeath;
    public float TimeDeath
    {
        get { return timeDeath; }
    }

    public virtual void OnDeathUpdate()
    {
        // The timer also runs while in water, but revival waits until OnOutWater clears isWater.
        // After 15 seconds in total, the timer resets and the hero revives.
        timeDeath += Time.deltaTime;
        if (timeDeath >= 15 && !isWater)
        {
            timeDeath = 0;
            Revive();
        }
    }

    bool isWater;
    public void OnInWater()
    {
        // Drowning kills at once: health is set to 0, the model is hidden until Revive, and
        // isWater holds back revival.
        isWater = true;

        if (State != STATE.DEATH)
        {
            body.Health = 0;
            State = STATE.DEATH;
            anim.gameObject.SetActive(false);
            MyPool.SpawnObj("World2", "WaterExplode", model.transform.position, Quaternion.identity);
        }
    }

    public void OnOutWater()
    {
        isWater = false;
    }

    public virtual void OnIdle()
    {
        // Only ranged heroes shoot here, and OnIdleUpdate calls this only after the hero reaches
        // the rally point.
        if (attackType == Constant.ATTACK_TYPE.RANGE)
        {
            if (rangeTarget != null)
            {
                // A dead target, or one whose Collider2D is disabled, is dropped so a new one is
                // searched in the same call.
                if (rangeTarget.IsDeath() || !rangeTarget.GetComponent<Collider2D>().enabled)
                {
                    rangeTarget = null;
                }
            }
            if (rangeTarget == null)
            {
                rangeTarget = FindNearestRangeEnemy(rangeAttack);
            }
            if (rangeTarget != null && timeAttack >= body.fireRate)
            {
                float dis = Vector2.Distance(rangeTarget.transform.position, model.position);
                // A kept target that has moved out of rangeAttack is dropped without firing, and
                // the cooldown is kept.
                if (dis <= rangeAttack)
                {
                    timeAttack -= body.fireRate;
                    StartAttackRange();
                }
                else
                {
                    rangeTarget = null;
                }

            }
        }
    }

    protected virtual void StartAttackRange()
    {
        // Faces the target by comparing x (yaw 0 or 180), then restarts range_attack from its
        // first frame even if it is already playing.
        if (model.position.x < rangeTarget.transform.position.x)
        {
            anim.transform.eulerAngles = Vector3.zero;
        }
        else if (model.position.x > rangeTarget.transform.position.x)
        {
            anim.transform.eulerAngles = Vector3.up * 180;
        }

        anim.Play("range_attack", 0, 0);
    }

    public virtual void AttackRange()
    {

        if (rangeTarget == null)
        {
            rangeTarget = FindNearestRangeEnemy(rangeAttack);
        }
    }

    protected virtual EnemyBase FindNearestRangeEnemy(float range)
    {
        // Starting minDistance at range limits results to enemies within range. Because of <=, a
        // later enemy at the same distance replaces an earlier one. Dead enemies and those with
        // canFind false are skipped, and null is returned when none qualify.
        float minDistance = range;
        EnemyBase nearest = null;
        for (int i = 0; i < WaveManager.Instance.listEnemies.Count; i++)
        {
            if (!WaveManager.Instance.listEnemies[i].IsDeath())
            {
                float dis = Vector2.Distance(WaveManager.Instance.listEnemies[i].transform.position, model.position);
                if (dis <= minDistance)
                {
                    if (!WaveManager.Instance.listEnemies[i].canFind)
                        continue;

                    nearest = WaveManager.Instance.listEnemies[i];
                    minDistance = dis;
                }
            }
        }
        return nearest;
    }

    void Update()
    {
        // Nothing runs until Init or autoInit has set isInit.
        if (!isInit)
            return;

        DoUpdate();
    }

    void OnEnable()
    {
        // Support heroes never listen for taps, so they cannot be selected.
        if (!isSupportHero)
            EasyTouch.On_TouchUp += EasyTouch_On_TouchUp;
    }

    void EasyTouch_On_TouchUp(Gesture gesture)
    {
        if (State == STATE.DEATH)
            return;


        // With nothing selected, a tap that hits this hero's model collider under the layer mask
        // selects it. With this hero already selected, a tap is a move order.
        if (GameManager.instance.GetSelectedUI() == null)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(gesture.position);
            pos.z = 0;

            LayerMask layer = 256;
            Collider2D[] colliders = Physics2D.OverlapCircleAll(pos, 0.01f, layer);
            bool touchedModel = false;
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].gameObject == model.gameObject)
                {
                    touchedModel = true;
                    break;
                }
            }

            if (touchedModel)
            {
                Select();

                info.Select(true);

                return;
            }

        }
        else if (GameManager.instance.GetSelectedUI() == gameObject)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(gesture.position);
            pos.z = 0;

            // A tap on a collider in the ground mask moves the rally point and deselects; scene
            // Map9 uses a different mask. A tap anywhere else spawns a Cross effect and keeps the
            // hero selected.
            LayerMask layer = 131072;
            if (Application.loadedLevelName == "Map9")
            {
                layer = 8192;
            }

            Collider2D col = Physics2D.OverlapCircle(pos, 0.01f, layer);

            if (col != null)
            {
                OnChangePosition(pos);
                Deselect();
                info.Select(false);
            }
            else
            {
                MyPool.SpawnObj("Effects", "Cross", pos, Quaternion.identity);
            }


        }

    }

    public virtual void FindEnemy()
    {
        // The first pass claims the first land enemy in range that can fight and has no target
        // yet, marking it with this hero's model.
        if (_target == null)
        {
            for (int i = 0; i < barrackRange.listEnemy.Count; i++)
            {
                if (barrackRange.listEnemy[i].unitType == EnemyBase.UNIT_TYPE.LAND && barrackRange.listEnemy[i].CanFight() && barrackRange.listEnemy[i].GetTarget() == null)
                {
                    barrackRange.listEnemy[i].SetTarget(model);
                    _target = barrackRange.listEnemy[i];
                    State = STATE.IDLE;
                    break;
                }
            }

            // Melee heroes with no free enemy fall back to any land enemy that can fight, even one
            // already engaged, without claiming it.
            if (_target == null && subTarget == null && attackType == Constant.ATTACK_TYPE.MELEE)
            {
                for (int i = 0; i < barrackRange.listEnemy.Count; i++)
                {
                    if (barrackRange.listEnemy[i].unitType == EnemyBase.UNIT_TYPE.LAND && barrackRange.listEnemy[i].CanFight() )
                    {
                        subTarget = barrackRange.listEnemy[i];
                        State = STATE.IDLE;
                        break;
                    }
                }
            }

           
        }
    }

    public void ExpGain(int value)
    {
        // The exp buff multiplies by 1.5 and truncates: 10 becomes 15, and 7 becomes 10.
        if (ButtonGameItem.instance != null && ButtonGameItem.instance.isExpBuff)
        {
            value = (int)(value * 1.5f);
        }

        expAcquire += value;
        exp += value;
        // Level rises only when exp strictly exceeds the threshold, and exp restarts at 0 after a
        // level up. At level 10, exp past the threshold raises neither event.
        if (exp > Constant.GetNextExperianceLevel(level))
        {
            if (level < 10)
            {
                level++;
                exp = 0;

                if (OnLevelUp != null)
                    OnLevelUp();

                SaveData();

                // Stats are rebuilt now if the hero is alive; a dead hero defers this to Revive
                // through isLevelUpDeath.
                if (State != STATE.DEATH)
                {
                    LevelUp();
                }
                else
                {
                    isLevelUpDeath = true;
                }
            }
        }
        else
        {
            if (OnExpGain != null)
                OnExpGain();
        }
    }

    protected virtual void LevelUp()
    {
        MyPool.SpawnObj("Effects", "LevelUp", model.position, Quaternion.Euler(Vector3.forward * -62.860f));
        MyPool.SpawnObj("Effects", "LevelUpTxt", model.position + Vector3.up * 0.5f, Quaternion.identity);
        // Rebuilding the body drops the bonus added in Init, so the support bonus is applied again
        // here.
        body.Init(gameObject, data.GetDamage(level), data.fireRate, data.GetHealth(level), data.velocity, data.GetArmor(level));
        if (isSupportHero && Constant.GetUpgradeLevel(Constant.TOWER_TYPE.SUPPORT) >= 1)
        {
            body.damage += (int)(body.damage * 0.15f);
        }
    }

    public System.Action OnExpGain;
    public System.Action OnLevelUp;

    protected virtual void OnChangePosition(Vector3 pos)
    {
        if (State != STATE.DEATH)
        {
            // Releases both targets so the hero stops chasing them. Moving targetPoint also moves
            // its BarrackRange.
            if (_target != null)
            {
                _target.SetTarget(null);
            }
            _target = null;
            subTarget = null;
            targetPoint.position = pos;
            MyPool.SpawnObj("Effects", "PointClick", pos, Quaternion.Euler(Vector3.right * -56.430f));
            anim.SetFloat("velocity", 1);
            State = STATE.MOVE;
            // OnMoveDone returns the hero to IDLE when the agent reports arrival.
            pathFinding.SetDestination(pos, OnMoveDone);
            
            if(sound_move != string.Empty)
               SoundManager.PlaySound(sound_move);
        }
    }

    public void ChangePosition(Vector3 pos)
    {
        OnChangePosition(pos);
    }

    private void OnMoveDone(bool reached)
    {
        // Only an arrival while not dead switches to IDLE and sets velocity to 0.
        if (reached && State != STATE.DEATH)
        {
            State = STATE.IDLE;
            anim.SetFloat("velocity", 0);
        }
    }

    public bool MoveToPosition(Vector3 pos, float distance)
    {
        // Moves in a straight line at body.speed units per second, not along the nav path; for
        // example, speed 2 with 0.02 s frames steps 0.04. Within distance, it snaps onto pos and
        // returns true.
        if (Vector2.Distance(model.position, pos) > distance)
        {
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("move"))
                anim.Play("move");

            Vector3 dir = pos - model.position;
            dir.Normalize();

            model.position += dir * Time.deltaTime * body.speed;
            anim.SetFloat("velocity", 1);

            if (model.position.x < pos.x)
            {
                anim.transform.eulerAngles = Vector3.zero;
            }
            else if (model.position.x > pos.x)
            {
                anim.transform.eulerAngles = Vector3.up * 180;
            }

            return false;
        }
        else
        {
            model.position = pos;
            anim.SetFloat("velocity", 0);
            return true;
        }

    }

    private void CheckTarget()
    {
        // A claimed target is released when it dies, leaves the barrack list or starts swimming.
        // subTarget was never claimed, so it is only nulled.
        if (_target != null)
        {
            if (_target.IsDeath() || !barrackRange.listEnemy.Contains(_target))
            {
                _target.SetTarget(null);
                _target = null;
            }
            else if (_target.State == EnemyBase.STATE.SWIM)
            {
                _target.SetTarget(null);
                _target = null;

            }
        }
        if (subTarget != null)
        {
            if (subTarget.IsDeath() || !barrackRange.listEnemy.Contains(subTarget))
            {
                subTarget = null;
            }
        }
    }

    public void Select()
    {
        selected.SetActive(true);
        GameManager.instance.ChangeSelectedUI(gameObject);

        // The touch sound is skipped for dead heroes and when sound_touch is empty.
        if (sound_touch != string.Empty && State != STATE.DEATH)
            SoundManager.PlaySound(sound_touch);
    }

    public void Deselect()
    {
        selected.SetActive(false);
        // Clears the global selection only if it still points at this hero.
        if (GameManager.instance.GetSelectedUI() == gameObject)
        {
            GameManager.instance.SetSelectedObj(null);
        }
    }

    void OnDisable()
    {
        // Removing a handler that was never added, as for support heroes, has no effect.
        EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
    }

    void OnDestroy()
    {
        // Progress is saved on destroy as well as on each level up.
        SaveData();
        EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
    }

    protected virtual void SaveData()
    {
        if (!isHire)
        {
            Constant.SetHeroLevel(heroType, level);
            Constant.SetHeroExp(heroType, exp);
        }
    }

    protected virtual void OnAttacked()
    {

    }


    protected virtual void InitFrezee()
    {

    }

    public virtual void InitExp()
    {
        body.InitExp();
    }

    public virtual void Deactive()
    {
        gameObject.SetActive(false);
    }

    public virtual void Active()
    {
        gameObject.SetActive(true);
    }
}
