using UnityEngine;

/// <summary>
/// Hero with the drone Pipi. Skill slots: 0 Pipi's gun level, 1 Pipi heals the value each second
/// once health falls below the timeSpawn fraction, 2 fusion strike (Pipi joins Tin and the enemy
/// takes the value), 3 evasion, 4 flat damage bonus. The value at level-1 of each skill is used.
/// </summary>
public class Tin : HeroUnit
{
    public Pipi pipi;
    public Transform flyPoint;
    public Transform healPoint;

    /// <summary>
    /// Set once Tin has died in this level, even if he revived since.
    /// </summary>
    public bool IsDie;

    private EnemyBase fusionTarget;

    public override void Init(bool pisHire = false, int hireLevel = -1)
    {
        base.Init(pisHire, hireLevel);
        if (skillLevel[3] > 0)
        {
            body.evasion = data.heroSkills[3].value[skillLevel[3] - 1];
        }
        int gunLevel = 0;
        if (skillLevel[0] > 0)
        {
            gunLevel = (int)data.heroSkills[0].value[skillLevel[0] - 1];
        }
        int healValue = 0;
        if (skillLevel[1] > 0)
        {
            healValue = (int)data.heroSkills[1].value[skillLevel[1] - 1];
        }
        pipi.Init(gunLevel, skillLevel[1], healValue);
    }

    public override int GetDamage()
    {
        int dmg = data.GetDamage(level);
        if (skillLevel[4] > 0)
        {
            dmg += (int)data.heroSkills[4].value[skillLevel[4] - 1];
        }
        return dmg;
    }

    public override void AttackRange()
    {
        base.AttackRange();
        if (rangeTarget != null)
        {
            rangeTarget.TakeDamage(GetDamage(), SoundText.TEXT.KEEE, 0, body);
        }
    }

    /// <summary>
    /// The enemy Tin is fighting: the one he holds, else the one he shares.
    /// </summary>
    public EnemyBase GetTarget()
    {
        if (_target != null)
        {
            return _target;
        }
        return subTarget;
    }

    /// <summary>
    /// The nearest living flying enemy that can be targeted, or null.
    /// </summary>
    public EnemyBase GetFlyUnit()
    {
        EnemyBase nearest = null;
        float minDistance = float.MaxValue;
        for (int i = 0; i < WaveManager.Instance.listEnemies.Count; i++)
        {
            EnemyBase enemy = WaveManager.Instance.listEnemies[i];
            if (enemy.unitType == EnemyBase.UNIT_TYPE.AIR && !enemy.IsDeath() && enemy.canFind)
            {
                float dis = Vector2.Distance(enemy.transform.position, model.position);
                if (dis < minDistance)
                {
                    nearest = enemy;
                    minDistance = dis;
                }
            }
        }
        return nearest;
    }

    /// <summary>
    /// Pipi asks only when the heal skill is learned.
    /// </summary>
    public bool LowHP()
    {
        return body.Health < body.healthMax * data.heroSkills[1].timeSpawn[skillLevel[1] - 1];
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (skillLevel[2] > 0)
        {
            float cooldown = data.heroSkills[2].timeSpawn[skillLevel[2] - 1];
            if (skillTimeCount[2] < cooldown)
            {
                skillTimeCount[2] += Time.deltaTime;
            }
            else if (State == STATE.ATTACK && GetTarget() != null)
            {
                skillTimeCount[2] -= cooldown;
                fusionTarget = GetTarget();
                State = STATE.SKILL3;
                anim.Play("skill3");
                pipi.Fusion();
                Invoke("BackToIdle", 2f);
            }
        }
    }

    /// <summary>
    /// Animation event of "skill3": the fused strike.
    /// </summary>
    public void FusionAttack()
    {
        if (fusionTarget != null && !fusionTarget.IsDeath())
        {
            fusionTarget.TakeDamage((int)data.heroSkills[2].value[skillLevel[2] - 1], SoundText.TEXT.POW, 0, body);
        }
    }

    void BackToIdle()
    {
        fusionTarget = null;
        pipi.State = Pipi.STATE.MOVE;
        if (State == STATE.SKILL3)
        {
            State = STATE.IDLE;
        }
    }

    protected override void OnDeath()
    {
        IsDie = true;
        base.OnDeath();
    }
}
