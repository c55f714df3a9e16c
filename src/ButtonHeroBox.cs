/*
 * Purchase button for the hero_box product; once a purchase succeeds it opens a premium gacha
 * draw. While the store returns an empty price, the label shows a status text and a new coroutine
 * retries every two seconds. Success events are filtered by product id because every listener
 * receives them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ButtonHeroBox : MonoBehaviour {

	public Text price;
	public BtGacha gacha;
	
	void Start(){		
		StartCoroutine (GetInfo ());
	}

	IEnumerator GetInfo(){		
		
		string tmp = IAPManager.Instance.GetProductLocalizePrice ("hero_box");		
		if (tmp != string.Empty) {
			price.text = tmp.ToString ();
		} else {			
			// Tells apart a store that is ready but has no price for this product from one that
			// has not finished initializing.
			if (IAPManager.Instance.IsInitialized ()) {
				price.text = "Unknown";
			} else {
				price.text = "Not init";
			}
			yield return new WaitForSeconds (2f);
			StartCoroutine (GetInfo ());
		}
	}

	public void OnClick()
	{
		IAPManager.Instance.BuyProduct ("hero_box");
	}

	void OnEnable(){
		IAPManager._OnPurchaseSuccessed += IAPManager__OnPurchaseSuccessed;
		IAPManager._OnPurchaseFailed += IAPManager__OnPurchaseFailed;
	}

	void IAPManager__OnPurchaseFailed (UnityEngine.Purchasing.Product productID)
	{
		Constant.LogAnalytics ("Gacha", "purchase", "fail");
	}

	void IAPManager__OnPurchaseSuccessed (UnityEngine.Purchasing.Product productID)
	{
		print ("hero_box success");
		if (string.Equals (productID.definition.id, "hero_box", System.StringComparison.Ordinal)) {
			OnDeploy ();
			Constant.LogAnalytics ("Gacha", "purchase", "success");
		}
	}

	public void OnDeploy(){
		gacha.controller.view.Init (GachaView.GACHA_TYPE.PREMIUM);
	}

	void OnDisable(){
		IAPManager._OnPurchaseSuccessed -= IAPManager__OnPurchaseSuccessed;
		IAPManager._OnPurchaseFailed -= IAPManager__OnPurchaseFailed;
	}

	void OnDestroy(){
		IAPManager._OnPurchaseSuccessed -= IAPManager__OnPurchaseSuccessed;
		IAPManager._OnPurchaseFailed -= IAPManager__OnPurchaseFailed;
	}
}
