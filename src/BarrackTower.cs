/*
 * Runs a barracks tower that owns three BarrackUnit soldiers, each guarding its own child point
 * under the slot's barrackPoint. Init reads the soldiers' health and respawn delay from tower data
 * and the barrack upgrade level. It then plays "Close" and schedules InitBarrack 0.1 seconds later
 * to spawn the soldiers from the pool. Every frame, the enemies inside barrackRange are handed to
 * each soldier's Fight, and soldiers call RequestOpen when they are about to respawn.
 * UpgradeFromTower moves living soldiers and their targets over from the tower being replaced, and
 * OnDestroyTower returns every soldier to the pool.
 */
using UnityEngine;

public class BarrackTower : TowerBase
{
	protected BarrackUnit[] units;
	public Transform spawnPoint;
	public bool isCheck;
	public Animator anim;
	public GameObject flag;
	public BarrackRange barrackRange;

	private float timeSpawn;
	private int barrackHealth;

	public BarrackUnit[] Units
	{
		get
		{
			return units;
		}
	}

	private void Start()
	{
		// Initializes only when data has not been set yet, so an Init that already ran is not
		// repeated.
		if (data == null)
			Init();
	}

	public override void Init()
	{
		base.Init();

		// InitBarrack runs 0.1 seconds after this call, so it sees the timeSpawn and barrackHealth
		// values computed below even though OpenFirst is called first.
		OpenFirst();

		transform.position = Constant.MapPosition(transform.position);

		barrackRange = slotController.barrackPoint.GetComponent<BarrackRange>();
		barrackRange.GetComponent<CircleCollider2D>().radius = 0.6f;

		// The tower's battle fire rate becomes the soldiers' respawn delay. Barrack level 1 takes
		// a second off it and level 4 takes another: a rate of 10 at level 4 gives 8.
		timeSpawn = data.GetBattleFirerate();
		barrackHealth = data.health;
		if (GameManager.instance.barrackLevel >= 1)
		{
			timeSpawn--;
		}

		if (GameManager.instance.barrackLevel >= 4)
		{
			timeSpawn--;
		}

		if (GameManager.instance.barrackLevel >= 3)
		{
            // From barrack level 3, soldier health gets 10%, rounded: 200 becomes 220.
            barrackHealth = Mathf.RoundToInt(barrackHealth * 1.1f);
		}

		SoundManager.PlaySound("barrack_touch");
	}

	/// <summary>
	/// Fills only the empty slots, so calling it again keeps the soldiers that already exist. Each
	/// soldier is created with fire rate 1 and speed 1, and slot i is given child i of barrackPoint
	/// as its post.
	/// </summary>
	public void InitBarrack()
	{
		if (units == null)
		{
			units = new BarrackUnit[3];
		}
		
		for (int i = 0; i < 3; i++)
		{
			if (units[i] == null)
			{
				Transform tran = MyPool.SpawnObj("Bullets", "BarrackUnit" + data.level, transform);
				tran.position = spawnPoint.position;
				tran.GetComponent<BarrackUnit>().Init(this, GetDamage(), 1, barrackHealth, 1, data.armor, timeSpawn);
				tran.GetComponent<BarrackUnit>().SetDefaultPoint(slotController.barrackPoint.GetChild(i));
				units[i] = tran.GetComponent<BarrackUnit>();
			}
		}
	}

	public void OnEnable()
	{
		anim.Play("Close", 0, 0);
	}

	public virtual void RequestOpen()
	{
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("Open") == false)
		{
			anim.Play("Open", 0, 0);
		}
	}

	public virtual void OpenFirst()
	{
		anim.Play("Close", 0, 0);
		Invoke("InitBarrack", 0.1f);
	}

	private void OnChangePoint()
	{
		// Moves the rally flag to the new barrackPoint and sends every soldier back to walk to its
		// post.
		flag.transform.position = Constant.MapPosition(slotController.barrackPoint.position);
		flag.SetActive(true);
		flag.GetComponent<Flag>().Init();

		SoundManager.PlaySound("barrack_move");

		for (int i = 0; i < 3; i++)
		{
			units[i].ChangePoint();
		}
	}

	private void Update()
	{
		// units stays null until the delayed InitBarrack runs, so enemies in range are ignored
		// during that first 0.1 seconds.
		if (barrackRange.listEnemy.Count > 0 && units != null)
		{
			for (int i = 0; i < units.Length; i++)
			{
				if (units[i] != null)
				{
					units[i].Fight(barrackRange.listEnemy);
				}
			}
		}
	}

	public override void UpgradeSkill(int index)
	{
		switch (index) {
			case 1:
				skill1++;
				break;
			case 2:
				skill2++;
				// Resets every soldier's maximum and current health to the base value plus 100 per
				// skill1 level. For example, 220 with skill1 at 2 gives 420.
				int bonusHealth = skill1*100;
				for (int i = 0; i < units.Length; i++)
				{
					units[i].ChangeHeart(barrackHealth + bonusHealth);
				}
				break;
			case 3:
				skill3++;
				break;
		}
	}

	public void UpgradeFromTower(SlotController tower)
	{
		// The new tower keeps the old rally point. Its data is then reloaded from this object's
		// own SlotController, keyed by tower type and level.
		slotController.barrackPoint.position = tower.barrackPoint.position;
		BarrackTower barrack = tower.GetComponent<BarrackTower>();

		if (barrack != null)
		{ 

			slotController = GetComponent<SlotController>();
			data = GameData.GetInstance().towerDic[slotController.towerType.ToString() + slotController.level];

			if (units == null)
		{
			units = new BarrackUnit[3];
		}
		
		for (int i = 0; i < 3; i++)
		{
				// Only soldiers alive in the old tower are carried over. A slot whose old soldier
				// is dead gets no new soldier here.
				if (barrack.units[i].State != BarrackUnit.STATE.DEATH)
				{
					if (units[i] == null)
					{
						Transform tran = MyPool.SpawnObj("Bullets", "BarrackUnit" + data.level, transform);
						tran.GetComponent<BarrackUnit>().Init(this, GetDamage(), 1, barrackHealth, 1, data.armor, timeSpawn);
						tran.GetComponent<BarrackUnit>().SetDefaultPoint(slotController.barrackPoint.GetChild(i));
						units[i] = tran.GetComponent<BarrackUnit>();
					}

					units[i].UpgradeFromUnit(barrack.units[i]);
				}
		}
	}
	}

	/// <summary>
	/// Returns every soldier to the pool and empties the slots.
	/// </summary>
	protected override void OnDestroyTower()
	{
		base.OnDestroyTower();

		for (int i = 0; i < units.Length; i++)
		{
			MyPool.DespawnObj("Bullets", units[i].transform);
			units[i] = null;
		}
	}
}
