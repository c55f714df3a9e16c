/*
 * Base tower behaviour: each frame it counts down a cooldown and calls Attack when an enemy of the
 * accepted unit type is inside its range trigger, and Attack restarts the cooldown from the battle
 * fire rate. Init copies TowerData from the SlotController on the same object, sizes the range
 * trigger, snaps the position and reports build missions. A timed buff doubles damage for 8
 * seconds, while EnlargeRange and EndRange scale the range trigger and restore it.
 */
using UnityEngine;

public class TowerBase : MonoBehaviour {
	public TurrentRange AttackRange;
	public EnemyBase.UNIT_TYPE targetTYPE;		// only fire target at this type

	protected TowerData data;
	/// <summary>
	/// Seconds until the next shot; Init sets this to 1, so a new tower waits one second before its
	/// first attack.
	/// </summary>
	protected float timeCount;

	protected SlotController slotController;

	protected int skill1;	// Level of skills
	protected int skill2;	// Leveli of skill
	protected int skill3;	// Level of skill
	public TowerData Data{ get { return data; } }
	public int Skill1{
		get{ return skill1;}
		set{ skill1 = value;}
	}
	public int Skill2{
		get{ return skill2;}
		set{ skill2 = value;}
	}
	public int Skill3{
		get{ return skill3;}
		set{ skill3 = value;}
	}

	public virtual void UpgradeSkill(int index)
	{
		switch (index) {
		case 1:
			skill1 += 1;
			break;
		case 2:
			skill2 += 1;
			break;
		case 3:
			skill3 += 1;
			break;
		}
	}

	public virtual void Init()
	{
		// Requires a SlotController whose Data is already set on this object, since the range and
		// mission checks below read it.
		slotController = GetComponent<SlotController> ();
		data = slotController.Data;
		timeCount = 1f;
		Skill1 = 0;
		Skill2 = 0;
		Skill3 = 0;
		float range = data.GetBattleRange();
		AttackRange.transform.localScale = new Vector3 (range, range, range);
		transform.position = Constant.MapPosition (transform.position);
		SoundManager.PlaySound ("building");

		if (MissionController.instance != null) {
			MissionController.instance.OnBuildTower (data.type);

			if (data.type == Constant.TOWER_TYPE.ARCHER && data.level == 3) {
				MissionController.instance.OnMissionAction (MissionData.MISSION_ID.BUILD_POISON);
			} else if (data.type == Constant.TOWER_TYPE.ARCHER && data.level == 4) {
				MissionController.instance.OnMissionAction (MissionData.MISSION_ID.BUILD_SNIPPER);
			} 

			if(data.type == Constant.TOWER_TYPE.BARRACK) {
				if (data.level == 4) {
					MissionController.instance.OnMissionAction (MissionData.MISSION_ID.BUILD_REAPER);
				}
				if (data.level == 5) {
					MissionController.instance.OnMissionAction (MissionData.MISSION_ID.BUILD_RAZOR);
				}
				GameManager.instance.useBarrack = true;
			}

			if (data.type == Constant.TOWER_TYPE.LASER && data.level == 3) {
				MissionController.instance.OnMissionAction (MissionData.MISSION_ID.BUILD_THUNDER);
			}

			if (data.type == Constant.TOWER_TYPE.CANON && data.level == 3) {
				MissionController.instance.OnMissionAction (MissionData.MISSION_ID.BUILD_ROCKET);
			}
		}
	}
	// Use this for initialization
	void Start () {
		// Init runs here only if nothing called it earlier and data is still null.
		if (data == null) {
			Init ();
		}
		data = slotController.Data;
	}


	public virtual void DoUpdate()
	{
		if (IsReady ()) {
			switch (targetTYPE) {
			case EnemyBase.UNIT_TYPE.ALL:
				if (AttackRange.listEnemy.Count > 0) {
					Attack ();
				}
				break;
			case EnemyBase.UNIT_TYPE.LAND:
			case EnemyBase.UNIT_TYPE.AIR:
				// Fires once if at least one enemy in range has the matching unit type.
				for (int i = 0; i < AttackRange.listEnemy.Count; i++) {
					if (AttackRange.listEnemy [i].unitType == targetTYPE) {
						Attack ();
						break;
					}
				}
				break;
			}
		}
	}
	/// <summary>
	/// Decrements the cooldown as a side effect, so it must be called once per frame; the value is
	/// clamped at zero.
	/// </summary>
	public virtual bool IsReady()
	{
		if (timeCount > 0) {
			timeCount = Mathf.Max (0f, timeCount - Time.deltaTime);
		}
		return timeCount <= 0;
	}
	/// <summary>
	/// Only restarts the cooldown; it deals no damage itself.
	/// </summary>
	public virtual void Attack()
	{
		timeCount = data.GetBattleFirerate ();
	}
	bool isBuff;
	float timeBuff;
	Transform buffEff;
	void Update()
	{
		DoUpdate ();
		if (isBuff) {
			timeBuff -= Time.deltaTime;
			if (timeBuff <= 0) {
				timeBuff = 0f;
				isBuff = false;
				if (buffEff != null) {
					MyPool.DespawnObj ("Effects",buffEff);
					buffEff = null;
				}
			}
		}
	}
	protected virtual void OnDestroyTower ()
	{
	}
	public virtual void EnlargeRange(float value)
	{
		// value is a fraction: 0.2 on a range of 4 gives 4.8.
		float range = data.GetBattleRange () * (1 + value);
		AttackRange.transform.localScale = new Vector3 (range, range, range);
	}
	public virtual void EndRange()
	{
		AttackRange.transform.localScale = new Vector3 (data.GetBattleRange (), data.GetBattleRange (), data.GetBattleRange ());
	}
	public int GetDamage()
	{
		int damage = data.damage;
		if (isBuff) {
			damage *= 2;
		}
		return damage;
	}
	public virtual void InitBuff()
	{
		// Does nothing while a buff effect exists, so a second trigger does not extend the 8
		// seconds.
		if (!buffEff) {
			buffEff = MyPool.SpawnObj ("Effects","TowerBuff",transform);
			buffEff.localPosition = Vector3.zero;
			timeBuff = 8f;
			isBuff = true;
		}
	}
}
