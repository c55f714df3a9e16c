/*
 * Displays one shop item's price and owned count, and marks which item is selected. A single
 * static selection is shared by every button. Selecting a button passes it to the shop panel's
 * Init. Buying raises the saved count by one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonShopItem : MonoBehaviour
{
	/// <summary>
	/// Shared by all buttons so only one highlight is active at a time; Start preselects the tower
	/// boost button.
	/// </summary>
	public static ButtonShopItem selectedItem;

	public ShopItem.ITEM_TYPE itemType;

	public Text txtPrice;

	public Text txtCount;

	public Image icon;

	public GameObject selectedImg;

	public int price;

	public int count;

	private void Start()
	{
		// The enum's integer value indexes the price table, so enum order must match the table's
		// order.
		this.price = ShopItem.ITEM_PRICE[(int)this.itemType];
		this.txtPrice.text = this.price.ToString();
		this.count = Constant.GetShopItemCount(this.itemType);
		this.txtCount.text = this.count.ToString();
		if (this.itemType == ShopItem.ITEM_TYPE.TOWER_BOOST)
		{
			ButtonShopItem.selectedItem = this;
			ShopItem.instance.Init(this);
			this.selectedImg.SetActive(true);
		}
	}

	public void OnClick()
	{
		// Init runs even when this button is already selected, so the panel is refreshed on every
		// click.
		ShopItem.instance.Init(this);
		SoundManager.PlaySound("touch");
		if (ButtonShopItem.selectedItem != this)
		{
			if (ButtonShopItem.selectedItem != null)
			{
				ButtonShopItem.selectedItem.selectedImg.SetActive(false);
			}
			ButtonShopItem.selectedItem = this;
			ButtonShopItem.selectedItem.selectedImg.SetActive(true);
		}
	}

	public void Reset()
	{
		this.count = Constant.GetShopItemCount(this.itemType);
		this.txtCount.text = this.count.ToString();
	}

	/// <summary>
	/// The count is saved before the label changes. No price is deducted here.
	/// </summary>
	public void OnBuy()
	{
		this.count++;
		Constant.SetShopItemCount(this.itemType, this.count);
		this.txtCount.text = "x" + this.count.ToString();
		Constant.LogAnalytics("Shop", "purchase", this.itemType.ToString(), 0L);
		SoundManager.PlaySound("unlock");
	}
}
