/*
 * Collects enemies that enter its 2D trigger, teleports up to a given number of them 0.3 seconds
 * after Init, and returns itself to the Effects pool after 2 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeleportPortal : MonoBehaviour
{
    int number;

    List<EnemyBase> listEnemy;

    /// <summary>
    /// Must run before any trigger callback, because it creates the list those callbacks use.
    /// </summary>
    public void Init(int _number)
    {
        number = _number;

        listEnemy = new List<EnemyBase>();
        listEnemy.Clear();

        Invoke("Active", 0.3f);
        Invoke("Deactive", 2);
    }

    void Active()
    {
        // Enemies are taken in entry order; with number 3 and five enemies inside, only the first
        // three teleport.
        int numberOfTeleport = Mathf.Min(number, listEnemy.Count);
        for(int i = 0; i < numberOfTeleport; i++)
        {
            listEnemy[i].Teleport();
        }
    }

    void Deactive()
    {
        MyPool.DespawnObj("Effects", transform);
    }


    protected void OnTriggerEnter2D(Collider2D col)
    {
        EnemyBase monster = col.GetComponent<EnemyBase>();
        if (monster != null)
        {
            listEnemy.Add(monster);
        }
    }

    protected void OnTriggerExit2D(Collider2D col)
    {
        EnemyBase monster = col.GetComponent<EnemyBase>();
        if (monster != null && listEnemy.Contains(monster))
        {
            listEnemy.Remove(monster);
        }
    }
}
