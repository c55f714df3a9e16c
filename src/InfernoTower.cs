/*
 * Runs an inferno tower each frame through DoUpdate. It holds one target: the living, in-range
 * enemy with the smallest PointDistance. Each frame it aims the plasma beam at that target, sets
 * the beam to the right length, and deals damage in 0.2 second ticks. Skill1 switches on that many
 * ball beams, and Skill2 spawns a portal at the target about every ten seconds. When isMax is set,
 * Init starts both skills at level 3. OnEnable clears both timers.
 */
using UnityEngine;

public class InfernoTower : TowerBase
{
    private EnemyBase target;
    public Transform AttackPoint;
    public Transform plasma;
    public EnemyBase Target
    {
        get { return target; }
    }

    private float attackTime;

    private float timeTeleport;

    public BallBeam[] ballBeams;

    /// <summary>
    /// Both timers start again from zero each time the object is enabled.
    /// </summary>
    private void OnEnable()
    {
        attackTime = 0;
        timeTeleport = 0f;
    }
    public bool isMax = false;
    /// <summary>
    /// Runs the base setup first, so the isMax override of both skill levels to 3 wins over
    /// whatever base Init sets.
    /// </summary>
    public override void Init()
    {
        base.Init();
        if (isMax)
        {
            Skill1 = 3;
            Skill2 = 3;
        }
    }
    public override void DoUpdate()
    {
        if(IsReady() && AttackRange.listEnemy.Count > 0)
        {
            Attack();
        }
        if (target == null)
        {
            target = FindNeastEnemy();
        }
        if(target != null)
        {
            // The target is dropped when it is dead or no longer in the attack range. The damage
            // timer resets, so the new target waits a full 0.2 seconds before its first tick.
            if(target.IsDeath() || !AttackRange.listEnemy.Contains(target))
            {
                target = FindNeastEnemy();
                attackTime = 0;
            }
            if (target != null)
            {
                // The angle is negated and used as the beam's X rotation, with a fixed 90 degree Y
                // turn. The beam length is the exact distance from AttackPoint to the enemy's
                // centre, so the beam ends on the target.
                float angle = -Constant.GetAngel(AttackPoint.position, target.centerPoint.position);
                plasma.localEulerAngles = Vector3.right * angle + Vector3.up * 90f;
                plasma.GetComponent<Forge3D.F3DBeam>().MaxBeamLength = Vector2.Distance(AttackPoint.position, target.centerPoint.position);
                attackTime += Time.deltaTime;

                //tấn công kẻ địch
                if(attackTime > 0.2f)
                {
                    // Subtracting 0.2 instead of zeroing keeps the leftover time, so a long frame
                    // does not lose part of a tick. Damage per tick is GetDamage divided by five
                    // times the battle fire rate, truncated to int. For example, 100 damage at
                    // fire rate 2 gives (int)(100 / 10) = 10 per tick.
                    attackTime -= 0.2f;
                    target.TakeDamage((int)(GetDamage() / (data.GetBattleFirerate() * 5f)), SoundText.TEXT.ZEEE, 1f, null);
                }
            }
        }
        if(Skill1 > 0)
        {
            // Switches on the first Skill1 entries of ballBeams. This loop only turns beams on.
            for (int i = 0; i < Skill1; i++)
            {
                ballBeams[i].gameObject.SetActive(true);
            }
        }
        if(Skill2 > 0)
        {
            // The timer only grows while no portal spawns. A spawn needs both more than 10 seconds
            // and a target. Without a target the timer keeps running, so a portal opens as soon as
            // a target appears.
            if(timeTeleport > 10f && target != null)
            {
                Transform portal = MyPool.SpawnObj("Effects", "Portal", target.transform.position, Quaternion.Euler(Vector3.right * 30f));
                portal.GetComponent<TeleportPortal>().Init(2 + skill2);
                timeTeleport = 0f;
            }
            else
            {
                timeTeleport += Time.deltaTime;
            }
        }
        // The beam is visible only while a target is held.
        plasma.gameObject.SetActive(target != null);
    }

    public override void Attack()
    {
        base.Attack();
    }
    public EnemyBase FindNeastEnemy()
    {
        // Starts at 1000, so only enemies with a PointDistance below 1000 can be chosen. The
        // strict comparison keeps the earlier list entry on a tie. Returns null when no living
        // enemy qualifies.
        int distMin = 1000;
        EnemyBase enemyNeast = null;
        for (int i = 0; i < AttackRange.listEnemy.Count; i++)
        {
            if (AttackRange.listEnemy[i].PointDistance() < distMin && !AttackRange.listEnemy[i].IsDeath())
            {
                distMin = AttackRange.listEnemy[i].PointDistance();
                enemyNeast = AttackRange.listEnemy[i];
            }
        }
        return enemyNeast;
    }
}
