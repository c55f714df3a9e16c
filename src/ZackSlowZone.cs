/*
 * Area that slows enemies for five seconds after Init. Each enemy entering the enabled collider is
 * slowed by the given value and tracked, and its slow is lifted when it leaves; Deactive lifts all
 * remaining slows and disables the collider.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZackSlowZone : MonoBehaviour
{
    public List<EnemyBase> listEnemy;
    public ParticleSystem eff;

    private float value;

    // Use this for initialization
    private void Start()
    {
        listEnemy = new List<EnemyBase>();
    }

    public void Init(float percent)
    {
        value = percent;
        GetComponent<Collider2D>().enabled = true;
        eff.Play();
        // Each Init schedules its own Deactive, so a second Init within five seconds is cut short
        // by the first timer.
        Invoke("Deactive", 5f);
    }

    private void Deactive()
    {
        for (int i = 0; i < listEnemy.Count; i++)
        {
            listEnemy[i].CancelSlow();
        }
        GetComponent<Collider2D>().enabled = false;
        eff.Stop();
        listEnemy.Clear();
    }

    protected void OnTriggerEnter2D(Collider2D col)
    {
        EnemyBase enemy = col.GetComponent<EnemyBase>();
        if (enemy != null)
        {
            enemy.InitSlow(value);
            listEnemy.Add(enemy);
        }
    }

    protected void OnTriggerExit2D(Collider2D col)
    {
        EnemyBase enemy = col.GetComponent<EnemyBase>();
        // Only enemies recorded on entry get CancelSlow.
        if (enemy != null && listEnemy.Contains(enemy))
        {
            enemy.CancelSlow();
            listEnemy.Remove(enemy);
        }
    }
}
