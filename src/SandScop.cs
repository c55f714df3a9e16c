/*
 * Runs a scorpion that poisons whoever damages it, ignores poison itself, and counts toward a kill
 * mission on death. Its body stays while a sand boss exists so the boss can eat it.
 */
using UnityEngine;

public class SandScop : EnemyBase
{
	public int poisonDamage = 30;
	public int poisonTime = 3;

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

	protected override void OnChangeState ()
	{
		base.OnChangeState ();
	}

	/// <summary>
	/// Left empty, so poison has no effect on scorpions.
	/// </summary>
	public override void InitPoison (int damage, float time)
	{
		
	}

	public override void Death (UnitBody abody = null)
	{
		if (State != STATE.DEATH) {

			if (spawnCoin) {

				AddOil();

				if (Constant.CanSpawnGem (enemyData.price))
				{
					int value = Constant.GetGemValue (enemyData.price);
					var t = MyPool.SpawnObj ("Effects", "GemText", transform.position + Vector3.up * 0.2f, Quaternion.identity);
					t.GetComponent<GemText> ().Init (value);
					CoinManager.GetInstance().AddGem (value);
				}
			}
			State = STATE.DEATH;
			WaveManager.Instance.listEnemies.Remove (this);
			// When a boss exists, the corpse is not deactivated here. SandBoss removes it through
			// GetScop after eating it.
			if (SandBoss.instance == null) {
				Invoke ("Deactive", 2);
			}
			SpawnBlood ();
			if (MissionController.instance != null) {
				MissionController.instance.OnMissionAction (MissionData.MISSION_ID.KILL_SCOPION);
			}

		}
	}

	public override void SpawnBlood(){
		var t = MyPool.SpawnObj ("Effects", "Fx_BloodPuddle", transform.position, Quaternion.Euler(Vector3.right * 35));
		var main = t.GetComponent<ParticleSystem> ().main;
		main.startSize = 0.45f;
		main.startColor = new Color (0.45f,0.0f,0.78f,0.6f);
	}

	public override void TakeDamage (int damage, SoundText.TEXT textSfx = SoundText.TEXT.MAX, float ignoreArmor = 0, UnitBody aBody = null)
	{
		base.TakeDamage (damage, textSfx, ignoreArmor, aBody);
		// Retaliation poison (30 for 3) applies only while the scorpion survives the hit and the
		// attacker is known.
		if (IsDeath ())
			return;
		if (aBody != null) {
			aBody.InitPoison (poisonDamage,poisonTime);
		}
	}

}
