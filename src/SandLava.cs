/*
 * Runs a pooled lava patch. Trigger enter and exit keep a list of the bodies standing in it. Every
 * half second it damages them, and it returns itself to the pool three seconds after being
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class SandLava : MonoBehaviour {

	public List<UnitBody> listEnemy;

	float tickTime;
	public int damage = 100;

	void OnEnable()
	{
		Invoke ("Deactive", 3.0f);
	}

	void Start () {
		listEnemy = new List<UnitBody> ();
	}

	void Deactive(){
		// The active check stops a repeat despawn. Clearing the list means a reused patch does not
		// hit bodies from its last placement.
		if (gameObject.activeInHierarchy) {
			listEnemy.Clear ();
			MyPool.DespawnObj ("World1", transform);
		}
	}
	
	// Update is called once per frame
	void Update () {
		tickTime += Time.deltaTime;
		if (tickTime > 0.5f) {
			// Subtracting instead of zeroing keeps leftover time, so ticks stay every 0.5 s on
			// average.
			tickTime -= 0.5f;
			for (int i = 0; i < listEnemy.Count; i++) {
				// Scorpions and the current boss take no damage. All other bodies take the full
				// damage each tick.
				if((listEnemy[i].tag == "Enemy" || listEnemy[i].tag == "Boss")
					&&((listEnemy[i].GetComponent<EnemyBase>().enemyType == EnemyData.ENEMY_TYPE.SAND_SCOP)
						||(listEnemy[i].gameObject == SandBoss.instance.gameObject)))
				{
					continue;
				}
				listEnemy [i].TakeDamage (damage, 0, null);
			}
		}
	}


	protected void OnTriggerEnter2D(Collider2D col)
	{
		var body = col.GetComponent<UnitBody> ();
		if (body != null){
			if (!listEnemy.Contains (body)) {
				listEnemy.Add (body);
			}
		}
	}

	protected void OnTriggerExit2D(Collider2D col)
	{
		var body = col.GetComponent<UnitBody> ();
		if (body != null){
			if (listEnemy.Contains (body)) {
				listEnemy.Remove (body);
			}
		}
	}
}
