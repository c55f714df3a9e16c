/*
 * A hammer tower that hits every enemy in its attack range at once. Between strikes it raises its
 * hammer and fades in charge sprites as the next strike nears. Each Attack spends a pending ice or
 * fire charge and rolls for the next one. DoUpdate drives the visuals and counts down the timer
 * that arms the fire charge.
 */
using UnityEngine;
using DG.Tweening;

public class HammerTower : TowerBase {

	private EnemyBase target;
	private bool isFire = false;
	private bool isIce = false;
	public Transform hammer;
	public ParticleSystem eff;
	public SpriteRenderer[] fires;
	public SpriteRenderer[] ices;
	public GameObject fireEff;
	/// <summary>
	/// Seconds left before a fire charge is armed. It counts down in DoUpdate only while Skill2 is
	/// above zero, and it is reset to 8 after a fire charge is spent.
	/// </summary>
	private float timeFire = 8f;

	public override void Attack()
	{
		base.Attack ();
		eff.Play ();
		bool isStun = false;

		if (GameManager.instance.canonLevel >= 5 && Constant.HasChance (0.3f)) {
			isStun = true;
		}

		// The list is walked from the end so the loop stays valid if an enemy leaves the list
		// during TakeDamage. Ice wins over stun on the same hit.
		for (int i = AttackRange.listEnemy.Count - 1; i >= 0; i--) {	
			EnemyBase enemy = AttackRange.listEnemy [i];
			enemy.TakeDamage (GetDamage(), SoundText.TEXT.MAX, 0f, null);
			if (isIce) {
				enemy.InitFreeze (3f);
			}else if(isStun){
				enemy.InitStun (0.5f);
			}
		}

		// A pending ice charge is spent before fire, so if both are set, fire waits for the next
		// attack.
		if (isIce) {
			isIce = false;
			Color aColor = new Color (1, 1, 1, 0);
			for (int i = 0; i < ices.Length; i++) {
				ices [i].color = aColor;
			}

		} else if (isFire) {
			isFire = false;
			Color aColor = new Color (1, 1, 1, 0);
			for (int i = 0; i < fires.Length; i++) {
				fires [i].color = aColor;
			}
			fireEff.SetActive (true);
			fireEff.GetComponent<HammerFire> ().Init (GameData.GetTowerSkillData (Constant.TOWER_SKILL.HAMMER, 2).value [Skill2 - 1]);
			timeFire = 8f;
		}

		// This is checked after the reset above, so a fire charge that was just spent is not
		// rearmed on the same attack.
		if (timeFire <= 0) {
			isFire = true;
		}

		// Arms ice for the next attack, using the skill-1 chance for the current Skill1 level
		// (level 1 reads index 0).
		if (Skill1 > 0 && Constant.HasChance(GameData.GetTowerSkillData(Constant.TOWER_SKILL.HAMMER, 1).value[Skill1-1])) {
			isIce = true;
		}
		SoundManager.PlaySound ("hammer");
	}

	public override void DoUpdate ()
	{
		base.DoUpdate ();
		// progress is the fraction of the fire-rate interval already elapsed. For example, with a
		// rate of 2 and timeCount 0.5 it is 0.25. The hammer rises and charge sprites fade in as
		// the next attack nears.
		float progress = (data.GetBattleFirerate() - timeCount) / data.GetBattleFirerate ();
		if (isIce) {
			Color aColor = new Color (1, 1, 1, progress);
			for (int i = 0; i < ices.Length; i++) {
				ices [i].color = aColor;
			}

		} else if (isFire) {
			Color aColor = new Color (1, 1, 1, progress);
			for (int i = 0; i < fires.Length; i++) {
				fires [i].color = aColor;
			}
		}

		hammer.localPosition = new Vector3 (-0.015f, 0.6f * progress, -0.1f);
		if (Skill2 > 0 && timeFire > 0) {
			timeFire -= Time.deltaTime;
		}
	}
}
