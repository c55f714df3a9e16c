/*
 * Fills an enemy detail panel with localized text and stats looked up from game data by the enemy
 * type's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class WikiEnemyDetail : MonoBehaviour {

	public Image icon;
	public Text name;
	public Text des;

	public Text attack;
	public Text health;
	public Text speed;
	public Text armor;
	public Text skull;
	public Text special;

	// Use this for initialization
	void Start () {
		// Shows the small sand enemy with the icon already set on the panel.
		Init (EnemyData.ENEMY_TYPE.SAND_SMALL, icon.sprite);
	}

	public void Init(EnemyData.ENEMY_TYPE pType, Sprite spr) {
		icon.sprite = spr;
		// Keys are the enum name plus a suffix, e.g. SAND_SMALL gives "SAND_SMALL_title".
		name.text = CustomLocalization.Get (pType.ToString () + "_title");
		des.text = CustomLocalization.Get (pType.ToString () + "_des");
		special.text = CustomLocalization.Get (pType.ToString () + "_special");
		EnemyData eData = GameData.GetInstance ().enemyDic [pType.ToString ()];
		// Attack shows as "min-max", e.g. 4 and 8 give "4-8".
		attack.text = eData.minDamage.ToString () + "-" + eData.maxDamage.ToString();
		health.text = eData.health.ToString ();
		speed.text = Constant.GetSpeedStatus (eData.velocity);
		armor.text = Constant.GetArmorStatus (eData.physicArmor);
		skull.text = eData.skull.ToString ();
	}
}
