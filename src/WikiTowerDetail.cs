/*
 * Fills a tower detail panel for a given type and level, building one key from both to fetch
 * localized text and the tower's data.
 */
using UnityEngine;
using UnityEngine.UI;

public class WikiTowerDetail : MonoBehaviour {

	public Image icon;
	public Text name;
	public Text des;

	public Text attack;
	public Text range;
	public Text speed;
	public Text price;
	public Text special;

	// Use this for initialization
	void Start () {
		// Shows the level-0 archer with the icon already set on the panel.
		Init (Constant.TOWER_TYPE.ARCHER, 0, icon.sprite);
	}

	public void Init(Constant.TOWER_TYPE pType, int pLevel, Sprite spr) {
		icon.sprite = spr;
		// Key joins type name and level, e.g. ARCHER with level 0 gives "ARCHER0_name".
		name.text = CustomLocalization.Get (pType.ToString () +  pLevel + "_name");
		des.text = CustomLocalization.Get (pType.ToString () +  pLevel + "_description");
		special.text = CustomLocalization.Get (pType.ToString () +  pLevel + "_special");
		// The same type-plus-level string, without suffix, indexes the tower data.
		TowerData td = GameData.GetInstance ().towerDic [pType.ToString () +  pLevel];
		attack.text = td.minDamage.ToString () + "-" + td.maxDamage.ToString();
		if (pType == Constant.TOWER_TYPE.BARRACK) {
			// Barracks show the raw fire rate in seconds, e.g. 10 gives "10s"; other towers get a
			// speed label instead.
			speed.text = td.fireRate.ToString () + "s";
		} else {
			speed.text = TowerData.GetTowerSpeedText (td.fireRate);
		}
		range.text = TowerData.GetTowerRangeText (td.range);
		price.text = td.cost.ToString ();
	}
}
