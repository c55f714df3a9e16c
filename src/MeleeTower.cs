/*
 * Applies barrack skill upgrades to every unit the tower owns, using values from the ARMOR tower
 * skill table. Each call increments one skill counter and applies only the effect tied to the new
 * level, so calls must happen in upgrade order. Levels beyond the handled ones only increase the
 * counter. Skill 2's later levels are read by MeleeUnit itself through its controller.
 */
using UnityEngine;

public class MeleeTower : BarrackTower {
    public override void UpgradeSkill(int index) {
        switch (index) {
            case 1:
                skill1++;
                if (skill1 == 1) {
                    for (int i = 0; i < units.Length; i++) {
                        units[i].GetComponent<MeleeUnit>().OnUpgradeArmor(GameData.GetTowerSkillData(Constant.TOWER_SKILL.ARMOR, 1).value[0]);
                    }
                } else if (skill1 == 2) {
                    for (int i = 0; i < units.Length; i++) {
                        // Level 2 sets a reflect amount from value[1]; the armor added at level 1
                        // stays in place.
                        units[i].GetComponent<MeleeUnit>().Body.ReflectDamage = GameData.GetTowerSkillData(Constant.TOWER_SKILL.ARMOR, 1).value[1];
                    }
                }
                break;
            case 2:
                skill2++;
                if (skill2 == 1) {
                    for (int i = 0; i < units.Length; i++) {
                        // Max and current health both grow by the same amount, so a unit at 80/100
                        // with a value of 50 becomes 130/150.
                        units[i].GetComponent<MeleeUnit>().Body.healthMax += (int)GameData.GetTowerSkillData(Constant.TOWER_SKILL.ARMOR, 2).value[0];
                        units[i].GetComponent<MeleeUnit>().Body.Health += (int)GameData.GetTowerSkillData(Constant.TOWER_SKILL.ARMOR, 2).value[0];
                    }
                }
                break;
            case 3:
                skill3++;
                if (skill3 == 1) {
                    for (int i = 0; i < units.Length; i++) {
                        // This is the cooldown MeleeUnit uses for its special attack; level 2
                        // replaces it with value[1] instead of adding to it.
                        units[i].GetComponent<MeleeUnit>().timeAttackSkill = GameData.GetTowerSkillData(Constant.TOWER_SKILL.ARMOR, 3).value[0];
                    }
                } else if (skill3 == 2) {
                    for (int i = 0; i < units.Length; i++) {
                        units[i].GetComponent<MeleeUnit>().timeAttackSkill = GameData.GetTowerSkillData(Constant.TOWER_SKILL.ARMOR, 3).value[1];
                    }
                }
                break;
        }
    }
}
