/*
 * Drives a homing projectile: Init stores a target, damage and an optional body, and each frame
 * Update eases it toward the target. Within 0.1 units, OnCompleted deals damage, stuns the target,
 * spawns an optional effect and returns the projectile to its pool.
 */
using UnityEngine;

public class Drill : MonoBehaviour {
	public float velocity;
	public string explosionEff;
	public string poolName;
	public string sfx;

	int damage;
	EnemyBase target;
	UnitBody body;

	public void Init(EnemyBase pTarget, int pDamage, UnitBody abody = null) {
		target = pTarget;
		damage = pDamage;
		body = abody;
		if(target == null) {
			Deactive();
			return;
		}
	}

	void Update() {
		// Each frame covers deltaTime*6 of the remaining gap (0.1 at 60 fps), so the projectile
		// slows as it closes in.
		transform.position = Vector3.Lerp(transform.position, target.transform.position, Time.deltaTime*6);
		if (Vector2.Distance(transform.position, target.transform.position) <= 0.1f) {
			OnCompleted();
		}
	}

	public virtual void OnCompleted() {
		target.TakeDamage(damage, SoundText.TEXT.POW, 0, body);
		target.InitStun(1);
		if (explosionEff != string.Empty) {
			MyPool.SpawnObj(poolName, explosionEff, transform.position, Quaternion.identity);
		}
		Deactive();
	}

	void Deactive() {
		if(gameObject.activeInHierarchy) {
			MyPool.DespawnObj(poolName, transform);
		}
	}
}
