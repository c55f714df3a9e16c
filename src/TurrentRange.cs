/*
 * Tracks enemies inside a 2D trigger, adding each EnemyBase once on enter and removing it on exit;
 * TowerBase reads listEnemy to decide whether to attack.
 */
using UnityEngine;
using System.Collections.Generic;

public class TurrentRange : MonoBehaviour
{
	public List<EnemyBase> listEnemy;

	// Use this for initialization
	void Start ()
	{
		listEnemy = new List<EnemyBase> ();
	}

	protected void OnTriggerEnter2D (Collider2D col)
	{
		EnemyBase enemy = col.GetComponent<EnemyBase> ();
		if (enemy != null && !listEnemy.Contains (enemy)) {
			listEnemy.Add (enemy);
		}
	}

	protected void OnTriggerExit2D (Collider2D col)
	{
		EnemyBase enemy = col.GetComponent<EnemyBase> ();
		if (enemy != null && listEnemy.Contains (enemy)) {
			listEnemy.Remove (enemy);
		}
	}
}
