using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lightning strike set up by LightingControl: Init keeps the damage rolled there, and each time
/// the object is switched on it damages every enemy within radius, then switches itself off
/// after time seconds.
/// </summary>
public class LightningExplosion : MonoBehaviour
{
    public float radius = 0.5f;
    public float time = 0.5f;
    private int damage;

    public void Init(int pDamage)
    {
        damage = pDamage;
    }

    void OnEnable()
    {
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, radius);
        List<EnemyBase> listHit = new List<EnemyBase>();
        for (int i = 0; i < cols.Length; i++)
        {
            EnemyBase enemy = cols[i].GetComponent<EnemyBase>();
            if (enemy != null && !listHit.Contains(enemy))
            {
                listHit.Add(enemy);
                enemy.TakeDamage(damage, SoundText.TEXT.ZEEE);
            }
        }
        Invoke("Deactive", time);
    }

    void Deactive()
    {
        gameObject.SetActive(false);
    }
}
