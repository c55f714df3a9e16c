/*
 * Fires a pooled bullet at its current target whenever it is ready, then rolls whether the next
 * shot will be deadly or critical. The light sprite shows that pending roll by color and fades
 * with the reload. Skill timers gate the deadly shot (skill1) and the explosion bullet (skill2).
 */
using UnityEngine;

public class SniperTower : TowerBase
{
	private EnemyBase target;
	public Transform AttackPoint;
	public SpriteRenderer light;
	public SpriteRenderer gun;
	public Sprite[] listAngle;

	private bool isDeadlyShot;
	private bool isCrit;
	private float timeHeadshot = 10;
	private float timeExplosion = 9;

	public override void Attack ()
	{
		base.Attack ();

		// The same target is kept until it dies or leaves range; then the nearest enemy is taken.
		if (target == null || target.IsDeath ()) {
			target = Constant.FindNearestEnemy (AttackRange.listEnemy);	
		}

		if (target != null) {
			SoundManager.PlaySound ("sniper_shoot");
			SetGunAngel ();
			for (int i = 0; i < gun.transform.childCount; i++) {
				// The gun child named like the current sprite plays its particle and moves
				// AttackPoint, so the bullet starts from that child's position.
				if (gun.transform.GetChild (i).name == gun.sprite.name) {
					gun.transform.GetChild (i).GetComponent<ParticleSystem> ().Play ();
					AttackPoint.position = gun.transform.GetChild (i).position;
				}
			}
			var bullet = MyPool.SpawnObj ("Bullets", "SniperBullet", AttackPoint.position);
			int damageValue = GetDamage ();
			// Deadly shots do 15 times the damage and critical shots 2.5 times; otherwise, from
			// archer level 5, a 20% chance doubles it. With 40 damage a critical hit does 100.
			if (isDeadlyShot) {
				damageValue *= 15;
			} else if (isCrit) {
				damageValue = (int)(damageValue * 2.5f);
			} else {
				if (GameManager.instance.archerLevel >= 5) {
					if (Constant.HasChance (0.2f)) {
						damageValue *= 2;
					}
				}
			}
			bullet.GetComponent<SniperBullet> ().Init (target.transform, 7, damageValue, isDeadlyShot, isCrit);
			if (skill2 > 0) {
				if (timeExplosion <= 0) {
					bullet.GetComponent<SniperBullet> ().InitExplosion ((int)GameData.GetTowerSkillData (Constant.TOWER_SKILL.SNIPER, 2).value [skill2 - 1]);
					timeExplosion = 9;
				}
			}
		}
		isDeadlyShot = false;
		isCrit = false;
		// One roll from 0 to 9999 serves both checks: with a skill value of 0.1 a deadly shot
		// needs 1000 or less, and 500 or less, about 5%, makes the next shot critical.
		int roll = Random.Range(0, 10000);
		if (skill1 > 0) {
			if (timeHeadshot < 0) {
				if (roll <= 10000f * GameData.GetTowerSkillData (Constant.TOWER_SKILL.SNIPER, 1).value [skill1 - 1]) {
					isDeadlyShot = true;
					timeHeadshot = 10f;
				}
			}
		}

		if (roll <= 500) {
			isCrit = true;
		}
	}

	public override void DoUpdate ()
	{
		if (IsReady () && AttackRange.listEnemy.Count > 0) {
			Attack ();
		}

		// Alpha is the share of the reload left: a fire rate of 2 and a timeCount of 0.5 give 255
		// × 0.75, about 191.
		byte alpha = (byte)(255f * (data.GetBattleFirerate () - timeCount) / data.GetBattleFirerate ());
		Color aColor = new Color32 (255, 255, 255, alpha);
		if (isDeadlyShot) {
			aColor = new Color32 (255, 0, 0, alpha);
		} else if (isCrit) {
			aColor = new Color32 (255, 255, 0, alpha);
		}
		light.color = aColor;

		if (skill1 > 0) {
			if (timeHeadshot > 0)
				timeHeadshot -= Time.deltaTime;
		}
		if (skill2 > 0 && timeExplosion > 0) {
			timeExplosion -= Time.deltaTime;
		}

		if (target != null) {
			if (target.IsDeath () || !AttackRange.listEnemy.Contains(target)) {
				target = null;
			}
		}
	}

	void SetGunAngel ()
	{
		float angel = Constant.GetAngel (gun.transform.position, target.centerPoint.position);

		// Each 45° sector picks one of five sprites, and the sectors near 0° reuse sprites 1 to 3
		// mirrored by a 180° Y rotation, so 30° gives sprite 1 flipped.
		if ((angel > 0 && angel < 22.5f) || (angel > -22.5f && angel < 0)) {
			gun.sprite = listAngle [2];
			gun.transform.eulerAngles = Vector3.up * 180;
		} else if (angel >= 22.5f && angel < 67.5f) {
			gun.sprite = listAngle [1];
			gun.transform.eulerAngles = Vector3.up * 180;
		} else if (angel >= 67.5f && angel < 112.5f) {
			gun.sprite = listAngle [0];
			gun.transform.eulerAngles = Vector3.zero;
		} else if (angel >= 112.5f && angel < 157.5f) {
			gun.sprite = listAngle [1];
			gun.transform.eulerAngles = Vector3.zero;
		} else if ((angel >= 157.5f && angel <= 180f) || (angel > -180 && angel < -157.5f)) {
			gun.sprite = listAngle [2];
			gun.transform.eulerAngles = Vector3.zero;
		} else if (angel >= -157.5f && angel < -112.5f) {
			gun.sprite = listAngle [3];
			gun.transform.eulerAngles = Vector3.zero;
		} else if (angel >= -112.5f && angel < -67.5f) {
			gun.sprite = listAngle [4];
			gun.transform.eulerAngles = Vector3.zero;
		} else if (angel >= -67.5f && angel < -22.5f) {
			gun.sprite = listAngle [3];
			gun.transform.eulerAngles = Vector3.up * 180;
		}
	}
}
