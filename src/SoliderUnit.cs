/*
 * Runs one soldier as a per-frame state machine. It walks to its default point, takes a land enemy
 * from its controller's list, walks to that enemy and attacks on a fire-rate timer; it can also be
 * stunned or killed. An enemy claimed through SetTarget is held in _target and released when the
 * unit lets it go, while subTarget is an unclaimed shared fallback.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SoliderUnit : MonoBehaviour
{
	public Animator anim;

	private BarrackUnit.STATE _state;
	public BarrackUnit.STATE State {
		get {
			return _state;
		}
		set {
			// OnChangeState runs only on a real change, so setting the same state again does not
			// restart the animation.
			if (_state != value) {
				_state = value;
				OnChangeState ();
			}
		}
	}

	public BarrackRange controller;
	public Transform defaultPoint;

	protected EnemyBase _target;
	protected EnemyBase subTarget;
	protected UnitBody body;
	protected float attackTime;

	public void OnChangeState ()
	{
		switch (State) {
		case BarrackUnit.STATE.IDLE:
		case BarrackUnit.STATE.MOVE:
			anim.Play ("stand");
			// Entering IDLE or MOVE cancels any pending Invoke calls on this component.
			CancelInvoke ();
			break;
		case BarrackUnit.STATE.DEATH:
			anim.speed = 1;
			anim.Play ("chet");
			break;
		case BarrackUnit.STATE.STUND:
			anim.speed = 0;
			break;
		}
	}

	public virtual void Init (int _damage, float _fireRate, int _healthMax, float _speed, float armor)
	{
		body = GetComponent<UnitBody> ();
		body.Init (gameObject, _damage, _fireRate, _healthMax, _speed, armor);
		State = BarrackUnit.STATE.IDLE;
		_target = null;
		subTarget = null;
		transform.position = defaultPoint.position;
		MyPool.SpawnObj ("Effects", "YellowBeamUp", transform.position, Quaternion.Euler (Vector3.right * -90));
		anim.gameObject.SetActive (true);
	}

	public void SetDefaultPoint (Transform _defaultPoint)
	{
		defaultPoint = _defaultPoint;
	}

	public void ChangePoint ()
	{
		if (_target != null) {
			_target.SetTarget (null);
		}

		_target = null;
		subTarget = null;
		State = BarrackUnit.STATE.MOVE;
	}

	public void ChangeHeart (int pHealth)
	{
		body.healthMax = pHealth;
		body.Health = body.healthMax;
	}

	void Update ()
	{
		DoUpdate ();
	}

	protected virtual void OnIdle ()
	{
	}

	/// <summary>
	/// Stun length and elapsed time; the STUND branch of DoUpdate goes back to IDLE and restores
	/// animator speed once the count reaches the length.
	/// </summary>
	float timeFrezee;
	float timeFrezeeCount;

	protected virtual void DoUpdate ()
	{
		// Fight runs before the state switch, so a newly chosen target is acted on in the same
		// frame.
		if (controller.listEnemy.Count > 0) {
			Fight (controller.listEnemy);
		}
		switch (State) {
		case BarrackUnit.STATE.MOVE:
			
			if (MoveToPosition (defaultPoint.position, 0.05f)) {
				State = BarrackUnit.STATE.IDLE;
			}

			break;
		case BarrackUnit.STATE.IDLE:

			if (_target == null && subTarget == null) {
				if (MoveToPosition (defaultPoint.position, 0.05f)) {
					OnIdle ();
				}
			} else {
				EnemyBase target = null;
				if (_target != null) {
					target = _target;
				} else {
					target = subTarget;
				}
				// On reaching the enemy's opponentPoint the unit faces it, tells a claimed enemy
				// to start fighting, and switches to ATTACK.
				if (MoveToPosition (target.opponentPoint.position, 0.05f)) {
					if (transform.position.x < target.transform.position.x) {
						anim.transform.eulerAngles = Vector3.zero;
					} else if (transform.position.x > target.transform.position.x) {
						anim.transform.eulerAngles = Vector3.up * 180;
					}
					if (_target != null) {
						_target.StartFight ();
					}
					State = BarrackUnit.STATE.ATTACK;
				}
			}
			break;
		case BarrackUnit.STATE.ATTACK:
			
			attackTime -= Time.deltaTime;
			if (attackTime <= 0) {
				// attackTime reloads from body.fireRate, so with a fireRate of 1 an attack plays
				// once per second.
				attackTime = body.fireRate;
				Attack ();
			}

			CheckTarget ();
			if (_target == null && subTarget == null) {
				State = BarrackUnit.STATE.IDLE;
			}
			break;
		case BarrackUnit.STATE.STUND:
			timeFrezeeCount += Time.deltaTime;
			if (timeFrezeeCount >= timeFrezee) {
				timeFrezeeCount = 0;
				State = BarrackUnit.STATE.IDLE;
				anim.speed = 1;
			}
			break;
		}

		if (_target != null) {
			// Targets that have left the controller's list or are swimming are released, which
			// makes them free for Fight to claim again.
			if (!controller.listEnemy.Contains (_target)) {
				_target.SetTarget (null);
				_target = null;
			} else if(_target.State == EnemyBase.STATE.SWIM){
				_target.SetTarget (null);
				_target = null;
			}
		}
		if (subTarget != null) {
			if (!controller.listEnemy.Contains (subTarget)) {
				subTarget = null;
			}
		}

		transform.position = Constant.MapPosition(transform.position);

		// Health at or below zero moves the unit to DEATH once, releasing its claimed enemy first.
		if (body.Health <= 0 && State != BarrackUnit.STATE.DEATH) {
			if (_target != null) {
				_target.SetTarget (null);
				_target = null;
			}
			State = BarrackUnit.STATE.DEATH;
		}
	}

	public virtual void Attack ()
	{
		anim.Play ("danh");
	}
	protected int GetDamage ()
	{
		return GameData.GetInstance ().listValues.GetReforcementDamage (body.damage);
	}

	/// <summary>
	/// Deals one hit to the claimed enemy, or else to the shared one; Attack itself only plays the
	/// "danh" clip.
	/// </summary>
	protected void tancong ()
	{
		if (_target != null) {
			_target.TakeDamage (GetDamage (), SoundText.TEXT.POW, 0, body);
		} else if (subTarget != null) {
			subTarget.TakeDamage (GetDamage (), SoundText.TEXT.POW, 0, body);
		}
	}

	public bool MoveToPosition (Vector3 pos, float distance)
	{
		// Steps toward pos by speed × deltaTime and returns false; once within distance it snaps
		// to pos and returns true. With speed 2 at 0.02 s per frame each step is 0.04, less than
		// the 0.05 threshold, so the last step ends in a snap.
		if (Vector2.Distance (transform.position, pos) > distance) {
			if (!anim.GetCurrentAnimatorStateInfo (0).IsName ("chay")) {
				anim.Play ("chay");
			}
			Vector3 direction = (pos - transform.position);
			direction.Normalize ();
			transform.position = transform.position + direction * Time.deltaTime * body.speed;
			anim.SetFloat ("velocity", 1);
			if (transform.position.x < pos.x) {
				anim.transform.eulerAngles = Vector3.zero;
			} else if (transform.position.x > pos.x) {
				anim.transform.eulerAngles = Vector3.up * 180;
			}
			return false;
		} else {
			transform.position = pos;
			anim.SetFloat ("velocity", 0);
			return true;
		}
	}

	void CheckTarget ()
	{
		if (_target != null && _target.IsDeath ()) {
			_target.SetTarget (null);
			_target = null;
		}

		if (subTarget != null && subTarget.IsDeath()) {
			subTarget = null;
		}	
	}

	public void Fight (List<EnemyBase> listEnemy)
	{
		// Units that are moving, dead or stunned do not pick targets.
		if (State == BarrackUnit.STATE.MOVE || State == BarrackUnit.STATE.DEATH || State == BarrackUnit.STATE.STUND) {
			return;
		}

		if (_target == null) {
			for (int i = 0; i < listEnemy.Count; i++) {
				// The first choice is a land enemy that can fight and has no holder; claiming it
				// sets that enemy's target to this transform.
				if (listEnemy [i].unitType == EnemyBase.UNIT_TYPE.LAND && listEnemy [i].CanFight () && listEnemy [i].GetTarget () == null) {
					listEnemy [i].SetTarget (transform);
					_target = listEnemy [i];
					State = BarrackUnit.STATE.IDLE;
					break;
				}
			}

			if (_target == null && subTarget == null) {
				// If no enemy is free, any land enemy that can fight becomes the shared subTarget,
				// so several units can attack the same enemy.
				for (int i = 0; i < listEnemy.Count; i++) {
					if (listEnemy [i].unitType == EnemyBase.UNIT_TYPE.LAND && listEnemy [i].CanFight ()) {
						subTarget = listEnemy [i];
						State = BarrackUnit.STATE.IDLE;
						break;
					}
				}
			}
		}
	}

	public void Deactive ()
	{
		if (_target != null) {
			_target.SetTarget (null);
		}
		_target = null;
		subTarget = null;
		State = BarrackUnit.STATE.IDLE;
		MyPool.SpawnObj ("Effects", "YellowBeamUp", transform.position, Quaternion.Euler (Vector3.right * -90));
	}

	public void OnInWater ()
	{
		// Water kills the unit at once by setting its health to zero.
		if (State != BarrackUnit.STATE.DEATH) {
			body.Health = 0;
			State = BarrackUnit.STATE.DEATH;
			MyPool.SpawnObj ("World2", "WaterExplode", transform.position);
		}
	}

	public void OnOutWater ()
	{
	}

	public void InitFrezee (float time)
	{
		// A stun drops the claimed enemy so other units can take it, and it restarts the stun
		// timer.
		if (State != BarrackUnit.STATE.DEATH) {
			if (_target != null) {
				_target.SetTarget (null);
				_target = null;
			}
			State = BarrackUnit.STATE.STUND;
			body.InitFreeze (time);
			timeFrezee = time;
			timeFrezeeCount = 0;
		}
	}

}
