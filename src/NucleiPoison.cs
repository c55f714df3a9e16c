using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slow cloud left by a poison bullet: enemies inside are slowed to percent of their speed until
/// they leave or the cloud ends slowDuration seconds after Init and goes back to the "Bullets"
/// pool.
/// </summary>
public class NucleiPoison : MonoBehaviour
{
    public List<EnemyBase> listEnemy;
    public float percent = 0.5f;

    void Start()
    {
        listEnemy = new List<EnemyBase>();
    }

    public void Init(float slowDuration)
    {
        CancelInvoke("Deactive");
        Invoke("Deactive", slowDuration);
    }

    void Deactive()
    {
        // Only enemies this cloud slowed are released.
        for (int i = 0; i < listEnemy.Count; i++)
        {
            listEnemy[i].CancelSlow();
        }
        listEnemy.Clear();
        MyPool.DespawnObj("Bullets", transform);
    }

    protected void OnTriggerEnter2D(Collider2D col)
    {
        EnemyBase enemy = col.GetComponent<EnemyBase>();
        if (enemy != null && !listEnemy.Contains(enemy))
        {
            enemy.InitSlow(percent);
            listEnemy.Add(enemy);
        }
    }

    protected void OnTriggerExit2D(Collider2D col)
    {
        EnemyBase enemy = col.GetComponent<EnemyBase>();
        if (enemy != null && listEnemy.Contains(enemy))
        {
            enemy.CancelSlow();
            listEnemy.Remove(enemy);
        }
    }
}
