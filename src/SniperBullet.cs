/*
 * A sniper shot that turns toward its target's center, tweens there in 0.1 seconds and then deals
 * damage, optionally spawning an explosion, before returning to the Bullets pool with an impact
 * effect. With no target it ends at once.
 */
using UnityEngine;

public class SniperBullet : MonoBehaviour
{
	private int damage;
	private Transform target;
	private float velocity;
	private bool isExplosion;
	private bool isDeadlyShot;
	private bool isCrit;
	private int explosionDamage;
	public void Init (Transform aTarget, float pvelocity, int pdamage, bool pisDeadlyShot, bool pisCrit)
	{
		target = aTarget;
		velocity = pvelocity;
		damage = pdamage;

		if (target != null) {
			var center = target.GetComponent<EnemyBase> ().centerPoint.position;

			var angle = Constant.GetAngel (transform.position, center);
			transform.localEulerAngles = Vector3.forward * angle;

			LeanTween.move (gameObject, center, 0.1f).setOnComplete (() => {
				Attacked ();	
			});
		} else {
			Deactive ();
		}
		// Init clears the explosion flag, so InitExplosion must be called after Init for it to
		// take effect.
		isExplosion = false;
		isCrit = pisCrit;
		isDeadlyShot = pisDeadlyShot;
	}

	public void InitExplosion (int _explosionDamage)
	{
		isExplosion = true;
		explosionDamage = _explosionDamage;
	}

	void Update ()
	{
		
	}

	public void Attacked ()
	{
		if (target != null) {
			float percentHeadShot = 0;
			// From archer level 4 a 10% headshot chance is passed into TakeDamage; the floating
			// text is HEAD for deadly shots, CRIT for critical ones and KEEE otherwise.
			if (GameManager.instance.archerLevel >= 4) {
				percentHeadShot = 0.1f;
			}
			SoundText.TEXT textType = SoundText.TEXT.KEEE;
			if (isDeadlyShot) {
				textType = SoundText.TEXT.HEAD;
			} else if (isCrit) {
				textType = SoundText.TEXT.CRIT;
			}
			target.GetComponent<EnemyBase> ().TakeDamage (damage, textType, percentHeadShot);
		}

		if (isExplosion) {
			var explosion = MyPool.SpawnObj ("Bullets", "SniperBulletExplosion", transform.position);
			explosion.GetComponent<Explosion> ().Init (explosionDamage);
			SoundManager.PlaySound ("sniper_explosion");
		}
		Deactive ();
	}

	void Deactive ()
	{
		MyPool.SpawnObj ("Bullets", "SniperBulletImpact", transform.position);
		MyPool.DespawnObj ("Bullets", transform);
	}
}
