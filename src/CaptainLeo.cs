/*
 * A hero with a ranged shot and five skills, indexed 0 to 4. Init forces every skill to level 3
 * and sets the body's damageExchance from skill 3. DoUpdate charges each active skill's counter up
 * to its timeSpawn, and StartAttackRange or OnIdleUpdate spends it. Skill states return to IDLE
 * when the animator reaches idle; skill 2 uses a 1 s timer instead.
 */
using System.Collections;
using UnityEngine;

public class CaptainLeo : HeroUnit
{
	public Transform attackPoint;
	public ParticleSystem muzzle;
	public Transform skill5Point;
	private Transform skill4Bullet;
	private float skill2Count;
	public override void AttackRange()
	{
		base.AttackRange();
		muzzle.Play();
		Transform bullet = MyPool.SpawnObj("CAPTAIN_LEO", "LeoBullet", attackPoint.position, Quaternion.identity);
		bullet.GetComponent<AllyBullet>().Init(rangeTarget, data.GetDamage(level), body);
	}

	public override void OnAttackUpdate()
	{
		base.OnAttackUpdate();
	}

	public override void Init(bool pisHire = false, int hireLevel = -1)
	{
		base.Init(pisHire, hireLevel);
		for (int i = 0; i < skillLevel.Length; i++)
		{
			skillLevel[i] = 3;
		}
		// Skill levels are 1-based, so value[level − 1] picks the entry for level 3.
		body.damageExchance = data.heroSkills[3].value[skillLevel[3] - 1];
	}

	protected override void StartAttackRange()
	{
		// The checks run in priority order: skill 0, then 2, then 4, then a normal shot.
		// Subtracting the interval keeps any overshoot. For example, a counter of 5.02 with a
		// timeSpawn of 5 leaves 0.02.
		if (skillLevel[0] > 0 && skillTimeCount[0] >= data.heroSkills[0].timeSpawn[skillLevel[0] - 1])
		{
			anim.Play("skill1");
			State = HeroUnit.STATE.SKILL1;
			FaceRangeTarget();
			skillTimeCount[0] -= data.heroSkills[0].timeSpawn[skillLevel[0] - 1];
		}
		else if (skillLevel[2] > 0 && skillTimeCount[2] >= data.heroSkills[2].timeSpawn[skillLevel[2] - 1])
		{
			anim.Play("frezee");
			State = HeroUnit.STATE.SKILL3;
			FaceRangeTarget();
			skillTimeCount[2] -= data.heroSkills[2].timeSpawn[skillLevel[2] - 1];
		}
		else if (skillLevel[4] > 0 && skillTimeCount[4] >= data.heroSkills[4].timeSpawn[skillLevel[4] - 1])
		{
			// Skill 4 reuses the skill1 clip; Skill1() tells the two apart by State.
			anim.Play("skill1");
			State = HeroUnit.STATE.SKILL5;
			FaceRangeTarget();
			skillTimeCount[4] -= data.heroSkills[4].timeSpawn[skillLevel[4] - 1];
		}
		else
		{
			base.StartAttackRange();
		}
	}

	private void FaceRangeTarget()
	{
		// When the x positions are equal, the facing is left unchanged.
		if (model.position.x < rangeTarget.transform.position.x)
		{
			anim.transform.eulerAngles = Vector3.zero;
		}
		else if (model.position.x > rangeTarget.transform.position.x)
		{
			anim.transform.eulerAngles = Vector3.up * 180f;
		}
	}

	private void FrezeeShoot()
	{
		StartCoroutine(Shoot());
	}

	private IEnumerator Shoot()
	{
		// The bullet is spawned at once but initialised 0.3 s later, aimed at whatever rangeTarget
		// is then.
		Transform bullet = MyPool.SpawnObj("CAPTAIN_LEO", "LeoBulletSkill3", attackPoint.position, Quaternion.identity);
		yield return new WaitForSeconds(0.3f);
		bullet.GetComponent<AllyBullet>().Init(rangeTarget, GetDamage(), body);
	}

