using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Area blast of shells, missiles and shock waves: Init damages every enemy within radius at
/// once and may stun them. The pooled object is returned by its AutoDespawn.
/// </summary>
public class Explosion : MonoBehaviour
{
    public float radius = 0.5f;

    /// <summary>
    /// With isStun, every enemy hit is also stunned for stunTime seconds: 0.5 on the 30% roll of
    /// canon level 5 (as HammerTower), 1 on the ground-bounce roll, 2 for CaptainLeo's shock wave.
    /// Without isStun, stunTime is unused.
    /// </summary>
    public void Init(int damage, bool isStun = false, float stunTime = 1f)
    {
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, radius);
        List<EnemyBase> listHit = new List<EnemyBase>();
        for (int i = 0; i < cols.Length; i++)
        {
            EnemyBase enemy = cols[i].GetComponent<EnemyBase>();
            // An enemy with several colliders is hit once.
            if (enemy != null && !listHit.Contains(enemy))
            {
                listHit.Add(enemy);
                enemy.TakeDamage(damage, SoundText.TEXT.MAX, 0);
                if (isStun)
                {
                    enemy.InitStun(stunTime);
                }
            }
        }
    }
}
