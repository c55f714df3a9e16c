/*
 * Slows each enemy that enters its trigger by percent and lifts the slow when that enemy leaves,
 * keeping the affected enemies in listEnemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlowZone : MonoBehaviour
{

	public List<EnemyBase> listEnemy;
	public float percent = 0.3f;
	// Use this for initialization
	void Start ()
	{
		listEnemy = new List<EnemyBase> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	protected void OnTriggerEnter2D (Collider2D col)
	{
		var enemy = col.GetComponent<EnemyBase> ();
		if (enemy != null) {
			enemy.InitSlow (percent);
			listEnemy.Add (enemy);
		}
	}

	protected void OnTriggerExit2D (Collider2D col)
	{
		var enemy = col.GetComponent<EnemyBase> ();
		// Only enemies that this zone slowed have their slow cancelled.
		if (enemy != null && listEnemy.Contains(enemy)) {
			enemy.CancelSlow ();
			listEnemy.Remove (enemy);
		}
	}
}
