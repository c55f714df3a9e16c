/*
 * Adds a ranged attack to a reinforcement soldier that only works at reinforcement level 5 and up,
 * where the level is read once at Init. While idle, the robot keeps the nearest findable living
 * enemy within 2 units. Whenever its charge reaches twice the fire rate and that enemy is within
 * 3, it faces the enemy and plays "bantenlua". AttackRange spawns a "TargetMissile1" from the pool
 * at attackPoint, initialized with the target's transform, 3 and GetDamage.
 */
using UnityEngine;

public class BigRobot : SoliderUnit
{
    private EnemyBase rangeTarget;
	private float timeAttack;
	private int level;
    public Transform attackPoint;

	public override void Init(int _damage, float _fireRate, int _healthMax, float _speed, float armor)
	{
		base.Init(_damage, _fireRate, _healthMax, _speed, armor);
		level = Constant.GetCurrentReforcementLevel();
	}

	protected override void OnIdle()
	{
		base.OnIdle();

		if (level < 5)
		{
			return;
		}

		if (rangeTarget != null && rangeTarget.IsDeath())
        {
			rangeTarget = null;
        }

		if (rangeTarget == null)
        {
            rangeTarget = FindNearestRangeEnemy(2);
        }

        // A target found within 2 units is kept until it is farther than 3. Past that it is
        // dropped so a new search runs on the next idle frame.
        if (rangeTarget != null && timeAttack >= body.fireRate * 2)
        {
            float target_dis = Vector2.Distance(rangeTarget.transform.position, transform.position);

            if (target_dis <= 3.0f)
            {
				if (transform.position.x < rangeTarget.transform.position.x)
				{
					anim.transform.eulerAngles = Vector3.zero;
				}
				else if (transform.position.x > rangeTarget.transform.position.x)
				{
					anim.transform.eulerAngles = Vector3.up * 180;
				}
				// Subtracting one cycle keeps any leftover charge. With fireRate 1, the attack
				// fires at 2 seconds of charge and the charge drops back near 0.
				timeAttack -= body.fireRate * 2;
                anim.Play("bantenlua", 0, 0);
			}
            else
            {
                rangeTarget = null;
            }
        }
	}

    public void AttackRange()
    {
        if (rangeTarget != null)
        {
			RobotMissile missile = MyPool.SpawnObj("Effects", "TargetMissile1", attackPoint.position, Quaternion.Euler(Vector3.forward * 90)).GetComponent<RobotMissile>();
			missile.Init(rangeTarget.transform, 3, GetDamage());
        }
    }

    /// <summary>
    /// Starting the bound at range means only enemies within it qualify, and each closer hit
    /// tightens the bound. Enemies that are dead or have canFind false never qualify.
    /// </summary>
    protected virtual EnemyBase FindNearestRangeEnemy(float range)
    {
        float minDistance = range;
        EnemyBase nearestTarget = null;
        for (int i = 0; i < WaveManager.Instance.listEnemies.Count; i++)
        {
            if (WaveManager.Instance.listEnemies[i].IsDeath() == false)
            {
                float distance = Vector2.Distance(WaveManager.Instance.listEnemies[i].transform.position, transform.position);
                if (distance <= minDistance)
                {
                    if (!WaveManager.Instance.listEnemies[i].canFind)
                        continue;
                    nearestTarget = WaveManager.Instance.listEnemies[i];
                    minDistance = distance;

                }
            }
        }
        return nearestTarget;
    }

    protected override void DoUpdate()
	{
		base.DoUpdate();

		// The charge stops growing at twice the fire rate, so idle time never stores more than one
		// attack.
		if (timeAttack < body.fireRate * 2)
		{
			timeAttack += Time.deltaTime;
		}
	}

   
}
