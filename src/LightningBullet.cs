using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tesla bolt: strikes its target, then jumps every jumpTime seconds to the nearest enemy within
/// jumpRange not struck yet, numBullet strikes in all, and goes back to the "Bullets" pool.
/// </summary>
public class LightningBullet : MonoBehaviour
{
    public float jumpRange = 1f;
    public float jumpTime = 0.1f;

    /// <summary>
    /// percentDamage is the Tesla skill 2 value: the chance, 0 to 1, that a strike breaks the
    /// enemy's armor.
    /// </summary>
    public void Init(int damage, EnemyBase target, int numBullet, float percentDamage)
    {
        StartCoroutine(Strike(damage, target, numBullet, percentDamage));
    }

    IEnumerator Strike(int damage, EnemyBase target, int numBullet, float percentDamage)
    {
        List<EnemyBase> listStruck = new List<EnemyBase>();
        EnemyBase current = target;
        for (int i = 0; i < numBullet && current != null; i++)
        {
            transform.position = current.centerPoint.position;
            listStruck.Add(current);
            current.TakeDamage(damage, SoundText.TEXT.ZEEE);
            if (Constant.HasChance(percentDamage))
            {
                current.InitShock();
            }
            current = FindNext(listStruck);
            yield return new WaitForSeconds(jumpTime);
        }
        MyPool.DespawnObj("Bullets", transform);
    }

    /// <summary>
    /// Hidden (canFind off) and dead enemies are skipped.
    /// </summary>
    EnemyBase FindNext(List<EnemyBase> listStruck)
    {
        EnemyBase next = null;
        float min = jumpRange;
        List<EnemyBase> listEnemies = WaveManager.Instance.listEnemies;
        for (int i = 0; i < listEnemies.Count; i++)
        {
            if (listStruck.Contains(listEnemies[i]) || listEnemies[i].IsDeath() || !listEnemies[i].canFind)
            {
                continue;
            }
            float distance = Vector2.Distance(listEnemies[i].transform.position, transform.position);
            if (distance <= min)
            {
                min = distance;
                next = listEnemies[i];
            }
        }
        return next;
    }
}
