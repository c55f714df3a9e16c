using UnityEngine;

/// <summary>
/// Water hero. Skill slots: 0 flat health bonus, 1 water wave hitting every enemy in range for the
/// value (timeSpawn is its cooldown), 2 the wave also stuns for the value in seconds, 3 reflect
/// (fraction), 4 flat damage bonus. The value at level-1 of each skill is used.
/// </summary>
public class Podi : HeroUnit
{
    /// <summary>
    /// Set once Podi has died in this level, even if he revived since.
    /// </summary>
    public bool IsDie;

    public override void Init(bool pisHire = false, int hireLevel = -1)
    {
        base.Init(pisHire, hireLevel);
        int health = data.GetHealth(level);
        if (skillLevel[0] > 0)
        {
            health += (int)data.heroSkills[0].value[skillLevel[0] - 1];
        }
        body.Init(gameObject, body.damage, data.fireRate, health, data.velocity, data.GetArmor(level));
        if (skillLevel[3] > 0)
        {
            body.ReflectDamage = data.heroSkills[3].value[skillLevel[3] - 1];
        }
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
            rangeTarget.TakeDamage(GetDamage(), SoundText.TEXT.POW, 0, body);
        }
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (skillLevel[1] > 0)
        {
            float cooldown = data.heroSkills[1].timeSpawn[skillLevel[1] - 1];
            if (skillTimeCount[1] < cooldown)
            {
                skillTimeCount[1] += Time.deltaTime;
            }
            else if (State == STATE.ATTACK)
            {
                skillTimeCount[1] -= cooldown;
                State = STATE.SKILL2;
                anim.Play("skill2");
                Invoke("BackToIdle", 1.5f);
            }
        }
    }

    /// <summary>
    /// Animation event of "skill2": the wave hits every living enemy in range.
    /// </summary>
    public void WaterWave()
    {
        int damage = (int)data.heroSkills[1].value[skillLevel[1] - 1];
        for (int i = barrackRange.listEnemy.Count - 1; i >= 0; i--)
        {
            EnemyBase enemy = barrackRange.listEnemy[i];
            if (enemy.IsDeath())
            {
                continue;
            }
            enemy.TakeDamage(damage, SoundText.TEXT.MAX, 0, body);
            if (skillLevel[2] > 0)
            {
                enemy.InitStun(data.heroSkills[2].value[skillLevel[2] - 1]);
            }
        }
    }

    void BackToIdle()
    {
        if (State == STATE.SKILL2)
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
