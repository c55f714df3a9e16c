/*
 * Barrack tower for ranged units. Skill 1 upgrades make its units fire faster, and its smoke
 * animations restart whenever it opens.
 */
using UnityEngine;

public class RangeBarrackTower : BarrackTower {
    public  Animator[] smokes;

    public override void UpgradeSkill(int index)
    {
        switch (index)
        {
            case 1:
                skill1++;
                float aValue = GameData.GetTowerSkillData(Constant.TOWER_SKILL.ASSASSIN, 1).value[skill1 - 1];
                for (int i = 0; i < units.Length; i++)
                {
                    // The new fire rate is the unit's original rate divided by 1 plus the skill
                    // value, so upgrades don't compound. For example, value 0.25 with an original
                    // rate of 1.0 gives 0.8.
                    units[i].Body.fireRate = units[i].GetComponent<RangeUnit>().originalFireRate * (1 / (1 + aValue));
                }
                break;
            case 2:
                skill2++;
                break;
            case 3:
                skill3++;
                break;
        }
    }

    public override void OpenFirst()
    {
        base.OpenFirst();
        for(int k = 0; k < smokes.Length; k++)
        {
            smokes[k].Play("Play", 0, 0);
        }
    }

    public override void RequestOpen()
    {
        base.RequestOpen();
        for (int k = 0; k < smokes.Length; k++)
        {
            smokes[k].Play("Play", 0, 0);
        }
    }
}
