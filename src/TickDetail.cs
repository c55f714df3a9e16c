/*
 * Fills a tooltip's three text fields each time it is enabled, describing either a tower skill or
 * a build or upgrade slot, depending on which info component sits on its grandparent. It first
 * resets its scale and places itself above or below the great-grandparent, based on how high that
 * object sits relative to the camera. An InfoSkill takes precedence and is described from its
 * skill type, index and level; otherwise an InfoSlot is described from its tower type and level.
 * Numbers come either from GameData lookups substituted into CustomLocalization templates or from
 * fixed formulas on the level. If neither component is present, the text fields keep whatever they
 * held before.
 */
using UnityEngine;
using UnityEngine.UI;

public class TickDetail : MonoBehaviour {
	public Text title;
	public Text des;
	public Text info;

	private InfoSlot infoSlot;
	private InfoSkill infoSkill;

	void OnEnable()
	{
		// Both components are looked up on the same grandparent, and whichever one is found
		// decides which branch below fills the text.
		infoSlot = transform.parent.parent.GetComponent<InfoSlot> ();
		infoSkill = transform.parent.parent.GetComponent<InfoSkill> ();
		// Resets to unit scale on every enable so that a scale left from an earlier show does not
		// carry over.
		transform.localScale = new Vector3 (1f, 1f, 1f);
		Vector3 dis = transform.parent.parent.position - Camera.main.transform.position;

        // The threshold scales with screen height: at 1080 pixels this is 5.4, so the test below
        // compares the vertical offset from the camera against 1.4 world units.
        float tileHeight = Screen.height / 200f;
        // A grandparent below that line puts the tooltip 2 units above the great-grandparent; one
        // at or above it puts the tooltip 2 units below.
        if (dis.y < tileHeight - 4f)
        {
            transform.position = transform.parent.parent.parent.position + Vector3.up * 2f;
        }
        else
        {
            transform.position = transform.parent.parent.parent.position - Vector3.up * 2f;
        }
		
		// Skill descriptions win over slot descriptions; each case checks skillIndex, and an index
		// with no matching if leaves the earlier text untouched.
		if (infoSkill != null) {
			switch (infoSkill.slotSkill) {
			case Constant.TOWER_SKILL.POSION:
				if (infoSkill.skillIndex == 1) {
					title.text = "Poison bullet";
					// skillLevel indexes the value array directly, so it must be within that
					// array's length or the lookup throws; the value is inserted as stored.
					des.text = CustomLocalization.Get ("TS_ Bullet Poison").Replace ("[VALUE]",GameData.GetTowerSkillData( Constant.TOWER_SKILL.POSION,1).value[infoSkill.skillLevel].ToString());
					info.text = string.Empty;
				}
				if (infoSkill.skillIndex == 2) {
					title.text = "Slow poison";
					des.text = CustomLocalization.Get ("TS_Poison Technical").Replace ("[VALUE]",GameData.GetTowerSkillData( Constant.TOWER_SKILL.POSION,2).value[infoSkill.skillLevel].ToString());
					info.text = "Dps: 0";
				}
				break;
			case Constant.TOWER_SKILL.SNIPER:
				if (infoSkill.skillIndex == 1) {
					title.text = "Deadly shoot";
					// Fractions are multiplied by 100 for display, so a stored 0.25 shows as 25.
					des.text = CustomLocalization.Get ("TS_Deadly Shot").Replace ("[VALUE]",(GameData.GetTowerSkillData( Constant.TOWER_SKILL.SNIPER,1).value[infoSkill.skillLevel] * 100).ToString());
					info.text = string.Empty;
				}
				if (infoSkill.skillIndex == 2) {
					title.text = "Explosion Bullet";
					des.text = CustomLocalization.Get ("TS_ Explosion Bullet").Replace ("[VALUE]",GameData.GetTowerSkillData( Constant.TOWER_SKILL.SNIPER,2).value[infoSkill.skillLevel].ToString());
					info.text = string.Empty;
				}
				break;
			case Constant.TOWER_SKILL.ARMOR:
				if (infoSkill.skillIndex == 1) {
					title.text = "Armor Upgrade";
					des.text = CustomLocalization.Get ("TS_Armor Upgrade_01").Replace ("[VALUE]",GameData.GetTowerSkillData( Constant.TOWER_SKILL.ARMOR,1).value[infoSkill.skillLevel].ToString());
					info.text = CustomLocalization.Get ("TS_Armor Upgrade_02").Replace ("[VALUE]",GameData.GetTowerSkillData( Constant.TOWER_SKILL.ARMOR,1).value[infoSkill.skillLevel].ToString());
				}
				if (infoSkill.skillIndex == 2) {
					title.text = "Health up";
					// Unlike most skills, this one lists every level using fixed indices 0, 1 and
					// 2 whatever the current skillLevel, so the array needs at least three
					// entries.
					des.text = "Level 1: " + CustomLocalization.Get("TS_Health Up_01").Replace("[VALUE]",GameData.GetTowerSkillData( Constant.TOWER_SKILL.ARMOR,2).value[0].ToString());
					des.text += "\nLevel 2: " + CustomLocalization.Get("TS_Health Up_02").Replace("[VALUE]",GameData.GetTowerSkillData( Constant.TOWER_SKILL.ARMOR,2).value[1].ToString());
					des.text += "\nLevel 3: " + CustomLocalization.Get("TS_Health Up_03").Replace("[VALUE]",(GameData.GetTowerSkillData( Constant.TOWER_SKILL.ARMOR,2).value[2] * 100).ToString());
					info.text = string.Empty;
				}
				if (infoSkill.skillIndex == 3) {
					title.text = "Ground bounce";
					des.text = "Massive area damage";
					// Fixed formula with no data lookup: level 0 shows 40, level 2 shows 120.
					info.text = "Dps: " + (40 * infoSkill.skillLevel + 40);
				}
				break;
			case Constant.TOWER_SKILL.ASSASSIN:
				if (infoSkill.skillIndex == 1) {
					title.text = "Speed Up";
					des.text = CustomLocalization.Get ("TS_Speed Up").Replace ("[Value]",(GameData.GetTowerSkillData( Constant.TOWER_SKILL.ASSASSIN,1).value[infoSkill.skillLevel] * 100).ToString());
					info.text = string.Empty;
				}
				if (infoSkill.skillIndex == 2) {
					title.text = "Multi shot";
					des.text = "Level 1: " + CustomLocalization.Get("TS_Gun Booster_01").Replace("[VALUE]",GameData.GetTowerSkillData( Constant.TOWER_SKILL.ASSASSIN,2).value[0].ToString());
					des.text += "\nLevel 2: " + CustomLocalization.Get("TS_Gun Booster_02").Replace("[VALUE]",(GameData.GetTowerSkillData(Constant.TOWER_SKILL.ASSASSIN,2).value[1] * 100).ToString());
					des.text += "\nLevel 3: " + CustomLocalization.Get("TS_Gun Booster_03").Replace("[VALUE]",(GameData.GetTowerSkillData( Constant.TOWER_SKILL.ASSASSIN,2).value[2] * 100).ToString());
					info.text = string.Empty;
				}
				if (infoSkill.skillIndex == 3) {
					title.text = "Range target";
					des.text = "Shot enemy in all map";
					info.text = string.Empty;
				}
				break;
			case Constant.TOWER_SKILL.ROCKET:
				if (infoSkill.skillIndex == 1) {
					title.text = "Radar";
					des.text = "Increase all nearby tower range";
					info.text = string.Empty;
				}
				if (infoSkill.skillIndex == 2) {
					title.text = "Missile";
					// Reads the first value regardless of skillLevel.
					des.text = CustomLocalization.Get("TS_Ballistic missile").Replace("[VALUE]",GameData.GetTowerSkillData( Constant.TOWER_SKILL.ROCKET,2).value[0].ToString());
					info.text = string.Empty;
				}
				break;
			case Constant.TOWER_SKILL.HAMMER:
				if (infoSkill.skillIndex == 1) {
					title.text = "Great bounce";
					des.text = "Stun all enemies";
					// Stun time grows one second per level: level 0 gives 2s, level 3 gives 5s.
					info.text = "Time: " + (2 + infoSkill.skillLevel) + "s";
				}
				if (infoSkill.skillIndex == 2) {
					title.text = "Earth quake";
					des.text = "Deal damge to all enemies over 3 second";
					// Level 0 displays a Dps of 0 here.
					info.text = "Dps: " + (infoSkill.skillLevel * 100);
				}
				break;
			case Constant.TOWER_SKILL.TESLA:
				if (infoSkill.skillIndex == 1) {
					title.text = "Brzz";
					// Also reads value[0] whatever the level.
					des.text = CustomLocalization.Get("TS_Super Lighting").Replace("[VALUE]",GameData.GetTowerSkillData(Constant.TOWER_SKILL.TESLA,1).value[0].ToString());
					info.text = string.Empty;
				}
				if (infoSkill.skillIndex == 2) {
					title.text = "Shock technical";
					des.text = "Have [VALUE]% change to destroy enemiey's armor".Replace("[VALUE]",(GameData.GetTowerSkillData(Constant.TOWER_SKILL.TESLA,2).value[infoSkill.skillLevel] * 100).ToString());
					info.text = string.Empty;
				}
				break;
			case Constant.TOWER_SKILL.INFERNO:
				if (infoSkill.skillIndex == 1) {
					title.text = "Small inferno";
					des.text = "Instant kill 1 enemies";
					// Cooldown drops 5 per level: level 2 shows 25.
					info.text = "Cooldown: " + (35 - infoSkill.skillLevel * 5);
				}
				if (infoSkill.skillIndex == 2) {
					title.text = "Teleport";
					// The pushed count is 3 plus the level, so level 1 gives 4.
					des.text = "Push " + (3 + infoSkill.skillLevel) + "enemies back.";
					info.text = "Cooldown: 20";
				}
				break;
			case Constant.TOWER_SKILL.RAZOR:
				if (infoSkill.skillIndex == 1) {
					title.text = "Armor destroyer";
					// Plain English text concatenated with the value times 100; this skill uses no
					// localization key.
					des.text = "Each attack has " + GameData.GetTowerSkillData( Constant.TOWER_SKILL.RAZOR,1).value[infoSkill.skillLevel] * 100 + "% chance to destroy enemy's armor.";
					info.text = string.Empty;
				}
				if (infoSkill.skillIndex == 2) {
					title.text = "Evasion Boost";
					des.text = "Soldier has " + GameData.GetTowerSkillData( Constant.TOWER_SKILL.RAZOR,2).value[infoSkill.skillLevel] * 100 + "% chance to evade attacks.";
					info.text = string.Empty;
				}
				if (infoSkill.skillIndex == 3) {
					title.text = "Spin attack";
					des.text = "Soldier has " + GameData.GetTowerSkillData( Constant.TOWER_SKILL.RAZOR,3).value[infoSkill.skillLevel] * 100 + "% change to AOE attack";
					info.text = string.Empty;
				}
				break;
			}
		} else if( infoSlot != null){
			// Sell and block slots have no tower data, so they return before the dictionary lookup
			// below.
			if (infoSlot.slotType == Constant.TOWER_TYPE.SELL) {
				title.text = "Sell";
				des.text = "Sell this tower.";
				info.text = string.Empty;
				return;
			}
			if (infoSlot.slotType == Constant.TOWER_TYPE.BLOCK) {
				title.text = "Break crystal";
				des.text = "Get +1 stragy base";
				info.text = string.Empty;
				return;
			}

			// The key is the enum name followed by the level; for example, ARCHER at level 2 gives
			// "ARCHER2". A missing key makes the indexer throw KeyNotFoundException, and the rest
			// of the text is not set.
			TowerData towerInfo = GameData.GetInstance ().towerDic [infoSlot.slotType.ToString () + infoSlot.slotLevel];

			// des starts as the shared damage and range lines, and the type cases below append to
			// it with +=, so they must run after this.
			des.text = "Damage: " + towerInfo.minDamage + "-" + towerInfo.maxDamage;
			// Uses the stored range rather than GetBattleRange, so GameManager range bonuses do
			// not change this wording.
			des.text += "\n"+CustomLocalization.Get("Tower_Range") + TowerData.GetTowerRangeText (towerInfo.range);

			// Levels 0 to 2 share a numbered title showing the level plus one, while levels 3 and
			// 4 each get a fixed title; tower types without a case keep their title and info from
			// earlier text.
			switch (infoSlot.slotType) {
			case Constant.TOWER_TYPE.ARCHER:
            {
                    if(infoSlot.slotLevel != 3 && infoSlot.slotLevel != 4)
                    {
                        title.text = "Machine gun lvl." + (infoSlot.slotLevel + 1);
                        // Fire rate wording exists only for levels 0 to 2.
                        if (infoSlot.slotLevel == 0)
                        {
                            info.text = "Fire rate: Average";
                        }
                        else if (infoSlot.slotLevel == 1)
                        {
                            info.text = "Fire rate: Fast";
                        }
                        if (infoSlot.slotLevel == 2)
                        {
                            info.text = "Fire rate: Very fast";
                        }
                    }
                    else if (infoSlot.slotLevel == 3)
                    {
                        title.text = "Nuclear Poison Pillar";
                        info.text = "Fire rate: Average\nRange: Great";
                    }
                    else
                    {
                        title.text = "Omega Laser Sniper";
                        info.text = "Fire rate: Slow\nRange: Extreme";
                    }
				break;
            }
			case Constant.TOWER_TYPE.CANON:
            {
                    if (infoSlot.slotLevel != 3 && infoSlot.slotLevel != 4)
                    {
                        title.text = "Artillery lvl." + (infoSlot.slotLevel + 1);
                    	info.text = "Fire rate: Very Low";
                    	des.text += "\nDeal AOE damage";
                    }
                    else if (infoSlot.slotLevel == 3)
                    {
                        title.text = "Omega Rocket Plasma";
                        des.text += "\nDeal AOE damage";
                        info.text = "Fire rate: Very Low";
                    }
                    else
                    {
                        title.text = "Gravity Nexon Tower";
                        des.text += "\nDeal AOE damage";
                        info.text = "Fire rate: Very Low";
                    }
                    break;
            }

			case Constant.TOWER_TYPE.BARRACK:
            {
                    if (infoSlot.slotLevel != 3 && infoSlot.slotLevel != 4)
                    {
                    	title.text = "Barrack lvl." + (infoSlot.slotLevel + 1);
                    	// The respawn time shown is the tower's fireRate value.
                    	info.text = "Respawn :" + towerInfo.fireRate + "s";
                    	des.text += "\nSpawn soldiers to stop enemmy";
                    }
                    else if (infoSlot.slotLevel == 3)
                    {
                        title.text = "Raven Base";
                        des.text += "\nHigh armor";
                        info.text = "Respawn :" + towerInfo.fireRate + "s";
                    }
                    else
                    {
                        title.text = "Reaper Base";
                        des.text += "\nRange attack";
                        info.text = "Respawn :" + towerInfo.fireRate + "s";
                    }
                    break;
            }
			case Constant.TOWER_TYPE.LASER:
            {

                    if (infoSlot.slotLevel != 3 && infoSlot.slotLevel != 4)
                    {
                        title.text = "Lighting Pillar lvl." + (infoSlot.slotLevel + 1);
                        // Armor ignore grows 25 per level: level 0 shows 25, level 2 shows 75.
                        des.text += "\nIgnore " + (25 + infoSlot.slotLevel * 25) + "% enemy's armor";
                        info.text = "Fire rate : Slow";
                    }
                    else if (infoSlot.slotLevel == 3)
                    {
                        title.text = "Omega Thunder Blaster";
                        des.text += "\nShock change";
                        info.text = "Fire rate : Avegare";
                    }
                    else
                    {
                        title.text = "Glory Thunder Striker";
                        des.text += "\nIgnore 100% enemy's armor";
                        info.text = "Fire rate : Infinity";
                    }
                    break;
            }
            }
		}
    }
}
