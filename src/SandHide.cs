/*
 * Runs an enemy that travels burrowed and surfaces to fight. The MOVE state swaps its own collider
 * for the hide object's collider and blocks attacking and finding. The ATTACK state reverses the
 * colliders and finding. Only MOVE, DEATH and ATTACK change anything here.
 */
using UnityEngine;

public class SandHide : EnemyBase
{

	public GameObject hide;

	protected override void OnChangeState ()
	{
		switch (State) {
		case STATE.MOVE:
			anim.Play("down");
			hide.GetComponent<ParticleSystem> ().Play ();
			canAttack = false;
			GetComponent<Collider2D>().enabled = false;
			hide.GetComponent<Collider2D>().enabled = true;
			canFind = false;
			break;
		case STATE.DEATH:
			anim.Play( "die");
			break;
		case STATE.ATTACK:
			anim.Play( "up");
			hide.GetComponent<ParticleSystem> ().Stop ();
			GetComponent<Collider2D>().enabled = true;
			canFind = true;
			break;
		}
	}

	public override void Init (string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true)
	{
		// Repeats the MOVE setup so a freshly spawned instance starts burrowed, whatever its state
		// was before.
		base.Init (pathName, aData, index, includeCoin);

		anim.Play("down");
		hide.GetComponent<ParticleSystem> ().Play ();
		canAttack = false;
		GetComponent<Collider2D>().enabled = false;
		hide.GetComponent<Collider2D>().enabled = true;
		canFind = false;

	}



	protected override void Attack ()
	{
		anim.Play ("attack");
	}

	void tancong()
	{
		if (target != null) {
			var body = target.GetComponent<UnitBody>();
			if (body != null){
				body.TakeDamage (enemyData.GetDamage (), 0, unitBody);
			}
		}
	}
}
