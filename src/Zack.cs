/*
 * Ranged hero whose skill levels feed its stats and timers: skill 1 adds health, skill 2 sets
 * reflected damage, skill 3 doubles damage at low health, and skills 4 and 5 are periodic buffs.
 * DoUpdate switches to SKILL4 or SKILL5 and plays the buff animation; buff then applies the effect
 * for the current state, and the skill update returns to IDLE once the animator reaches idle.
 */
using UnityEngine;

public class Zack : HeroUnit {
	public Animator muzzle;

	public ZackSlowZone zone;

	public BuffZone buffZone;

	public override void AttackRange() {
		base.AttackRange();
		muzzle.Play("play", 0, 0f);
		if (rangeTarget != null) {
			rangeTarget.TakeDamage(GetDamage(), SoundText.TEXT.KEEE, 0, body);
		}
		SoundManager.PlaySound("zack_shoot");
	}

	public override int GetDamage() {
		int damage = data.GetDamage(level);
		// A skill at level n reads value[n-1]. With a threshold of 0.3, 25 of 100 health gives
		// 0.25 and doubles the damage.
		if (skillLevel[2] > 0 && (float)body.Health / (float)body.healthMax <= data.heroSkills[2].value[skillLevel[2] - 1]) {
			damage *= 2;
		}
		return damage;
	}

	public override void Init(bool pisHire = false, int hireLevel = -1) {
		base.Init(pisHire, hireLevel);
		int health = data.GetHealth(level);
		if (skillLevel[0] > 0) {
			health += (int)data.heroSkills[0].value[skillLevel[0] - 1];
		}
		// body.Init runs again with the skill-adjusted health and keeps the body's current damage.
		body.Init(gameObject, body.damage, data.fireRate, health, data.velocity, data.GetArmor(level));
		if (skillLevel[1] > 0) {
			body.ReflectDamage = data.heroSkills[1].value[skillLevel[1] - 1];
		}
	}

	public override void DoUpdate() {
		base.DoUpdate();
		if (skillLevel[4] > 0) {
			// Subtracting the period instead of zeroing keeps any overshoot. Skill 5 also needs a
			// target, and both skills wait while the state is neither ATTACK nor MOVE.
			if (skillTimeCount[4] < data.heroSkills[4].timeSpawn[skillLevel[4] - 1]) {
				skillTimeCount[4] += Time.deltaTime;
			} else if (_target != null || subTarget != null) {
				if (State == STATE.ATTACK || State == STATE.MOVE) {
					State = STATE.SKILL5;
					anim.Play("buff");
					skillTimeCount[4] -= data.heroSkills[4].timeSpawn[skillLevel[4] - 1];
				}
			}
		}
		if (skillLevel[3] > 0) {
			if (skillTimeCount[3] < data.heroSkills[3].timeSpawn[skillLevel[3] - 1]) {
				skillTimeCount[3] += Time.deltaTime;
			} else if (State == STATE.ATTACK || State == STATE.MOVE) {
				State = STATE.SKILL4;
				anim.Play("buff");
				skillTimeCount[3] -= data.heroSkills[3].timeSpawn[skillLevel[3] - 1];
			}
		}
	}

	public override void OnSkill5Update() {
		base.OnSkill4Update();
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("idle")) {
			State = STATE.IDLE;
		}
	}

	public override void OnSkill4Update() {
		base.OnSkill5Update();
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("idle")) {
			State = STATE.IDLE;
		}
	}

	public void buff() {
		if (State == STATE.SKILL5) {
			zone.transform.position = model.transform.position;
			zone.Init(data.heroSkills[4].value[skillLevel[4] - 1]);
		} else if (State == STATE.SKILL4) {
			// Every body inside buffZone at this moment gets buff 4 with the skill 4 value.
			for (int i = 0; i < buffZone.listBody.Count; i++) {
				buffZone.listBody[i].InitBuff(4, data.heroSkills[3].value[skillLevel[3] - 1]);
			}
		}
	}
}
