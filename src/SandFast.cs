/*
 * Runs a melee sand enemy that explodes on death. The DEATH state hides its sprite and spawns an
 * explosion that carries its attack damage.
 */
using UnityEngine;

public class SandFast : EnemyBase
{

	protected override void Attack ()
	{
		anim.Play ("attack");
	}

	void tancong()
	{
		if (target != null) {
			var body = target.GetComponent<UnitBody> ();
			if (body != null) {
				body.TakeDamage (enemyData.GetDamage (), 0, unitBody);
			}
		}
	}

	protected override void OnChangeState ()
	{
		base.OnChangeState ();
		if (State == STATE.DEATH) {
			anim.gameObject.SetActive (false);
			var t = MyPool.SpawnObj ("World1", "ExplosionFast", centerPoint.position, Quaternion.identity);
			// The explosion's z is flattened to 0 so it sits on the 2D plane.
			t.position = new Vector3 (t.position.x, t.position.y, 0);
			t.GetComponent<ExplosionFast> ().Init (enemyData.GetDamage ());
		}
	}

	public override void Init (string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true)
	{
		base.Init (pathName, aData, index, includeCoin);
		// Turns the sprite object back on, because the DEATH branch turned it off and a pooled
		// instance would otherwise stay invisible when reused.
		anim.gameObject.SetActive (true);
	}

}