	public override void DoUpdate()
	{
		base.DoUpdate();
		// Skill 3 has no counter here; it acts only through damageExchance. A counter stops
		// growing once it reaches its interval, so it can exceed the interval by at most one
		// frame.
		if (skillLevel[0] > 0 && skillTimeCount[0] < data.heroSkills[0].timeSpawn[skillLevel[0] - 1])
		{
			skillTimeCount[0] += Time.deltaTime;
		}
		if (skillLevel[1] > 0 && skillTimeCount[1] < data.heroSkills[1].timeSpawn[skillLevel[1] - 1])
		{
			skillTimeCount[1] += Time.deltaTime;
		}
		if (skillLevel[2] > 0 && skillTimeCount[2] < data.heroSkills[2].timeSpawn[skillLevel[2] - 1])
		{
			skillTimeCount[2] += Time.deltaTime;
		}
		if (skillLevel[4] > 0 && skillTimeCount[4] < data.heroSkills[4].timeSpawn[skillLevel[4] - 1])
		{
			skillTimeCount[4] += Time.deltaTime;
		}
	}

	public void Skill1()
	{
		// In SKILL1 state, this lobs a LeoBoom shell with skill 0 damage and the level-0 sprite.
		// Otherwise, for SKILL5, it spawns an explosion directly on the target with skill 4
		// damage.
		if (State == HeroUnit.STATE.SKILL1)
		{
			Transform shell = MyPool.SpawnObj("CAPTAIN_LEO", "LeoBoom", skill5Point.position, Quaternion.identity);
			shell.GetComponent<CanonBoom>().Init((int)data.heroSkills[0].value[skillLevel[0] - 1], rangeTarget.transform.position, 0);
		}
		else
		{
			Transform explosion = MyPool.SpawnObj("CAPTAIN_LEO", "LeoExplosion", rangeTarget.transform.position, Quaternion.identity);
			explosion.GetComponent<Explosion>().Init((int)data.heroSkills[4].value[skillLevel[4] - 1], false, 1f);
		}
	}

	public override void OnSkill4Update()
	{
		base.OnSkill4Update();
	}

	public override void OnSkill3Update()
	{
		base.OnSkill3Update();
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("idle"))
		{
			State = HeroUnit.STATE.IDLE;
		}
	}

	public override void OnSkill5Update()
	{
		base.OnSkill5Update();
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("idle"))
		{
			State = HeroUnit.STATE.IDLE;
		}
	}

	public override void OnSkill1Update()
	{
		base.OnSkill1Update();
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("idle"))
		{
			State = HeroUnit.STATE.IDLE;
		}
	}

	public override void OnIdleUpdate()
	{
		base.OnIdleUpdate();
		// Skill 1 dashes the model to the melee target's opponentPoint over 0.5 s, stopping 0.5
		// units to the right when approaching from the right.
		if (_target != null && !_target.IsDeath() && skillLevel[1] > 0 && skillTimeCount[1] >= data.heroSkills[1].timeSpawn[skillLevel[1] - 1])
		{
			State = HeroUnit.STATE.SKILL2;
			anim.Play("skill2");
			if (transform.position.x < _target.opponentPoint.position.x)
			{
				LeanTween.move(model.gameObject, _target.opponentPoint.position, 0.5f);
			}
			else
			{
				LeanTween.move(model.gameObject, _target.opponentPoint.position + Vector3.right * 0.5f, 0.5f);
			}
			skillTimeCount[1] -= data.heroSkills[1].timeSpawn[skillLevel[1] - 1];
		}
	}

	public override void OnSkill2Update()
	{
		base.OnSkill2Update();
		// The SKILL2 state lasts 1 s, then resets its timer and returns to IDLE.
		skill2Count += Time.deltaTime;
		if (skill2Count >= 1f)
		{
			skill2Count = 0f;
			State = HeroUnit.STATE.IDLE;
		}
	}

	public void Skill2()
	{
		// The shock wave appears 0.3 units ahead along the animator's facing, tilted 45° about x.
		Vector3 wavePos = anim.transform.position + anim.transform.right * 0.3f;
		Transform wave = MyPool.SpawnObj("Effects", "ShockWave", wavePos, Quaternion.Euler(new Vector3(45f, 0f, 0f)));
		wave.position = anim.transform.position + anim.transform.right * 0.3f;
		wave.GetComponent<Explosion>().Init((int)data.heroSkills[1].value[skillLevel[1] - 1], true, 2f);
	}
}
