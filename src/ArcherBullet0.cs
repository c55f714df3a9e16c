/*
 * Homing arrow: every frame it turns toward the target and steps forward. Once within 0.1 units,
 * it deals its damage, spawns an impact effect and goes back to the Bullets pool.
 */
using UnityEngine;

public class ArcherBullet0 : MonoBehaviour
{
    private int damage;
    private Transform target;
    private float velocity;
    public void Init(Transform aTarget, float pvelocity, int pdamage)
    {
        target = aTarget;
        velocity = pvelocity;
        damage = pdamage;
    }

    void Update()
    {
        if (target != null)
        {
            float angel = Constant.GetAngel(transform.position, target.position);
            transform.localEulerAngles = Vector3.forward * angel;
            // Moves along the local right axis, which the line above pointed at the target. Each
            // step is velocity times frame time: at 10 and 60 frames per second, that is about
            // 0.17 units.
            transform.position += transform.right * Time.deltaTime * velocity;
            if (Vector2.Distance(transform.position, target.position) < 0.1f)
            {
                target.GetComponent<EnemyBase>().TakeDamage(damage, SoundText.TEXT.MAX);
                Deactive();
            }
        }
    }

    void Deactive()
    {
        MyPool.SpawnObj("Bullets", "ArcherBulletImpact0", transform.position, Quaternion.identity);
        MyPool.DespawnObj("Bullets", transform);
    }
}
