/*
 * Crab enemy that gets a fixed armor value while swimming. At low health it uses a special attack
 * that drains its target's health into itself. Attack picks the animation, and tancongsieumanh
 * carries out the drain.
 */
using UnityEngine; 

public class WaterCrab : WaterSmall
{  
	int attackCount;

	float originalArmor;

	public override void Init (string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true)
	{
		base.Init(pathName, aData, index, includeCoin);
		attackCount = 0;
		// Saved after base Init so OnChangeState can restore it when the crab leaves SWIM.
		originalArmor = unitBody.armor;
	}

	protected override void SpecialInit ()
	{
	}

	protected override void Attack()
	{  
		// Uses the special attack only below a quarter of max health, and at most twice per Init.
		// attackCount values 0 and 1 pass, while 2 falls through to the normal attack. Example:
		// with healthMax 400, Health must be under 100.
		if (attackCount <= 1 && unitBody.Health < unitBody.healthMax / 4)
		{
			attackCount++;
			anim.Play("special_attack"); 
		}
		else
		{
			anim.Play("attack"); 
		} 
	}

    protected override void tancong()
    {
        base.tancong();
    }

    void tancongsieumanh() {
        if (target!=null)
        {
            
            UnitBody unit = target.GetComponent<UnitBody>();
            if (unit != null)
            {
                // Adds the target's remaining health to its own before the 100000 hit, so the crab
                // gains whatever the target had left.
                unitBody.Health += unit.Health;
                unit.TakeDamage(100000, 0f, unitBody);
                
            }
            MyPool.SpawnObj("World2", "Heal", transform.position, Quaternion.identity);
        }
    }

	protected override void OnChangeState ()
	{
		base.OnChangeState(); 
		if (State == STATE.SWIM)
		{
			// Swimming armor is fixed at 0.85, whatever value the data gives.
			unitBody.armor = 0.85f;
		}
		else
		{
			unitBody.armor = originalArmor;
		}
	}

	public override void SpawnBlood ()
	{
		if (inWater)
		{
			return;
		}

		Transform blood = MyPool.SpawnObj("Effects", "Fx_BloodPuddle", transform.position, Quaternion.Euler(Vector3.right * 35));
		ParticleSystem.MainModule pm = blood.GetComponent<ParticleSystem>().main;
		pm.startSize = 0.5f;
		pm.startColor = new Color(0.48f, 0.19f, 0f, 0.6f);
	}

    public override void InitShock()
    {
        base.InitShock();
        if (MissionController.instance != null)
        {
            MissionController.instance.OnMissionAction(MissionData.MISSION_ID.DESTROY_CRAB_ARMOR);
        }
    }
}
