/*
 * Base for water enemies that switch between walking and swimming. Contacts with objects tagged
 * Water call OnInWater and OnOutWater, which set SWIM or MOVE; OnChangeState then swaps the land
 * model for the water body and adjusts evasion. The bridge callbacks share the inWater and
 * inBridge flags: entering water is ignored while on a bridge, and a swimmer reaching a bridge
 * loses its collider and targeting until it leaves.
 */
using DG.Tweening;
using UnityEngine;

public class WaterSmall : EnemyBase {
	public GameObject waterBody;

	protected bool inWater;

	protected bool inBridge;

	/// <summary>
	/// Both flags are reset and the land model is shown so a pooled instance starts dry;
	/// SpecialInit then applies per-type stats.
	/// </summary>
	public override void Init(string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true) {
		base.Init(pathName, aData, index, includeCoin);
		inWater = false;
		inBridge = false;
		anim.gameObject.SetActive(true);
		waterBody.gameObject.SetActive(false);
		GetComponent<Collider2D>().enabled = true;
		SpecialInit();
	}

	protected virtual void SpecialInit() {
		if (enemyType == EnemyData.ENEMY_TYPE.WATER_SMALL) {
			unitBody.evasion = 0.2f;
		}
	}

	/// <summary>
	/// A dead enemy still gets inWater set, so SpawnBlood skips the land puddle, but it gets no
	/// splash and no state change.
	/// </summary>
	public virtual void OnInWater() {
		if (!inBridge) {
			inWater = true;
			if (State != STATE.DEATH) {
				MyPool.SpawnObj("World2", "WaterExplode", transform.position, Quaternion.identity);
				State = STATE.SWIM;
			}
		}
	}

	/// <summary>
	/// Dropping the target makes the enemy search again after surfacing; inWater is cleared even
	/// when the state was not SWIM.
	/// </summary>
	public virtual void OnOutWater() {
		if (State == STATE.SWIM) {
			if (target != null) {
				target = null;
			}
			State = STATE.MOVE;
			MyPool.SpawnObj("World2", "WaterExplode", transform.position, Quaternion.identity);
		}
		inWater = false;
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (col.tag == "Water") {
			OnInWater();
		}
	}

	void OnTriggerExit2D(Collider2D col) {
		if (col.tag == "Water") {
			OnOutWater();
		}
	}

	public virtual void OnInBridge() {
		inBridge = true;
		if (inWater) {
			canFind = false;
			GetComponent<Collider2D>().enabled = false;
		}
	}

	public virtual void OnOutBridge() {
		inBridge = false;
		canFind = true;
		GetComponent<Collider2D>().enabled = true;
	}

	/// <summary>
	/// After SWIM, STUN keeps the land model hidden while the water body is turned off, and DEATH
	/// plays a splash instead of showing the land model.
	/// </summary>
	protected override void OnChangeState() {
		base.OnChangeState();
		if (State == STATE.SWIM) {
			anim.gameObject.SetActive(false);
			waterBody.SetActive(true);
		} else if (oldState == STATE.SWIM) {
			if (State == STATE.STUN) {
			} else if (State != STATE.DEATH) {
				anim.gameObject.SetActive(true);
			} else {
				MyPool.SpawnObj("World2", "WaterExplode", transform.position, Quaternion.identity);
			}
			waterBody.SetActive(false);
		}
		// Only WATER_SMALL changes evasion here: 0.4 while swimming and 0.2 otherwise, matching
		// SpecialInit.
		if (State == STATE.SWIM) {
			if (enemyType == EnemyData.ENEMY_TYPE.WATER_SMALL) {
				unitBody.evasion = 0.4f;
			}
		} else if (enemyType == EnemyData.ENEMY_TYPE.WATER_SMALL) {
			unitBody.evasion = 0.2f;
		}
	}

	protected override void Attack() {
		anim.Play("attack");
	}

	/// <summary>
	/// Deals the damage, while Attack only plays the animation.
	/// </summary>
	protected virtual void tancong() {
		if (target != null) {
			UnitBody body = target.GetComponent<UnitBody>();
			if (body != null) {
				body.TakeDamage(enemyData.GetDamage(), 0f, unitBody);
			}
		}
	}

	public override void SpawnBlood() {
		// No puddle is left for deaths in water or for the WATER_TINY type.
		if (!inWater && enemyType != EnemyData.ENEMY_TYPE.WATER_TINY) {
			Transform blood = MyPool.SpawnObj("Effects", "Fx_BloodPuddle", transform.position, Quaternion.Euler(Vector3.right * 35f));
			ParticleSystem.MainModule main = blood.GetComponent<ParticleSystem>().main;
			main.startSize = 0.5f;
			main.startColor = new Color(0.05f, 0.41f, 0.52f, 0.6f);
		}
	}

	public override void Teleport() {
		ParticleSystem swimParticles = waterBody.GetComponentInChildren<ParticleSystem>();
		if (swimParticles != null) {
			swimParticles.Stop();
		}
		base.Teleport();
		if (swimParticles != null) {
			swimParticles.Play();
		}
	}

	public override void Death(UnitBody aBody) {
		base.Death(aBody);
		if (enemyType == EnemyData.ENEMY_TYPE.WATER_TINY && MissionController.instance != null) {
			MissionController.instance.OnMissionAction(MissionData.MISSION_ID.KILL_MINI_SEABUG);
		}
	}
}
