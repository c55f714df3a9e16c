/*
 * A tower that lobs CanonBoom shells at the nearest ground enemy in range. Attack keeps or picks a
 * target, records its position and plays the attack animation. AttackAct spawns the shell.
 * DoUpdate drops a target that has left range and moves the boom sprite to show reload.
 */
using UnityEngine;

public class CanonTower : TowerBase
{
	private EnemyBase target;
	public Transform AttackPoint;
	public Transform boom;
	public Animator anim;
	public Animator canonAnim;
	private Vector3 pos = Vector3.zero;
	public override void Attack()
	{
		base.Attack();
		if (target == null || target.IsDeath())
		{
			target = Constant.FindNearestEnemyGround(AttackRange.listEnemy);
		}
		if (target != null)
		{
			pos = target.transform.position;
			if (canonAnim != null)
			{
				canonAnim.Play("attack");
			}
		}
	}

	public void AttackAct()
	{
		anim.gameObject.SetActive(true);
		anim.Play("Play", 0, 0f);
		Transform bullet = MyPool.SpawnObj("Bullets", "CanonBoom", AttackPoint.position, Quaternion.identity);
		if (target != null)
		{
			// With no target left, the shell flies to the position recorded in Attack.
			pos = target.transform.position;
		}
		bullet.GetComponent<CanonBoom>().Init(GetDamage(), pos, data.level);
	}

	public override void DoUpdate()
	{
		base.DoUpdate();
		if (target != null && !AttackRange.listEnemy.Contains(target))
		{
			target = null;
		}
		// progress is the fraction of the fire interval still remaining. For example, with a
		// firerate of 2 and a timeCount of 0.5, progress is 0.75 and the boom sits at y 0.285.
		float progress = (data.GetBattleFirerate() - timeCount) / data.GetBattleFirerate();
		boom.localPosition = new Vector3(0.025f, 0.38f * progress, 0.01f);
	}
}
