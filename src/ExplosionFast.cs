using UnityEngine;

/// <summary>
/// Blast of a SAND_FAST enemy dying: Init damages every allied unit within radius at once. The
/// pooled object is returned by its AutoDespawn.
/// </summary>
public class ExplosionFast : MonoBehaviour
{
    public float radius = 0.5f;

    public void Init(int damage)
    {
        // Backwards, so a body leaving the list during the loop skips nothing.
        for (int i = UnitBody.listBody.Count - 1; i >= 0; i--)
        {
            UnitBody body = UnitBody.listBody[i];
            if (body.tag != "Boss" && body.tag != "Enemy" && Vector2.Distance(body.transform.position, transform.position) < radius)
            {
                body.TakeDamage(damage, 0, null);
            }
        }
    }
}
