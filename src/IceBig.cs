/*
 * Ranged enemy that plays nemxa when it starts a ranged attack; Shoot then spawns a pooled
 * snowball at shootPoint, aimed at the current ranged target's position.
 */
using UnityEngine;

public class IceBig : EnemyBase
{
    public Transform shootPoint;

    protected override void AttackRange()
    {
        base.AttackRange();
        anim.Play("nemxa", 0, 0);
    }

    //Animation event

    public void tancong()
    {
    }

    public void Shoot()
    {
        // No snowball is fired if the ranged target has been cleared by the time Shoot runs.
        if (rangeTarget != null)
        {
            Transform snowball = MyPool.SpawnObj("World3", "SnowBall", shootPoint.position, Quaternion.identity);
            snowball.GetComponent<SnowBall>().Init(enemyData.GetDamage(), rangeTarget.transform.position, rangeTarget);
        }
    }
}
