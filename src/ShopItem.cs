/*
 * Runs the shop item popup. It shows the selected button's localized name, description, price and
 * tutorial image, and buys it with gems. Static helpers pick a random item with odds inversely
 * proportional to price.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour {

	public static ShopItem instance;
	public Animator anim;
	public Animator white;
	public Image tutorialImg;
	public Sprite[] tutorialSprs;

	ButtonShopItem selected;

	public Text name;
	public Text des;
	public Text price;
	public GameObject disable;

	void Awake () {
		instance = this;
		// The popup starts hidden; Active opens it.
		gameObject.SetActive (false);
	}

	public enum ITEM_TYPE{
		EXP,
		HEALTH,
		OIL,
		TOWER_BOOST,
		BOOM,
		SHIELD,
		RESET,
		SOLDIER,
	}

	/// <summary>
	/// Indexed by ITEM_TYPE ordinal: EXP 600, HEALTH 300, OIL 800, TOWER_BOOST 250, BOOM 999,
	/// SHIELD 100, RESET 250.
	/// </summary>
	public static int[] ITEM_PRICE = new int[]{ 600, 300, 800, 250, 999 ,100, 250};

	public static ITEM_TYPE GetRandomItem(){
		float value = 0;
		value += GetItemChange (ITEM_TYPE.EXP);
		float expValue = value;
		value += GetItemChange (ITEM_TYPE.HEALTH);
		float healthValue = value;
		value += GetItemChange (ITEM_TYPE.OIL);
		float oilValue = value;
		value += GetItemChange (ITEM_TYPE.TOWER_BOOST);
		float towerValue = value;
		value += GetItemChange (ITEM_TYPE.BOOM);
		float boomValue = value;
		value += GetItemChange (ITEM_TYPE.SHIELD);
		// t falls in 0.0001–0.9999 and is compared against cumulative shares. For example, EXP
		// covers about the first 0.078.
		float t = Random.Range (1, 10000) / 10000f;
		if (t <= expValue) {
			return ITEM_TYPE.EXP;
		} else if (t <= healthValue) {
			return ITEM_TYPE.HEALTH;
		} else if (t <= oilValue) {
			return ITEM_TYPE.OIL;
		} else if (t <= towerValue) {
			return ITEM_TYPE.TOWER_BOOST;
		} else if (t <= boomValue) {
			return ITEM_TYPE.BOOM;
		} else {
			return ITEM_TYPE.SHIELD;
		}
	}
	public static float GetItemChange(ITEM_TYPE pType){
		float t = 0;
		// Sums 1/price over the first six items, so their chances add up to 1. Example: that sum
		// is about 0.02125, so SHIELD gets 1/(100 × 0.02125), or about 0.47.
		for (int i = 0; i < 6; i++) {
			t += 1.0f / ITEM_PRICE [i];
		}
		return 1.0f / (ITEM_PRICE [(int)pType] * t);
	}

	public void Active(){
		MapController.instance.popup = gameObject;
		gameObject.SetActive (true);
		transform.localPosition = Vector3.zero;
		anim.Play ("play",0,0);
	}


	public void OnBack(){
		// The popup reference is cleared only if it still points here.
		if(MapController.instance.popup == gameObject){
			MapController.instance.popup = null;
		}
		gameObject.SetActive (false);
		// The panel is moved far off screen as well as hidden.
		transform.localPosition = Vector3.up*3000;
		SoundManager.PlaySound("touch");
	}

	public void OnUpgradeClick(){
		if (selected.price <= CoinManager.instance.Gem) {
			CoinManager.instance.Gem -= selected.price;
			selected.OnBuy ();
			white.Play ("white");
		}
	}

	public void Init(ButtonShopItem item){
		white.Play ("white");
		selected = item;
		name.text = CustomLocalization.Get (item.itemType.ToString()+"_name");		
		des.text = CustomLocalization.Get (item.itemType.ToString()+"_des");		
		price.text = item.price.ToString ();
		disable.SetActive (item.price > CoinManager.instance.Gem);
		// tutorialSprs must follow the ITEM_TYPE order.
		tutorialImg.sprite = tutorialSprs [(int)item.itemType];

	}
}
