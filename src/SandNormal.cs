/*
 * Runs a flame-breathing enemy whose hit strikes every non-enemy body near its attack point.
 */
using UnityEngine;

public class SandNormal : EnemyBase
{
	public GameObject flame;

	protected override void Attack ()
	{
		anim.Play ("attack");
		flame.SetActive (true);
		flame.GetComponent<ParticleSystem> ().Play ();
	}

	void tancong()
	{
		for (int i = 0; i < UnitBody.listBody.Count; i++) {
			if (UnitBody.listBody [i].tag != "Boss" && UnitBody.listBody [i].tag != "Enemy") {
				// Any body without the Boss or Enemy tag that is within 0.2 units of opponentPoint
				// is hit. This can be several bodies, not only the target.
				if (Vector2.Distance (UnitBody.listBody [i].transform.position, opponentPoint.position) < 0.2f) {
					UnitBody.listBody [i].TakeDamage (enemyData.GetDamage (), 0, unitBody);
				}
			}
		}
	}
}
