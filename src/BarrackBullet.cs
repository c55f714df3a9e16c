/*
 * Short-range bullet that turns toward an enemy's centre point, tweens there in 0.1 seconds,
 * damages the enemy and returns to its pool. With no target, it despawns at once.
 */
using UnityEngine;

public class BarrackBullet : MonoBehaviour
{

    private int damage;
    private EnemyBase target;
    private string eff = string.Empty;
    public string poolName = "Bullets";
    public void Init(int pDamage, EnemyBase pTarget, string effectName = "Pow")
    {
        damage = pDamage;
        target = pTarget;
        eff = effectName;
        if (target != null)
        {
            Vector3 targetPos = target.centerPoint.position;

            float angel = Constant.GetAngel(transform.position, targetPos);
            transform.localEulerAngles = Vector3.forward * angel;

            LeanTween.move(gameObject, targetPos, 0.1f).setOnComplete(() =>
           {
               Attacked();
           });
        }
        else
        {
            Deactive();
        }
    }

    public void Attacked()
    {
        if (target != null)
        {
            target.TakeDamage(damage);
        }
        Deactive();
    }

    void Deactive()
    {
        // The explosion always comes from the Bullets pool, even when poolName differs, and it
        // also spawns on the no-target path.
        MyPool.SpawnObj("Bullets", "BarrackBulletExplosion", transform.position, Quaternion.identity);
        MyPool.DespawnObj(poolName, transform);
    }
}
