using UnityEngine;

/// <summary>
/// Electric hero with a summoned robot. Skill slots: 0 damage bonus (fraction), 1 summons the
/// MegaTone robot with the value as its health and timeSpawn as cooldown, 2 chance to break the
/// armor of the enemy hit, 3 armor bonus, 4 evasion. The value at level-1 of each skill is used.
/// </summary>
public class Nova : HeroUnit
{
    /// <summary>
    /// The living robot, or null; the robot clears it itself when it dies.
    /// </summary>
    public MegaTone robot;

    /// <summary>
    /// Set once Nova has died in this level, even if she revived since.
    /// </summary>
    public bool IsDie;

    public override void Init(bool pisHire = false, int hireLevel = -1)
    {
        base.Init(pisHire, hireLevel);
        InitSkillStats();
    }

    /// <summary>
    /// The base level-up re-initialises the body, which drops the armor bonus.
    /// </summary>
    protected override void LevelUp()
    {
        base.LevelUp();
        InitSkillStats();
    }

    void InitSkillStats()
    {
        if (skillLevel[3] > 0)
        {
            body.armor += data.heroSkills[3].value[skillLevel[3] - 1];
        }
        if (skillLevel[4] > 0)
        {
            body.evasion = data.heroSkills[4].value[skillLevel[4] - 1];
        }
    }

    public override int GetDamage()
    {
        int dmg = data.GetDamage(level);
        if (skillLevel[0] > 0)
        {
            dmg += (int)(dmg * data.heroSkills[0].value[skillLevel[0] - 1]);
        }
        return dmg;
    }

    public override void AttackRange()
    {
        base.AttackRange();
        if (rangeTarget != null)
        {
            Hit(rangeTarget);
        }
    }

    protected override void MeleeAttack()
    {
        if (_target != null)
        {
            Hit(_target);
        }
        else if (subTarget != null)
        {
            Hit(subTarget);
        }
    }

    void Hit(EnemyBase enemy)
    {
        enemy.TakeDamage(GetDamage(), SoundText.TEXT.ZEEE, 0, body);
        if (skillLevel[2] > 0 && Constant.HasChance(data.heroSkills[2].value[skillLevel[2] - 1]))
        {
            enemy.InitShock();
        }
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (skillLevel[1] > 0 && robot == null)
        {
            // The cooldown runs only while no robot is out, and the next one comes once an enemy
            // is engaged.
            if (skillTimeCount[1] < data.heroSkills[1].timeSpawn[skillLevel[1] - 1])
            {
                skillTimeCount[1] += Time.deltaTime;
            }
            else if (State == STATE.ATTACK)
            {
                skillTimeCount[1] -= data.heroSkills[1].timeSpawn[skillLevel[1] - 1];
                SummonRobot();
            }
        }
        if (robot != null && robot.Target == null && robot.SubTarget == null)
        {
            EnemyBase enemy = FindRobotEnemy();
            if (enemy != null)
            {
                robot.Fight(enemy);
            }
        }
    }

    void SummonRobot()
    {
        Vector3 pos = model.position + anim.transform.right * 0.3f;
        robot = MyPool.SpawnObj("NOVA", "MegaTone", pos, Quaternion.identity).GetComponent<MegaTone>();
        robot.Init(GetDamage(), data.fireRate, (int)data.heroSkills[1].value[skillLevel[1] - 1], body.speed, body.armor);
        robot.Init(this, skillLevel[1]);
    }

    /// <summary>
    /// A land enemy in Nova's range that nobody holds, or failing that any land enemy that can
    /// fight.
    /// </summary>
    EnemyBase FindRobotEnemy()
    {
        EnemyBase shared = null;
        for (int i = 0; i < barrackRange.listEnemy.Count; i++)
        {
            EnemyBase enemy = barrackRange.listEnemy[i];
            if (enemy.unitType == EnemyBase.UNIT_TYPE.LAND && enemy.CanFight())
            {
                if (enemy.GetTarget() == null)
                {
                    return enemy;
                }
                if (shared == null)
                {
                    shared = enemy;
                }
            }
        }
        return shared;
    }

    protected override void OnChangePosition(Vector3 pos)
    {
        base.OnChangePosition(pos);
        if (robot != null)
        {
            robot.OnChangePosition(pos + Vector3.right * 0.3f);
        }
    }

    protected override void OnDeath()
    {
        IsDie = true;
        base.OnDeath();
    }
}
