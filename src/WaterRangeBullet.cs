/*
 * Projectile that tweens over 0.5 s to where its target stood at launch. It deals damage only if
 * the target is still within 0.1 units, then returns to the pool.
 */
using UnityEngine;

public class WaterRangeBullet : MonoBehaviour
{
    private int damage;
    private UnitBody target;

    public void Init(int pdamage, UnitBody pTarget)
    {
        // A null target sends the bullet straight back to the pool.
        if (pTarget == null)
        {
            Deactive();
            return;
        }
        damage = pdamage;
        target = pTarget;
        LeanTween.move(gameObject, pTarget.transform.position, 0.5f).setOnComplete(() =>
        {
            if (Vector2.Distance(transform.position, pTarget.transform.position) < 0.1f)
            {
                target.TakeDamage(damage, 0.5f);
            }
            Deactive();
        });
    }

    private void Deactive()
    {
        // Despawns only while active, so a bullet already back in the pool is not returned again.
        if (gameObject.activeInHierarchy)
        {
            MyPool.DespawnObj("World2", transform);
        }
    }
}
