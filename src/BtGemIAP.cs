/*
 * Gem shop button for one in-app purchase pack. It shows the pack's localized price, starts a
 * purchase under the enum name, and credits the pack when a success event reports a matching
 * product id. Every enabled button listens to the same static events, so the id check keeps each
 * one from crediting other packs. Handlers are removed on both disable and destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtGemIAP : MonoBehaviour {

	/// <summary>
	/// Member names serve as store product ids through ToString, so renaming one changes the id
	/// that is bought and matched.
	/// </summary>
	public enum GEM_PACK
	{
		small_gem,
		normal_gem,
		big_gem,
		huge_gem,
		giant_gem,
	}

	public GEM_PACK gemIndex;

	public Text price;

	// Use this for initialization
	void Start () {
		string tmp = IAPManager.Instance.GetProductLocalizePrice (gemIndex.ToString ());
		price.text = tmp.ToString ();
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
		print ("gem success");
		if (string.Equals (productID.definition.id, gemIndex.ToString(), System.StringComparison.Ordinal)) {
			OnDeploy ();
			Constant.LogAnalytics ("Gem Shop", "purchase " + gemIndex.ToString() , "success");
		}
	}	

	/// <summary>
	/// Adds the pack's gems and shows the amount; the two largest packs also add gold boxes, e.g.
	/// giant_gem gives 60000 gems and 5 boxes.
	/// </summary>
	void OnDeploy(){
		switch (gemIndex) {
		case GEM_PACK.small_gem:
			CoinManager.instance.Gem += 1000;
			GemRoom.instance.gemText.Init(1000);
			break;
		case GEM_PACK.normal_gem:
			CoinManager.instance.Gem += 5500;
			GemRoom.instance.gemText.Init(5500);
			break;
		case GEM_PACK.big_gem:
			CoinManager.instance.Gem += 12000;
			GemRoom.instance.gemText.Init(12000);
			break;
		case GEM_PACK.huge_gem:
			CoinManager.instance.Gem += 24000;
			GemRoom.instance.gemText.Init(24000);
			MapController.instance.GoldBoxCount+=2;
			break;
		case GEM_PACK.giant_gem:
			CoinManager.instance.Gem += 60000;
			GemRoom.instance.gemText.Init(60000);
			MapController.instance.GoldBoxCount+=5;
			break;	
		}
	}

	void OnDisable(){
		IAPManager._OnPurchaseSuccessed -= IAPManager__OnPurchaseSuccessed;
		IAPManager._OnPurchaseFailed -= IAPManager__OnPurchaseFailed;
	}

	void OnDestroy(){
		IAPManager._OnPurchaseSuccessed -= IAPManager__OnPurchaseSuccessed;
		IAPManager._OnPurchaseFailed -= IAPManager__OnPurchaseFailed;
	}

	public void OnClick()
	{
		IAPManager.Instance.BuyProduct (gemIndex.ToString ());
	}
}
