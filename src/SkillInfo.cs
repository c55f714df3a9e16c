/*
 * Shows one hero skill's level dots, next upgrade cost and add button. It takes saved levels out
 * of the hero room's skill points, and spends points to upgrade, saving each new level.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillInfo : MonoBehaviour {

	public GameObject[] skillPoints;
	public Image icon;
	public Text skillValue;
	public int skillIndex;
	public GameObject btAdd;

	HeroData data;

	HeroSkill heroSkill;
	int level;
	int value;

	public void Init(HeroData aData){

		data = aData;
		heroSkill = aData.heroSkills [skillIndex];

		level = Constant.GetHeroSkillLevel (data.type, skillIndex);
		for (int i = 0; i < 3; i++) {
			if (i < level) {
				// Takes the cost of every level already bought out of the room's skill points.
				// HeroRoomInfo.SkillPoint must hold the total before Init runs. Example: level 2
				// with costs {1,2,3} removes 3 and shows a next cost of 3.
				HeroRoomInfo.instance.SkillPoint -= heroSkill.points[i];
				skillPoints [i].SetActive (true);
			} else {
				skillPoints [i].SetActive (false);

			}
		}
		// At level 3 the value keeps its earlier number and the add button is hidden.
		if (level < 3) {
			value = heroSkill.points [level];
		} 
		skillValue.text = value.ToString();
		if (level > 2) {
			btAdd.SetActive(false);
		} else {
			btAdd.SetActive (true);
		}
		icon.sprite = HeroRoomInfo.instance.heroAtlas.GetSprite(data.type.ToString()+"skill"+skillIndex);
	}

	/// <summary>
	/// Refreshes the display only, with no point deduction, unlike Init.
	/// </summary>
	void ResetData(){

		for (int i = 0; i < 3; i++) {
			if (i < level) {
				skillPoints [i].SetActive (true);
			} else {
				skillPoints [i].SetActive (false);

			}
		}
		if (level < 3) {
			value = heroSkill.points [level];
		} 
		skillValue.text = value.ToString();
		if (level > 2) {
			btAdd.SetActive(false);
		} else {
			btAdd.SetActive (true);
		}
	}

	public void OnClick(){
		if (data.IsUnlock() && level < 3) {
			if (HeroRoomInfo.instance.SkillPoint >= value) {
				HeroRoomInfo.instance.SkillPoint -= value;
				level++;
				Constant.SetHeroSkillLevel (data.type, skillIndex, level);
				// The new level is written to disk at once.
				PlayerPrefs.Save ();
				ResetData ();
                Constant.LogAnalytics("Hero Room", "upgrade", data.type + "_skill_" + skillIndex + "_level_" + level,0);
                SoundManager.PlaySound ("unlock");
			}
		}
	}

	public void Reset(){
		level = 0;
		value = heroSkill.points [level];
		skillValue.text = value.ToString();
		// Sets the saved level to 0 and the next cost back to the first level's cost.
		Constant.SetHeroSkillLevel (data.type,skillIndex,0);
		for (int i = 0; i < 3; i++) {
			skillPoints [i].SetActive (false);
		}
		btAdd.SetActive (true);
	}

	public void OnClickInfo(){
		HeroRoomInfo.instance.InitSkillInfo (icon.sprite,skillIndex, level);
		SoundManager.PlaySound ("touch");
	}

	/// <summary>
	/// The same as OnClickInfo, but without the touch sound.
	/// </summary>
	public void InitInfo(){
		HeroRoomInfo.instance.InitSkillInfo (icon.sprite, skillIndex,level);
	}
}
