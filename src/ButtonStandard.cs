/*
 * Standard gacha button that draws using a gold box or 5000 gems, with a four-hour cooldown for
 * non-premium players. Each frame, Update refreshes the label and sprite; it needs an internet
 * connection and uses network time. OnBought spends a box or gems, opens the gem gacha view, and
 * saves the draw time to preferences under standardTime.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ButtonStandard : MonoBehaviour {

	public Text status;

	public Text goldBoxCount;

	bool canDraw;

	DateTime dailyTime;

	public Image buttonImg;

	public Sprite[] btStatus;

	const int boxPrice = 5000;

	// Use this for initialization
	void Start () {
		string dtString = Constant.GetStringPref ("standardTime", string.Empty);
		if (dtString == string.Empty) {
			// With no saved time, a fixed early date is used so the first check finds the cooldown
			// already over.
			dailyTime = new DateTime (1989, 12, 4);
		} else {
			dailyTime = Constant.ToDateTime (dtString);
		}
	}

	void OnEnable()
	{
		Init ();
	}

	void Init()
	{
		if (MapController.instance.GoldBoxCount > 0) {
			goldBoxCount.text = MapController.instance.GoldBoxCount.ToString ();
			goldBoxCount.gameObject.SetActive (true);
			status.gameObject.SetActive (false);
		} else {
			goldBoxCount.gameObject.SetActive (false);
			status.gameObject.SetActive (true);
		}
	}

	// Update is called once per frame
	void Update () {
		if (!NetWorkControl.GetInstance ().internetConnection) {
			status.text = "Loading";
			canDraw = false;
			return;
		}

		if (IAPManager.isPremium) {
			canDraw = true;
			if (MapController.instance.GoldBoxCount > 0) {
				buttonImg.sprite = btStatus [0];
			} else {
				if (CoinManager.instance.Gem >= boxPrice) {
					buttonImg.sprite = btStatus [0];
				} else {
					buttonImg.sprite = btStatus [1];
				}
			}
		} else {
			// Once canDraw is set, this branch stops updating the label until OnBought clears the
			// flag.
			if (!canDraw) {		
				DateTime cur = NetWorkControl.GetInstance ().GetCurrentTime ();
				TimeSpan sp = cur - dailyTime;			
				if (sp.TotalSeconds >= 14400) {
					canDraw = true;
					status.text = boxPrice.ToString ();
					if (CoinManager.instance.Gem >= boxPrice) {
						buttonImg.sprite = btStatus [0];
					} else {
						buttonImg.sprite = btStatus [1];
					}
				} else {
					// Remaining cooldown in seconds; e.g. 3600 seconds since the last draw leaves
					// 10800.
					int time = 14400 - (int)sp.TotalSeconds;
					status.text = Constant.SecondsToString (time);
				}
			}
		}
	}

	public void OnBought()
	{	
		if (!canDraw)
			return;

		BtGacha gachaInfo = GetComponent<BtGacha> ();
		// A tap on a button whose list is not current only switches to that list; a later tap
		// buys.
		if (!gachaInfo.controller.IsCurrent (gameObject)) {
			gachaInfo.OnClick ();
			return;
		}

		if (MapController.instance.GoldBoxCount > 0) {
			MapController.instance.GoldBoxCount--;			
			Init ();
		} else {
			if (boxPrice <= CoinManager.instance.Gem) {
				CoinManager.instance.Gem -= boxPrice;
			} else {
				return;
			}
		}

		gachaInfo.controller.view.Init(GachaView.GACHA_TYPE.GEM);
		dailyTime = NetWorkControl.GetInstance ().GetCurrentTime();
		Constant.SetStringPref ("standardTime", Constant.DtToString (dailyTime));
		canDraw = false;
	}
}
