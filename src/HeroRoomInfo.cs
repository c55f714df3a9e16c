/*
 * A hero detail panel. Init looks up a hero's HeroData and fills stats, lock and selection state,
 * card progress, skills and unlock price. The other handlers act on that stored state, so Init
 * must run before them. A hero is unlocked either by in-app purchase, whose success event reaches
 * the handler subscribed while the panel is enabled, or by spending collected cards in OnUnlock.
 * On a hero that is already unlocked, OnUnlock raises the card cap instead. Both paths save the
 * change through Constant or PlayerPrefs and then refresh the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class HeroRoomInfo : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so it points at the panel that awoke last.
	/// </summary>
	public static HeroRoomInfo instance;
	public Text heroName;
	public Image icon;
	public Image cardBack;
	public GameObject[] listCard;
	private GameObject currentCard;
	public Image white;
	public Text txtHeroLevel;
	public Text txtDamage;
	public Text txtHealth;
	public Text txtArmor;
	public Text txtSpeed;
	public GameObject buyGroup;
	public GameObject unSelect;
	public GameObject select;
	public Text price;
	public Text cardNum;
	public Text cardStatus;
	public Image cardImg;
	public Image skillIcon;
	public Text skillPointTxt;
	public Text skilltitle;
	public Text skillDes;
	public SkillInfo[] listSkills;
	/// <summary>
	/// Not serialized; Init sets it from data each time.
	/// </summary>
	[System.NonSerialized]
	public int heroLevel;
	public Text mapPoints;
	public Image mapIcons;
	public Image expBar;
	public Text infoTitle;
	public Text infoDes;
	public Text textUnlock;
	public Text textUpgrade;
	public GameObject btBuy;
	public SpriteAtlas heroAtlas;
	/// <summary>
	/// Setting the pool updates both labels. The map badge shows only when points remain and this
	/// hero is the selected one. The setter reads data, so Init must set data before any
	/// assignment.
	/// </summary>
	public int SkillPoint {
		get
		{
			return _skillPoint;
		}
		set
		{
			_skillPoint = value;
			skillPointTxt.text = _skillPoint.ToString();
			mapPoints.text = _skillPoint.ToString();
			mapPoints.transform.parent.gameObject.SetActive (_skillPoint > 0 && Constant.GetSelectedHero () == (int)data.type);
		}
	}
	private int _skillPoint;
	/// <summary>
	/// Cards owned for the current hero. OnUnlock keeps it in step with the count Constant stores.
	/// </summary>
	private int cardNumer;
	private ButtonHero btHero;
	private HeroData data;
	private bool isUnlock;
	/// <summary>
	/// Cards needed to unlock or upgrade: the hero's base requirement plus 5 for each card upgrade
	/// already made.
	/// </summary>
	private int cardMax;
	private int cardUpgrade;

	private void Awake(){
		instance = this;
	}

	public void OnInfoClick(){
		// Cancelling all tweens stops a half-done flip before the new one starts. The icon turns
		// edge-on first, and only when that ends does the card back turn face-on. OnBackClick runs
		// the same flip in reverse.
		LeanTween.cancelAll ();
		LeanTween.rotate (icon.gameObject, Vector3.up * 90, .25f).setOnComplete (delegate(){
			LeanTween.rotate (cardBack.gameObject, Vector3.zero, .25f);
		});
		Constant.LogAnalytics ("Hero Room", "read", data.type.ToString () + "_des", 0, null);
		SoundManager.PlaySound ("touch");
	}

	public void OnBackClick(){
		LeanTween.cancelAll ();
		LeanTween.rotate (cardBack.gameObject, Vector3.up * -90, .25f).setOnComplete (delegate(){
			LeanTween.rotate (icon.gameObject, Vector3.zero, .25f);
		});
		SoundManager.PlaySound ("touch");
	}

	public void Init(HeroData.HERO_TYPE pType, ButtonHero pBtHero ){
		data = GameData.GetInstance ().heroDic [pType.ToString ()];
		infoTitle.text = pType.ToString ();
		infoDes.text = "\n" + CustomLocalization.Get (pType.ToString () + "_Story");
		btHero = pBtHero;
		white.GetComponent<Animator> ().Play ("white");
		// Every stat label below uses this level.
		heroLevel = data.GetLevel ();
		txtDamage.text = data.GetMinDamage (heroLevel) + "~" + data.GetMaxDamage (heroLevel);
		txtHealth.text = data.GetHealth(heroLevel).ToString();
		float armor = data.GetArmor (heroLevel);
		txtArmor.text = Constant.GetArmorStatus (armor);
		txtSpeed.text = Constant.GetFirerateStatus (data.fireRate);
		isUnlock = Constant.IsUnlockHero (pType);
		// An unlocked hero shows select or unselect, depending on whether it is the stored
		// selected hero. A locked hero shows the buy group instead.
		if (isUnlock) {
			buyGroup.SetActive (false);
			if (Constant.GetSelectedHero () == (int)pType) {
				unSelect.SetActive (true);
				select.SetActive (false);
				mapIcons.sprite = btHero.GetComponent<Image> ().sprite;
				mapIcons.color = new Color (1, 1, 1, 1);
			} else {
				select.SetActive(true);
				unSelect.SetActive (false);
			}
		} else {
			select.SetActive (false);
			unSelect.SetActive (false);
			buyGroup.SetActive (true);
			cardNum.text = "0/10";
		}

		txtHeroLevel.text = heroLevel.ToString();
		// Four skill points per level above 1, so level 3 gives 8. The setter also refreshes the
		// labels.
		SkillPoint = (heroLevel - 1) * 4;
		for (int i = 0; i < listSkills.Length; i++) {
			listSkills [i].Init (data);
		}

		// The first skill's info is shown after every Init.
		listSkills[0].InitInfo();

		if (currentCard != null) {
			currentCard.SetActive (false);
		}

		// Cards are indexed by the hero type's enum value. The previous hero's card is hidden
		// first, so only one shows.
		currentCard = listCard [(int)pType];
		currentCard.SetActive (true);

		cardNumer = Constant.GetHeroCard (pType);
		cardUpgrade = PlayerPrefs.GetInt (data.type.ToString () + "cardUpgrade", 0);
		// For example, a base of 10 with 2 upgrades gives a cap of 10 + 2 * 5 = 20.
		cardMax = HeroData.HERO_CARD [(int)pType] + cardUpgrade * 5;

		cardNum.text = cardNumer + "/" + cardMax;
		if (cardUpgrade > 0) {
			textUpgrade.text = "+" + cardUpgrade.ToString ();
		} else {
			textUpgrade.text = string.Empty;
		}

		// The full card art shows only when enough cards are owned; otherwise the "_dis" sprite is
		// used.
		if (cardNumer >= cardMax) {
			cardImg.sprite = heroAtlas.GetSprite (pType.ToString () + "_card");
		} else {
			cardImg.sprite = heroAtlas.GetSprite (pType.ToString () + "_card_dis");
		}

		if (isUnlock) {
			cardStatus.text = ("Upgrade");
		} else {
			cardStatus.text = ("Unlock");
		}

		heroName.text = pType.ToString ();
		int hExp = Constant.GetHeroExp (pType);
		// The bar shows stored experience as a fraction of the amount needed to pass the current
		// level.
		expBar.fillAmount = (float)hExp / (float)Constant.GetNextExperianceLevel (heroLevel);

		// PODI and NOVA can't be bought here, so their buy button is hidden and an unlock note is
		// shown. The others show the store price, or "Loading" while the localized price is still
		// empty.
		switch (data.type) {
		case HeroData.HERO_TYPE.PODI:
			textUnlock.text = "Map 11\nUnlock";
			textUnlock.gameObject.SetActive (true);
			btBuy.SetActive (false);
			break;
		case HeroData.HERO_TYPE.NOVA:
			textUnlock.text = "Map 6\nUnlock";
			textUnlock.gameObject.SetActive (true);
			btBuy.SetActive (false);
			break;
		case HeroData.HERO_TYPE.HONNER:
			if (IAPManager.Instance.GetProductLocalizePrice ("honner_unlock") != string.Empty) {
				price.text = IAPManager.Instance.GetProductLocalizePrice ("honner_unlock");
			} else {
				price.text = "Loading";
			}
			textUnlock.gameObject.SetActive (false);
			btBuy.SetActive (true);
			break;
		case HeroData.HERO_TYPE.MINER:
			if (IAPManager.Instance.GetProductLocalizePrice ("miner_unlock") != string.Empty) {
				price.text = IAPManager.Instance.GetProductLocalizePrice ("miner_unlock");
			} else {
				price.text = "Loading";
			}
			textUnlock.gameObject.SetActive (false);
			btBuy.SetActive (true);
			break;
		case HeroData.HERO_TYPE.TIN:
			if (IAPManager.Instance.GetProductLocalizePrice ("tin_unlock") != string.Empty) {
				price.text = IAPManager.Instance.GetProductLocalizePrice ("tin_unlock");
			} else {
				price.text = "Loading";
			}
			textUnlock.gameObject.SetActive (false);
			btBuy.SetActive (true);
			break;
		case HeroData.HERO_TYPE.ADA:
			if (IAPManager.Instance.GetProductLocalizePrice ("ada_unlock") != string.Empty) {
				price.text = IAPManager.Instance.GetProductLocalizePrice ("ada_unlock");
			} else {
				price.text = "Loading";
			}
			textUnlock.gameObject.SetActive (false);
			btBuy.SetActive (true);
			break;
		}
	}

	public void OnBuy(){
		// PODI and NOVA start no purchase; their cases do nothing.
		switch(data.type){
			case HeroData.HERO_TYPE.PODI:
				break;
			case HeroData.HERO_TYPE.NOVA:
				break;
			case HeroData.HERO_TYPE.HONNER:
				IAPManager.Instance.BuyProduct ("honner_unlock");
				break;
			case HeroData.HERO_TYPE.MINER:
				IAPManager.Instance.BuyProduct ("miner_unlock");
				break;
			case HeroData.HERO_TYPE.TIN:
				IAPManager.Instance.BuyProduct ("tin_unlock");
				break;
			case HeroData.HERO_TYPE.ADA:
				IAPManager.Instance.BuyProduct ("ada_unlock");
				break;
		}
	}

	private void OnEnable () {
		// The handler is removed on disable or destroy, so it runs only while the panel is
		// enabled.
		IAPManager._OnPurchaseSuccessed += IAPManager__OnPurchaseSuccessed;
	}

	private void IAPManager__OnPurchaseSuccessed (UnityEngine.Purchasing.Product productID) {
		// Maps the product id back to its hero. Ids not listed here are ignored.
		if (string.Equals (productID.definition.id, "honner_unlock")) {
			OnBuySuccess (HeroData.HERO_TYPE.HONNER);
		} else if (string.Equals (productID.definition.id, "miner_unlock")) {
			OnBuySuccess (HeroData.HERO_TYPE.MINER);
		} else if (string.Equals (productID.definition.id, "tin_unlock")) {
			OnBuySuccess (HeroData.HERO_TYPE.TIN);
		} else if (string.Equals (productID.definition.id, "ada_unlock")) {
			OnBuySuccess (HeroData.HERO_TYPE.ADA);
		}
	}

	private void OnDisable () {
		IAPManager._OnPurchaseSuccessed -= IAPManager__OnPurchaseSuccessed;
	}

	private void OnDestroy () {
		IAPManager._OnPurchaseSuccessed -= IAPManager__OnPurchaseSuccessed;
	}

	private void OnBuySuccess(HeroData.HERO_TYPE heroType){
		// Saves the unlock, updates the hero button, and makes the new hero the selected one
		// through OnSelect.
		Constant.UnlockHero (heroType);
		btHero.Unlock ();
		isUnlock = true;
		buyGroup.SetActive (false);
		OnSelect();
		Constant.LogAnalytics ("Hero Room", "purchase", heroType.ToString (), 0, null);
		SoundManager.PlaySound ("unlock");
	}

	public void OnUnlock(){
		// Nothing happens unless enough cards are owned. The cost comes off both the local count
		// and the stored count, so 12 cards against a cap of 10 leaves 2.
		if (cardNumer >= cardMax) {
			cardNumer -= cardMax;
			cardNum.text = cardNumer + "/" + cardMax;
			Constant.SpendHeroCard (data.type, cardMax);
			if (!isUnlock) {
				// A locked hero is unlocked and selected, then Init reruns to refresh every label.
				Constant.UnlockHero (data.type);
				btHero.Unlock ();
				isUnlock = true;
				if (isUnlock) {
					cardStatus.text = ("Upgrade");
				} else {
					cardStatus.text = ("Unlock");
				}
				OnSelect ();
				buyGroup.SetActive (false);
				Constant.LogAnalytics ("Hero Room", "unlock", data.type.ToString(), 0, null);
				Init (data.type, btHero);
			} else{
				// An unlocked hero gains a card upgrade instead, stored under the type name plus
				// "cardUpgrade". Init rereads it, so the next cap rises by 5, for example from 10
				// to 15.
				int curUpgrade = PlayerPrefs.GetInt (data.type.ToString () + "cardUpgrade", 0);
				curUpgrade++;
				cardUpgrade++;
				PlayerPrefs.SetInt (data.type.ToString () + "cardUpgrade", curUpgrade);
				Constant.LogAnalytics ("Hero Room", "upgrade_card", data.type.ToString(), 0, null);
				Init (data.type, btHero);
			}

			SoundManager.PlaySound ("unlock");
		}
	}

	public void OnSelect(){
		// Only one tick shows across the hero buttons: the static ButtonHero.tickImg is hidden,
		// then pointed at this button's tick.
		Constant.SetSelectedHero ((int)data.type);
		unSelect.SetActive (true);
		select.SetActive (false);
		if (ButtonHero.tickImg != null) {
			ButtonHero.tickImg.SetActive (false);
		}
		ButtonHero.tickImg = btHero.tick;
		ButtonHero.tickImg.SetActive (true);
		mapIcons.color = new Color (1, 1, 1, 1);
		mapIcons.sprite = btHero.GetComponent<Image> ().sprite;
		// The selected-hero check from the SkillPoint setter isn't needed here, because this hero
		// has just become the selected one.
		mapPoints.transform.parent.gameObject.SetActive (_skillPoint > 0);
		SoundManager.PlaySound ("touch");
	}

	public void OnUnSelect(){
	}

	public void ResetPoint(){
		// Gives back the full point pool for the current level and resets each skill entry.
		SkillPoint = (heroLevel - 1) * 4;
		for (int i = 0; i < listSkills.Length; i++) {
			listSkills [i].Reset ();
		}

		Constant.LogAnalytics ("Hero Room", "reset ", data.type.ToString(), 0, null);
		SoundManager.PlaySound ("touch");
	}

	public void InitSkillInfo(Sprite image, int index, int level){
		// Level 3 reads the same value entry as level 2.
		if (level == 3) {
			level = 2;
		}
		skillIcon.sprite = image;
		// The key is the lowercased type name plus the 1-based skill number. ZACK with index 0
		// gives "zack_skill1", and the title key "zack_skill1_title".
		string keyDes = data.type.ToString () + "_skill" + (index + 1).ToString ();
		keyDes = keyDes.ToLower ();
		string keyTitle = keyDes + "_title";
		skilltitle.text = CustomLocalization.Get (keyTitle);
		// For each hero, some skills show their value multiplied by 100, so 0.25 shows as 25, and
		// others show it as stored. Hero types or indices without a case leave the previous
		// description in place.
		switch(data.type){
		case HeroData.HERO_TYPE.ZACK:
			switch(index){
			case 0:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", data.heroSkills [index].value [level].ToString ());
				break;
			case 1:
			case 2:
			case 3:
			case 4:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", (data.heroSkills [index].value [level] * 100).ToString ());
				break;
			}
			break;
		case HeroData.HERO_TYPE.NOVA:
			switch(index){
			case 0:
			case 2:
			case 3:
			case 4:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", (data.heroSkills [index].value [level] * 100).ToString ());
				break;
			case 1:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", data.heroSkills [index].value [level].ToString ());
				break;
			}
			break;
		case HeroData.HERO_TYPE.PODI:
			switch(index){
			case 3:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", (data.heroSkills [index].value [level] * 100).ToString ());
				break;
			case 0:
			case 1:
			case 2:
			case 4:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", data.heroSkills [index].value [level].ToString ());
				break;
			}
			break;
		case HeroData.HERO_TYPE.HONNER:
			switch(index){
			case 0:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", (data.heroSkills [index].value [level] * 100).ToString ());
				break;
			case 1:
			case 3:
			case 4:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", data.heroSkills [index].value [level].ToString ());
				break;
			case 2:
				// "[VALUE]" is replaced first and does not match "[VALUE1]". That placeholder gets
				// a range rising by 200 per level: level 0 gives 100~500 and level 2 gives
				// 500~900.
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", data.heroSkills [index].value [level].ToString ())
					.Replace("[VALUE1]", (100 + Mathf.Min(2, level) * 200) + "~" + (500 + Mathf.Min(2, level) * 200));
				break;
			}
			break;
		case HeroData.HERO_TYPE.TIN:
			switch(index){
			case 3:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", (data.heroSkills [index].value [level] * 100).ToString ());
				break;
			case 1:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", data.heroSkills [index].value [level].ToString ())
					.Replace("[VALUE1]", (data.heroSkills[index].timeSpawn[level] * 100).ToString ());
				break;
			case 0:
			case 2:
			case 4:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", data.heroSkills [index].value [level].ToString ());
				break;
			}
			break;
		case HeroData.HERO_TYPE.ADA:
			switch(index){
			case 1:
			case 2:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", (data.heroSkills [index].value [level] * 100).ToString ());
				break;
			case 0:
			case 3:
			case 4:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", data.heroSkills [index].value [level].ToString ());
				break;
			}
			break;
		case HeroData.HERO_TYPE.MINER:
			switch(index){
			case 0:
			case 1:
			case 2:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", (data.heroSkills [index].value [level] * 100).ToString ());
				break;
			case 3:
			case 4:
				skillDes.text = CustomLocalization.Get (keyDes).Replace ("[VALUE]", data.heroSkills [index].value [level].ToString ());
				break;
			}
			break;
		}
	}
}
