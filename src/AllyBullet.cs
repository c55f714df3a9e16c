/*
 * Projectile that flies straight to where an enemy's centre point was at launch, damages it on
 * arrival, spawns an explosion from poolName and returns itself to that pool.
 */
using UnityEngine;

public class AllyBullet : MonoBehaviour
{
    public float velocity;
    public string explosionEff;
    public string poolName;
    public string sfx;
    private int damage;

    private EnemyBase target;

    UnitBody body;

    public void Init(EnemyBase pTarget, int pDamage, UnitBody abody = null)
    {
        target = pTarget;
        damage = pDamage;
        if (target == null)
        {
            Deactive();
            return;
        }
        else
        {
            body = abody;
            float distance = Vector2.Distance(transform.position, target.centerPoint.position);
            // Duration is distance divided by velocity, so the speed stays constant: 3 units at
            // velocity 6 takes 0.5 seconds. The end point is fixed at launch and does not follow
            // the enemy.
            LeanTween.move(gameObject, target.centerPoint.position, distance / velocity).setOnComplete(OnMoveDone);
        }
    }

    public virtual void OnMoveDone()
    {
        target.TakeDamage(damage, SoundText.TEXT.KEEE, 0f, body);
        MyPool.SpawnObj(poolName, explosionEff, transform.position, Quaternion.identity);
      
        Deactive();
    }


    private void Deactive()
    {
        // Despawns only while active, so a bullet already back in the pool is not despawned twice.
        if (gameObject.activeInHierarchy)
            MyPool.DespawnObj(poolName, transform);
    }
}
