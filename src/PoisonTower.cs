/*
 * Tower that fires homing poison bullets. With skill 1, it prefers the living, not yet poisoned
 * enemy with the highest PathIndex, and it falls back to the nearest enemy in range. Skill 1 also
 * makes the bullets poisonous. Skill 2 adds a slow effect to one shot whenever a 15-second timer,
 * counted down in DoUpdate, has run out. DoUpdate attacks when the tower is ready and enemies are
 * in range, and it drops the target once the target leaves range.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class PoisonTower : TowerBase
{
    EnemyBase target;
    public Transform AttackPoint;
    float timeSlow = 15;

    public override void Attack()
    {
        base.Attack();
        if (Skill1 > 0)
        {
            target = FindNeastEnemyPoison();
        }
        if (target == null || target.IsDeath())
        {
            target = Constant.FindNearestEnemy(AttackRange.listEnemy);
        }

        if (target != null)
        {
            int damage = GetDamage();
            // From archer level 5, each shot has a 20% chance of double damage.
            if (GameManager.instance.archerLevel >= 5)
            {
                if (Constant.HasChance(0.2f))
                {
                    damage *= 2;
                }
            }
            Transform aBullet = MyPool.SpawnObj("Bullets", "PoisonBullet0", AttackPoint.position, Quaternion.identity);
            if (Skill1 > 0)
            {
                // Poisoned bullets use speed 3 and poison damage 100. Their duration comes from
                // skill 1 data indexed by level, so Skill1 1 reads value[0].
                aBullet.GetComponent<PoisonBullet>().Init(target.transform, 3, damage, 100, GameData.GetTowerSkillData(Constant.TOWER_SKILL.POSION, 1).value[Skill1 - 1]);
            }
            else
            {
                aBullet.GetComponent<PoisonBullet>().Init(target.transform, 3, damage);
            }
            if (Skill2 > 0 && timeSlow <= 0)
            {
                // InitSlow runs after Init, which would otherwise clear the slow flag. The timer
                // then restarts at 15 seconds.
                aBullet.GetComponent<PoisonBullet>().InitSlow(GameData.GetTowerSkillData(Constant.TOWER_SKILL.POSION, 2).value[Skill2 - 1]);
                timeSlow = 15;
            }
        }
    }

    public override void DoUpdate()
    {
        if (IsReady())
        {
            if (AttackRange.listEnemy.Count > 0)
            {
                Attack();
            }
        }

        if (Skill2 > 0 && timeSlow > 0)
        {
            timeSlow -= Time.deltaTime;
        }

        if (target != null && !AttackRange.listEnemy.Contains(target))
        {
            target = null;
        }
    }

    public EnemyBase FindNeastEnemyPoison()
    {
        int maxPath = 0;
        EnemyBase target = null;
        for (int i = 0; i < AttackRange.listEnemy.Count; i++)
        {
            // maxPath starts at 0, so an enemy at path index 0 is never picked. On equal indices,
            // the first enemy in the list is kept. The method returns null if no enemy qualifies.
            if (AttackRange.listEnemy[i].PathIndex() > maxPath 
                && !AttackRange.listEnemy[i].IsDeath()
                && !AttackRange.listEnemy[i].IsPoison())
            {
                maxPath = AttackRange.listEnemy[i].PathIndex();
                target = AttackRange.listEnemy[i];
            }
        }
        return target;
    }
}
