/*
 * Ranged water enemy that plays its attack animation on ranged attacks and fires a pooled
 * WaterRangeBullet from attackPoint. It gets 1.5 times its armor while swimming.
 */
using UnityEngine; 

public class WaterRange : WaterSmall
{
    public GameObject shadow;
    public Transform attackPoint;

	float originalArmor;

	public override void Init (string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true)
	{
		base.Init (pathName, aData, index, includeCoin);
		originalArmor = unitBody.armor;
	}

	protected override void OnChangeState ()
	{
		base.OnChangeState ();
        shadow.SetActive(State != STATE.DEATH);
		if (State == STATE.SWIM)
		{
			// Example: armor 0.4 becomes 0.6 while swimming, and goes back to 0.4 on any other
			// state.
			unitBody.armor = originalArmor * 1.5f;
		} 
		else
		{
			unitBody.armor = originalArmor;
		}
	}

    protected override void AttackRange()
    {
        base.AttackRange();
        PlayAnimation("attack");
    }

    protected override void tancong()
    {
        Transform bullet = MyPool.SpawnObj("World2", "WaterRangeBullet", attackPoint.position, Quaternion.identity);
        if (target != null)
        {
            // The bullet tracks the current target's body. Without a target, it is given
            // rangeTarget instead.
            bullet.GetComponent<WaterRangeBullet>().Init(enemyData.GetDamage(), target.GetComponent<UnitBody>());
        }
        else
        {
            bullet.GetComponent<WaterRangeBullet>().Init(enemyData.GetDamage(), rangeTarget);
        }
    }

}
