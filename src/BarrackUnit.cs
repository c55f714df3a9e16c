/*
 * Runs one barracks soldier as a state machine driven from Update. The owning tower calls Fight
 * with the enemies in range. The soldier then claims a free land enemy as its exclusive Target,
 * which also points that enemy back at it, or otherwise shares a subTarget with other soldiers.
 * IDLE walks to the enemy and switches to ATTACK. ATTACK swings on a timer and lands damage 0.3
 * seconds after each swing starts. DEATH waits for the respawn delay, asks the tower to open and
 * respawns at the tower's spawn point. Targets that leave the tower's range or start swimming are
 * released each frame. Position is clamped through MapPosition every frame before death is
 * checked.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarrackUnit : MonoBehaviour
{
	public enum STATE
	{
		IDLE,
		MOVE,
		ATTACK,
		FREZZE,
		STUND,
		DEATH,

	}

    public Animator anim;
	private STATE _state;
	protected STATE oldState;
	protected Transform defaultPoint;
	protected float respawnTime = 0.5f;
	protected EnemyBase _target;
	protected EnemyBase subTarget;
	protected BarrackTower controller;
	protected UnitBody body;
	protected float attackTime;
	protected float timeReSpawn;
	private float timeSpawnCount;
	private float timeFrezee;
	private float timeFrezeeCount;
	private int subTargetCount;

	private Vector3 attackPos = Vector3.zero;

	/// <summary>
	/// The setter ignores repeated values, so OnChangeState and the oldState update run only on a
	/// real state change.
	/// </summary>
	public STATE State
	{
		get
		{
			return _state;
		}
		set
		{
			if (_state != value)
			{
				oldState = _state;
				_state = value;
				OnChangeState();
			}
		}
	}

	public virtual void OnChangeState()
	{
		switch (State)
		{
			case STATE.IDLE:
			case STATE.MOVE:
				anim.Play("stand");
				// Entering IDLE or MOVE cancels every pending Invoke on this soldier, including a
				// queued AttackAct. Health regeneration is allowed only in these two states.
				CancelInvoke();
				body.canRengeration = true;
				break;
			case STATE.ATTACK:
				body.canRengeration = false;
				break;
			case STATE.STUND:
				// A stun freezes the animator. Speed goes back to 1 when the stun ends or the
				// soldier dies.
				anim.speed = 0;
				break;
			case STATE.DEATH:
				anim.speed = 1;
				anim.Play("chet");

				if (Target != null)
				{
					Target.SetTarget(null);
				}

				Target = null;
				subTarget = null;

				// From barrack level 5, a death heals each soldier not in DEATH by 20% of its
				// maximum health, rounded: 300 gives 60. The dying soldier is already in DEATH, so
				// it is skipped.
				if (GameManager.instance.barrackLevel >= 5)
				{
					for (int i = 0; i < controller.Units.Length; i++)
					{
						if (controller.Units[i].State != STATE.DEATH)
						{
							controller.Units[i].Body.Health += Mathf.RoundToInt(controller.Units[i].Body.healthMax * 0.2f);
						}
					}
				}
				body.canRengeration = false;
				break;
		}
	}

	public EnemyBase Target
	{
		get
		{
			return _target;
		}

		set
		{
			_target = value;
		}
	}

	public UnitBody Body
	{
		get
		{
			return body;
		}
	}

	/// <summary>
	/// The fire rate passed in here becomes body.fireRate, which is the pause between swings.
	/// timeSpawn becomes the respawn delay measured in DEATH.
	/// </summary>
	public virtual void Init(BarrackTower _controller, int _damage, float _fireRate, int _healthMax, float _speed, float armor, float timeSpawn)
	{
		controller = _controller;

        body = GetComponent<UnitBody>();
		body.Init(gameObject, _damage, _fireRate, _healthMax, _speed, armor);

		State = STATE.IDLE;
		Target = null;
		subTarget = null;
		timeReSpawn = timeSpawn;
		timeSpawnCount = 0;
	}

	public void SetDefaultPoint(Transform _defaultPoint)
	{
		defaultPoint = _defaultPoint;
	}

	/// <summary>
	/// Dead or stunned soldiers ignore a rally order. Otherwise the claimed enemy is released and
	/// the soldier walks back to its post.
	/// </summary>
	public void ChangePoint()
	{
		if (State == STATE.DEATH || State == STATE.STUND)
		{
			return;
		}

		if (Target != null)
		{
			Target.SetTarget(null);
		}

		Target = null;
		subTarget = null;
		State = STATE.MOVE;
	}

	/// <summary>
	/// Raises or lowers maximum health and refills current health to that value.
	/// </summary>
	public void ChangeHeart(int pHealth)
	{
		body.healthMax = pHealth;
		body.Health = body.healthMax;
	}

	private void Update()
	{
		DoUpdate();
	}

	protected virtual void OnIdle()
	{

	}

	protected virtual void DoUpdate()
	{
		switch (State)
		{
			case STATE.MOVE:
				if (MoveToPosition(defaultPoint.position, 0.05f))
				{
					State = STATE.IDLE;
				}
				break;
			case STATE.IDLE:
				if (Target == null && subTarget == null)
				{
					if (MoveToPosition(defaultPoint.position, 0.05f))
					{
						OnIdle();
					}
				}
				else
				{
					EnemyBase target = null;
					if (Target != null)
					{
						target = Target;
						attackPos = Vector3.zero;
					}
					else
					{
						target = subTarget;

						// Soldiers sharing a subTarget are spread by the parity of the count taken
						// when they chose it. Even counts stand 0.1 above and odd counts 0.1
						// below, both 0.07 along the enemy's facing. An exclusive Target uses no
						// offset.
						if (subTargetCount % 2 == 0)
						{
							attackPos = Vector3.up * 0.1f + subTarget.anim.transform.right * 0.07f;
						}
						else
						{
							attackPos = Vector3.up * -0.1f + subTarget.anim.transform.right * 0.07f;
						}
					}
					if (MoveToPosition(target.opponentPoint.position + attackPos, 0.05f))
					{
						if (transform.position.x < target.transform.position.x)
						{
							anim.transform.eulerAngles = Vector3.zero;
						}
						else if (transform.position.x > target.transform.position.x)
						{
							anim.transform.eulerAngles = Vector3.up * 180;
						}

						if (Target != null)
						{
							// Only an exclusive Target is told that the fight has started.
							Target.StartFight();
						}

						State = STATE.ATTACK;
					}
				}
				break;
			case STATE.ATTACK:
				// attackTime is not reset on entering ATTACK, so a fresh soldier swings at once
				// and later swings follow body.fireRate apart.
				attackTime -= Time.deltaTime;
				if (attackTime <= 0)
				{
					attackTime = body.fireRate;
					Attack();
				}
				CheckTarget();
				if (Target == null && subTarget == null)
				{
					// With no target left, the soldier returns to IDLE only once the animator is
					// back on "stand", which lets a swing in progress finish.
					if (anim.GetCurrentAnimatorStateInfo(0).IsName("stand"))
					{
						State = STATE.IDLE;
					}
				}
				break;
			case STATE.DEATH:
				// The guard makes the respawn happen once. With a delay of 8, the tower opens at 8
				// seconds and ReSpawn runs 0.5 seconds later.
				if (timeSpawnCount < timeReSpawn)
				{
					timeSpawnCount += Time.deltaTime;
					if (timeSpawnCount >= timeReSpawn)
					{
						controller.RequestOpen();
						Invoke("ReSpawn", respawnTime);
					}
				}
				break;
			case STATE.STUND:
				timeFrezeeCount += Time.deltaTime;
				if (timeFrezeeCount >= timeFrezee)
				{
					timeFrezeeCount = 0;
					State = STATE.IDLE;
					anim.speed = 1;
				}
				break;
		}

		if (Target != null)
		{
			// An exclusive Target that leaves the tower's range or starts swimming is released on
			// both sides. A subTarget is only dropped on leaving range.
			if (controller.barrackRange.listEnemy.Contains(Target) == false)
			{
				Target.SetTarget(null);
				Target = null;
			}
			else
			{
				if (Target.State == EnemyBase.STATE.SWIM)
				{
					Target.SetTarget(null);
					Target = null;
				}
			}
		}

		if (subTarget != null && controller.barrackRange.listEnemy.Contains(subTarget) == false)
		{
			subTarget = null;
		}


        transform.position = Constant.MapPosition(transform.position);

		CheckDeath();
    }

	/// <summary>
	/// Moves into DEATH once, when health first reaches zero or below, and releases the enemy that
	/// was pointing at this soldier.
	/// </summary>
	public virtual void CheckDeath()
	{
		if (body.Health <= 0 && State != STATE.DEATH)
		{
			if (Target != null)
			{
				Target.SetTarget(null);
			}

			State = STATE.DEATH;
		}
	}

	public virtual void ReSpawn()
	{
		// Shows the sprite object again, since OnInWater hides it, and clears the death timer so
		// the next death counts from zero.
		anim.gameObject.SetActive(true);

		transform.position = controller.spawnPoint.position;
		body.Revive();
		State = STATE.IDLE;
		Target = null;
		subTarget = null;
		timeSpawnCount = 0;
	}

	public virtual void Attack()
	{
		anim.Play("danh");
		Invoke("AttackAct", 0.3f);
    }

	/// <summary>
	/// From barrack level 5, each soldier in DEATH adds 20% of the tower's damage, rounded per
	/// soldier. With 50 damage and two dead, the result is 70.
	/// </summary>
	public virtual int GetDamage()
	{
		int normalDamage = controller.GetDamage();
		int additionValue = 0;

		if (GameManager.instance.barrackLevel >= 5)
		{
			for (int i = 0; i < controller.Units.Length; i++)
			{
				if (controller.Units[i].State == STATE.DEATH)
				{
					additionValue += Mathf.RoundToInt(normalDamage * 0.2f);
				}
			}
		}
		return normalDamage + additionValue;
	}


	protected void AttackAct()
    {

		// Damage is worked out when the hit lands, so deaths during the swing already count. An
		// exclusive Target takes priority over the subTarget.
		if (Target != null)
        {
			Target.TakeDamage(GetDamage(), SoundText.TEXT.POW, 0, body);
        }else if (subTarget != null)
		{
			subTarget.TakeDamage(GetDamage(), SoundText.TEXT.POW, 0, body);
        }
    }

    /// <summary>
    /// Compares distance on x and y only. Beyond the threshold it steps speed × deltaTime toward
    /// pos, faces that way and returns false. Within it, the soldier snaps onto pos, the walk
    /// animation stops and the method returns true.
    /// </summary>
    public bool MoveToPosition(Vector3 pos, float distance)
    {
		if (Vector2.Distance(transform.position, pos) > distance)
        {
            Vector3 direction = pos - transform.position;
            direction.Normalize();

            transform.position += direction * Time.deltaTime * body.speed;

			anim.SetFloat("velocity", 1);

			if (transform.position.x < pos.x)
			{
				anim.transform.eulerAngles = Vector3.zero;
			}
			else if (transform.position.x > pos.x)
			{
				anim.transform.eulerAngles = Vector3.up * 180;
			}

            return false;
        }

		transform.position = pos;

		anim.SetFloat("velocity", 0);
        return true;
    }

	private void CheckTarget()
	{
		if (Target != null && Target.IsDeath())
		{
			Target = null;
		}

		if (subTarget != null && subTarget.IsDeath())
		{
			subTarget = null;
		}
	}

	public void Fight(List<EnemyBase> listEnemy)
	{
		if (State == STATE.MOVE || State == STATE.DEATH || State == STATE.STUND)
		{
			return;
		}

		// While there is no exclusive Target, the soldier first claims a fightable land enemy that
		// nothing is targeting, even if it already has a subTarget. It shares an enemy only when
		// it has neither kind of target.
		if (Target == null)
		{
			for (int i = 0; i < listEnemy.Count; i++)
			{
				if (listEnemy[i].unitType == EnemyBase.UNIT_TYPE.LAND && listEnemy[i].CanFight() && listEnemy[i].GetTarget() == null)
				{
					listEnemy[i].SetTarget(transform);
					Target = listEnemy[i];
					State = STATE.IDLE;
					break;
				}
			}

			if (Target == null && subTarget == null)
			{
				for (int i = 0; i < listEnemy.Count; i++)
				{
					if (listEnemy[i].unitType == EnemyBase.UNIT_TYPE.LAND && listEnemy[i].CanFight())
					{
						subTarget = listEnemy[i];
						// The shared enemy's counter is raised, and the value copied here picks
						// this soldier's side offset in IDLE.
						subTarget.subtargetCount++;
						subTargetCount = subTarget.subtargetCount;
						State = STATE.IDLE;
						break;
					}
				}
			}
		}
	}

	public void UpgradeFromUnit(BarrackUnit aUnit)
	{
		// The enemy held by the old soldier is pointed at this soldier's transform, so the fight
		// carries over to the new tower.
		transform.position = aUnit.transform.position;
		if (aUnit.Target != null)
		{
			Target = aUnit.Target;
			Target.SetTarget(transform);
		}

		if (aUnit.subTarget != null)
		{
			subTarget = aUnit.subTarget;
		}
	}

    public void InitPoison(int damage, float time)
    {
        body.InitPoison(damage, time);
    }

    public void OnInWater()
    {
		// Water kills at once: health drops to zero, the sprite is hidden and a "WaterExplode"
		// effect is spawned at this spot.
		if (State != STATE.DEATH)
		{
			body.Health = 0;
			State = STATE.DEATH;

			anim.gameObject.SetActive(false);

			MyPool.SpawnObj("World2", "WaterExplode", transform.position, Quaternion.identity);
		}
    }

	public void OnOutWater()
	{

	}

	/// <summary>
	/// Releases the exclusive Target and stuns for the given time. The STUND case in DoUpdate
	/// counts that time down.
	/// </summary>
	public void InitFrezee(float time)
	{
		if (State != STATE.DEATH)
		{
			if (Target != null)
			{
				Target.SetTarget(null);
				Target = null;
			}

			State = STATE.STUND;
			body.InitFreeze(time);
			timeFrezee = time;
			timeFrezeeCount = 0;
		}
	}
}
