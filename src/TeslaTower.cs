/*
 * Runs a tower that keeps one target, chosen as the enemy in range with the highest PathIndex, and
 * fires chained lightning bullets whose count and extra damage come from its two skill levels.
 */
using UnityEngine;

public class TeslaTower : TowerBase
{
    EnemyBase target;
    public Transform AttackPoint;
    public Animator anim;

    public GameObject aura;


    public override void Attack()
    {
        base.Attack();
        if (target == null || target.IsDeath())
        {
            // A new target is picked only when the current one is missing or dead, and DoUpdate
            // also drops it once it leaves AttackRange.
            target = FindNeastEnemy();
        }

        if (target != null)
        {
            anim.Play("attack");
        }
    }


    void AttackAct()
    {
        Transform newBullet = MyPool.SpawnObj("Bullets", "LightningBullet", AttackPoint.position, Quaternion.identity);
        // Example: skill level 2 gives 1 + 2 * 2 = 5 bullets.
        int numBullet = 1 + Skill1 * 2;

        float percentDamage = 0;
        if (Skill2 > 0)
        {
            percentDamage = GameData.GetTowerSkillData(Constant.TOWER_SKILL.TESLA, 2).value[skill2 - 1];
        }

        newBullet.GetComponent<LightningBullet>().Init(GetDamage(), target, numBullet, percentDamage);
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (target != null && !AttackRange.listEnemy.Contains(target))
        {
            target = null;
        }
    }

    public EnemyBase FindNeastEnemy()
    {
        int maxPath = 0;
        EnemyBase furthestEnemy = null;
        for (int i = 0; i < AttackRange.listEnemy.Count; i++)
        {
            // The strict comparison keeps the first of any tied enemies and skips enemies whose
            // PathIndex is 0 or less.
            if (AttackRange.listEnemy[i].PathIndex() > maxPath && !AttackRange.listEnemy[i].IsDeath())
            {
                maxPath = AttackRange.listEnemy[i].PathIndex();
                furthestEnemy = AttackRange.listEnemy[i];
            }
        }
        return furthestEnemy;
    }
}
