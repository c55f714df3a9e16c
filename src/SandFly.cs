/*
 * Runs a flying enemy that drops to the ground on death. Its sprite falls over 0.3 s, its blood
 * puddle appears after the same delay, and Init restores the raised sprite offset for reuse.
 */
using UnityEngine;

public class SandFly : EnemyBase {

	protected override void OnChangeState ()
	{
		base.OnChangeState ();

		if (State == STATE.DEATH) {
			LeanTween.moveLocalY (anim.gameObject, -0.08f, 0.3f).setEase (LeanTweenType.easeInQuad);
		}
	}

	public override void Init (string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true)
	{
		base.Init (pathName, aData, index, includeCoin);
		// Undoes the death drop to -0.08 so a reused instance flies again.
		anim.transform.localPosition = new Vector3 (0.07f, 0.5f, 0);
	}


	public override void SpawnBlood(){
		// The delay matches the 0.3 s fall, so the puddle appears where the body lands.
		Invoke("Blood", 0.3f);

	}

	protected override void DeathSound ()
	{
		SoundManager.PlaySound ("bird");
	}

	void Blood(){
		var t = MyPool.SpawnObj ("Effects", "Fx_BloodPuddle", transform.position, Quaternion.Euler(Vector3.right * 35));
		var main = t.GetComponent<ParticleSystem> ().main;
		main.startSize = 0.25f;
		// A small green puddle, tilted 35° about X to lie on the ground.
		main.startColor = new Color (0,0.78f,0.16f,0.6f);
	}
}
