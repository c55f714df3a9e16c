/*
 * Guide condition holds while the tortoise is not free, or is alive without a tower.
 */
using UnityEngine;

public class GuiderLevel6 : GuiderLevel2
{
    public Tortoise tortoise;

    public override bool Condition()
    {
        return (!tortoise.HasTower() && !tortoise.IsDeath) || !tortoise.IsFree;
    }
}
