/*
 * Water enemy that shells up once when wounded: the first time health falls below half of
 * healthMax, it enters ENLARGE, plays the heal effect and turns incoming damage into healing. A
 * timer in DoUpdate ends the phase after timeHide seconds, returning to SWIM in water or to ATTACK
 * on land.
 */
using UnityEngine;

public class WaterSnail : WaterSmall {
	public ParticleSystem effHeal;

	private bool isHeal;

	private float timeHideCount;

	public float timeHide = 3f;

	public override void Init(string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true) {
		base.Init(pathName, aData, index, includeCoin);
		isHeal = false;
		timeHideCount = 0f;
	}

	public override void DoUpdate() {
		base.DoUpdate();
		if (!isHeal && unitBody.Health < unitBody.healthMax / 2) {
			State = STATE.ENLARGE;
			isHeal = true;
			effHeal.Play();
		}
		// timeHide is 3 on land and 6 in SWIM. Entering ENLARGE keeps the previous value, so a
		// snail that was swimming hides for 6 seconds.
		if (State == STATE.ENLARGE) {
			timeHideCount += Time.deltaTime;
			if (timeHideCount >= timeHide) {
				timeHideCount = 0f;
				if (inWater) {
					target = null;
					State = STATE.SWIM;
				} else {
					State = STATE.ATTACK;
				}
			}
		}
	}

	protected override void OnChangeState() {
		base.OnChangeState();
		if (State == STATE.ENLARGE) {
			anim.Play("chuivo");
		}
		if (State == STATE.SWIM) {
			timeHide = 6f;
		} else if (State != STATE.ENLARGE) {
			timeHide = 3f;
		}
	}

	public override void TakeDamage(int damage, SoundText.TEXT textSfx = SoundText.TEXT.MAX, float ignoreArmor = 0f, UnitBody aBody = null) {
		// During ENLARGE, a 20-point hit adds 20 health instead of removing it.
		if (State == STATE.ENLARGE) {
			unitBody.Health += damage;
		} else {
			base.TakeDamage(damage, textSfx, ignoreArmor, aBody);
		}
	}

	public override void SpawnBlood() {
		if (!inWater) {
			Transform blood = MyPool.SpawnObj("Effects", "Fx_BloodPuddle", transform.position, Quaternion.Euler(Vector3.right * 35f));
			ParticleSystem.MainModule main = blood.GetComponent<ParticleSystem>().main;
			main.startSize = 0.4f;
			main.startColor = new Color(0.46f, 0.46f, 0.576f, 0.6f);
		}
	}

	public override void Death(UnitBody aBody) {
		base.Death(aBody);
		if (MissionController.instance != null) {
			MissionController.instance.OnMissionAction(MissionData.MISSION_ID.KILL_SNAIL);
		}
	}
}
