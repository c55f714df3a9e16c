/*
 * Ranged barrack unit. While idle, it picks the nearest living enemy within range, faces it and
 * plays its shooting animation every two fire-rate intervals. With skill 2, a cooldown controls a
 * five-shot burst whose bullets can crit or headshot at higher levels. With skill 3, the unit
 * explodes on death. The originalFireRate stored in Init is the base that RangeBarrackTower
 * rescales on upgrades.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RangeUnit : BarrackUnit
{
    private EnemyBase rangeTarget;
    public Transform attackPoint;
    public float originalFireRate;
    public float range = 2;
    /// <summary>
    /// Cooldown for the skill 2 burst. It counts down only while skill 2 is learned.
    /// </summary>
    public float timeAttackSkill = 8;
    public override void ReSpawn()
    {
        base.ReSpawn();
        // Respawning makes the burst available at once.
        timeAttackSkill = 0;
    }

    public override void Init(BarrackTower _controller, int _damage, float _fireRate, int _healthMax, float _speed, float armor, float timeSpawn)
    {
        base.Init(_controller, _damage, _fireRate, _healthMax, _speed, armor, timeSpawn);
        rangeTarget = null;
        originalFireRate = _fireRate;
    }

    protected override void DoUpdate()
    {
        base.DoUpdate();
        if (controller.Skill2 > 0 && timeAttackSkill > 0)
        {
            timeAttackSkill -= Time.deltaTime;
        }
    }

    protected override void OnIdle()
    {
        base.OnIdle();
        // A target that has died is dropped before a new search.
        if (rangeTarget != null && rangeTarget.IsDeath())
        {
            rangeTarget = null;
        }
        if (rangeTarget == null)
        {
            rangeTarget = FindNearestEnemy(range);
        }
        if (rangeTarget != null)
        {
            // Facing flips by rotating 180 degrees about Y. When both x positions are equal, the
            // facing is left unchanged.
            if (transform.position.x < rangeTarget.transform.position.x)
            {
                anim.transform.eulerAngles = Vector3.zero;
            }
            else if (transform.position.x > rangeTarget.transform.position.x)
            {
                anim.transform.eulerAngles = Vector3.up * 180;
            }
            float dis = Vector2.Distance(rangeTarget.transform.position, transform.position);
            if (dis <= range)
            {
                if (controller.Skill2 > 0 && timeAttackSkill <= 0)
                {
                    // The burst cooldown always comes from value[0] of skill 2 data, whatever the
                    // skill level. The normal attack timer is reset as well.
                    timeAttackSkill = GameData.GetTowerSkillData(Constant.TOWER_SKILL.ASSASSIN, 2).value[0];
                    attackTime = body.fireRate * 2;
                    anim.Play("banskill");
                    StartCoroutine(AttackSkill());
                }
                else
                {
                    attackTime -= Time.deltaTime;
                    if (attackTime <= 0)
                    {
                        // The normal shooting animation replays every two fire-rate intervals.
                        attackTime = body.fireRate * 2;
                        anim.Play("ban");
                    }
                }
            }
            else
            {
                // A target that moved out of range is dropped, and a new one is sought on the next
                // idle update.
                rangeTarget = null;
            }
        }
    }

    public override void Attack()
    {
        anim.Play("danh");
    }

    IEnumerator AttackSkill()
    {
        // The burst fires five bullets 0.1 s apart, starting 0.2 s after the burst animation
        // begins.
        yield return new WaitForSeconds(0.2f);
        for(int i = 0; i < 5; i++)
        {
            Transform aEff = MyPool.SpawnObj("Effects", "muzzle1", attackPoint);
            aEff.localPosition = Vector3.forward * -0.1f;
            aEff.localEulerAngles = Vector3.up * 180;
            Transform aBullet = MyPool.SpawnObj("Bullets", "BarrackBullet", attackPoint.position, Quaternion.identity);
            bool crit = false;
            // At skill 2 level 3, a headshot for 10 times damage is tried first. It triggers when
            // an integer from 0 to 9999 is at most 10000 times value[2]; for example, 0.05
            // succeeds on 501 of 10000 outcomes.
            if(controller.Skill2 > 2)
            {
                int  randomNum = Random.Range(0, 10000);
                if(randomNum <= 10000 * GameData.GetTowerSkillData(Constant.TOWER_SKILL.ASSASSIN, 2).value[2])
                {
                    crit = true;
                    aBullet.GetComponent<BarrackBullet>().Init(GetDamage() * 10, rangeTarget, "Headshot");
                }
            }
            // Otherwise, from level 2, a crit for 2.5 times damage rounded to an integer is tried,
            // so 10 becomes 25. A bullet that gets neither fires with plain damage.
            if (controller.Skill2 > 1 && crit == false)
            {
                int randomNum = Random.Range(0, 10000);
                if (randomNum <= 10000 * GameData.GetTowerSkillData(Constant.TOWER_SKILL.ASSASSIN, 2).value[1])
                {
                    crit = true;
                    aBullet.GetComponent<BarrackBullet>().Init(Mathf.RoundToInt(GetDamage() * 2.5f), rangeTarget, "Crit");
                }
            }
            if(!crit)
            {
                aBullet.GetComponent<BarrackBullet>().Init(GetDamage(), rangeTarget, "Pow");
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Fires one plain bullet at the current target, with a muzzle flash at the attack point.
    /// </summary>
    void AttackRanage()
    {
        Transform aEff = MyPool.SpawnObj("Effects", "muzzle1", attackPoint);
        aEff.localPosition = Vector3.forward * -0.1f;
        aEff.localEulerAngles = Vector3.up * 180;
        Transform aBullet = MyPool.SpawnObj("Bullets", "BarrackBullet", attackPoint.position, Quaternion.identity);
        aBullet.GetComponent<BarrackBullet>().Init(GetDamage(), rangeTarget, "Pow");
    }

    EnemyBase FindNearestEnemy(float range)
    {
        // The search starts at the given range and shrinks to each closer hit. The result is the
        // nearest living enemy within range, or null if there is none. On equal distance, the
        // later enemy in the list wins.
        float minRange = range;
        EnemyBase target = null;
        for (int i = 0; i < WaveManager.Instance.listEnemies.Count; i++)
        {
            if (!WaveManager.Instance.listEnemies[i].IsDeath())
            {
                float dis = Vector2.Distance(WaveManager.Instance.listEnemies[i].transform.position, transform.position);
                if (dis <= minRange)
                {
                    target = WaveManager.Instance.listEnemies[i];
                    minRange = dis;
                }
            }
        }
        return target;
    }

    public override void OnChangeState()
    {
        base.OnChangeState();
        if(State == BarrackUnit.STATE.DEATH && controller.Skill3 > 0)
        {
            // With skill 3, death spawns an explosion whose damage is the skill 3 value for its
            // level, cast to int.
            Transform aExplosion = MyPool.SpawnObj("Bullets", "CanonBoomExplosion");
            aExplosion.position = transform.position;
            aExplosion.GetComponent<Explosion>().Init((int)GameData.GetTowerSkillData(Constant.TOWER_SKILL.ASSASSIN, 3).value[controller.Skill3 -1], false, 1);
        } 
    }
}
