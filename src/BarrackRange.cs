/*
 * Trigger area that keeps a list of the enemies currently inside it, each listed at most once, for
 * its owner to pick targets from.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarrackRange : MonoBehaviour {
    public List<EnemyBase> listEnemy;

    void Start() {
        //using fast layer enemy
        gameObject.layer = 18;

        listEnemy = new List<EnemyBase>();
    }
    protected void OnTriggerEnter2D(Collider2D col) {
        //if enter a flying unit
        EnemyBase enemy = col.GetComponent<EnemyBase>();
        // For colliders on layer 19, the EnemyBase is read from the parent object instead. Enter
        // and exit both do this, so the same enemy is added and later removed.
        if (col.gameObject.layer == 19) {
            enemy = col.transform.parent.GetComponent<EnemyBase>();
        }

        if (enemy != null) {
            if (!listEnemy.Contains(enemy)) {
                listEnemy.Add(enemy);
            }
        }
    }

    protected void OnTriggerExit2D(Collider2D col) {
        EnemyBase enemy = col.GetComponent<EnemyBase>();
        if (col.gameObject.layer == 19) {
            enemy = col.transform.parent.GetComponent<EnemyBase>();
        }

        if (enemy != null) {
            if (listEnemy.Contains(enemy)) {
                listEnemy.Remove(enemy);
            }
        }
    }
}
