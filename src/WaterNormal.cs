/*
 * Water enemy that heals every five seconds while alive, and twice as much while swimming.
 */
using UnityEngine;

public class WaterNormal : WaterSmall
{
	float healTimeCount;

    public int recoveryHP = 100;

	protected override void SpecialInit()
	{
	
	}

	public override void DoUpdate ()
	{
		base.DoUpdate();
		if (!IsDeath())
		{
            healTimeCount += Time.deltaTime;
			if(healTimeCount > 5f)
			{
                // Subtracting 5 instead of zeroing keeps leftover time. Each tick heals recoveryHP
                // * 5, which is 500 on land and 1000 while swimming.
                healTimeCount -= 5;
				Heal();
			} 
		}
	}

	void Heal()
	{
		unitBody.Health += recoveryHP * 5;
		MyPool.SpawnObj("World2", "Heal", transform.position, Quaternion.identity);
	}

	protected override void OnChangeState ()
	{
		base.OnChangeState ();
		if (State == STATE.SWIM)
		{
			recoveryHP = 200;
		}
		else
		{
			recoveryHP = 100;
		}
	}
}
