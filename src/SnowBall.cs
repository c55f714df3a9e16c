using UnityEngine;

/// <summary>
/// Snowball thrown by IceBig: flies at speed to the spot its target stood on when thrown, hits
/// the target if it is still alive and within hitRange of that spot, and goes back to the
/// "World3" pool.
/// </summary>
public class SnowBall : MonoBehaviour
{
    public float speed = 3f;
    public float hitRange = 0.3f;
    private int damage;
    private UnitBody target;

    public void Init(int pDamage, Vector3 pos, UnitBody pTarget)
    {
        damage = pDamage;
        target = pTarget;
        LeanTween.move(gameObject, pos, Vector3.Distance(transform.position, pos) / speed).setOnComplete(Hit);
    }

    void Hit()
    {
        if (target.Health > 0 && Vector2.Distance(target.transform.position, transform.position) < hitRange)
        {
            target.TakeDamage(damage, 0, null);
        }
        MyPool.DespawnObj("World3", transform);
    }
}
