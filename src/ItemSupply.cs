/*
 * Shop slot that offers either a random item or a random hero at a given level, priced in gems or
 * oil. Init picks an item not yet in EndlessShop.listItem, or a hero that is not the main hero,
 * not CAPTAIN_LEO and not already in EndlessShop.listHero. It then records the pick and fills in
 * the icons and texts. OnBuy charges the price and either adds the item through ButtonGameItem or
 * records the hero. A bought hero is spawned only when this slot is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class ItemSupply : MonoBehaviour
{
	public enum SUPPLY_TYPE
	{
		ITEM,
		HERO,
	}

	public enum CURRENCY
	{
		GEM,
		OIL,
	}

	public ShopItem.ITEM_TYPE itemType;
	public HeroData.HERO_TYPE heroType;
	public int itemValue;

	public SUPPLY_TYPE supplyType;
	public CURRENCY currencyType;

	public Image iconCurrency;
	public Image iconItem;
	public Sprite[] spriteCurrency;
	public Sprite[] spriteItem;
	public Text valueText;
	public Text priceText;
	public int price;

	public SpriteAtlas heroAtlas;

	public GameObject buttonBuy;

	bool isBoughtHero;

	public void Init(SUPPLY_TYPE aType, int aValue, CURRENCY aCurrency, int price)
	{
		if (aType == SUPPLY_TYPE.ITEM)
		{
			// The first pick covers types 0 to 5, SOLDIER included if it is not listed; only the
			// rerolls below turn SOLDIER into TOWER_BOOST.
			itemType = (ShopItem.ITEM_TYPE)Random.Range(0, 6);
			//Different item
			while (EndlessShop.instance.listItem.Contains(itemType))
			{
				itemType = (ShopItem.ITEM_TYPE)Random.Range(0, 6);
				if (itemType == ShopItem.ITEM_TYPE.SOLDIER)
				{
					itemType = ShopItem.ITEM_TYPE.TOWER_BOOST;
				}
			}
			// Recording the pick keeps later slots from offering the same item.
			EndlessShop.instance.listItem.Add(itemType);
			itemValue = aValue;
			valueText.text = itemValue.ToString();
			iconItem.sprite = spriteItem[(int)itemType];
		}
		else
		{
			List<HeroData.HERO_TYPE> candidates = new List<HeroData.HERO_TYPE>();
			// Hero types 0 to 7 are candidates, minus the main hero, CAPTAIN_LEO and those hired.
			for (int i = 0; i < 8; i++)
			{
				HeroData.HERO_TYPE heroType = (HeroData.HERO_TYPE)i;
				//Different from mainhero
				if (heroType == GameManager.instance.mainHero.heroType)
				{
					continue;
				}
				//Different from support hero
				if (heroType == HeroData.HERO_TYPE.CAPTAIN_LEO)
				{
					continue;
				}
				bool isOwn = false;
				for (int j = 0; j < EndlessShop.instance.listHero.Count; j++)
				{
					//Different from hero in shop
					if (heroType == EndlessShop.instance.listHero[j])
					{
						isOwn = true;
					}
				}
				if (isOwn)
				{
					continue;
				}
				candidates.Add(heroType);
			}
			// The exclusive max keeps the index in range; an empty candidate list throws here.
			heroType = candidates[Random.Range(0, candidates.Count)];
			// For heroes, itemValue is the level shown after lv. and passed on when the hero is
			// spawned.
			itemValue = aValue;
			valueText.text = heroType.ToString() + " lv." + itemValue;
			iconItem.sprite = heroAtlas.GetSprite(heroType.ToString() + "_icon");
		}
		supplyType = aType;
		currencyType = aCurrency;
		// spriteCurrency is indexed by CURRENCY: GEM at 0, OIL at 1.
		iconCurrency.sprite = spriteCurrency[(int)currencyType];
		this.price = price;
		priceText.text = price.ToString();
		// Re-enabling buying and clearing the bought flag lets a reused slot start fresh.
		buttonBuy.SetActive(true);
		isBoughtHero = false;
	}

	public void OnBuy()
	{
		// A gem price is subtracted directly when affordable, and an unaffordable gem price
		// returns without buying. An oil price goes through SpendCoin, and a false result aborts
		// the purchase.
		if (currencyType == CURRENCY.GEM && price <= CoinManager.instance.Gem)
			CoinManager.instance.Gem -= price;
		else if (currencyType == CURRENCY.GEM || !CoinManager.instance.SpendCoin(price))
			return;
		// Hiding the button blocks a second purchase until the next Init.
		buttonBuy.SetActive(false);
		if (supplyType == SUPPLY_TYPE.ITEM)
		{
			ButtonGameItem.instance.AddItem(itemType);
		}
		else
		{
			isBoughtHero = true;
			// Adding the hero to listHero keeps later hero picks from offering it again.
			EndlessShop.instance.listHero.Add(heroType);
		}
	}

	void OnDisable()
	{
		if (isBoughtHero)
		{
			// The hero is spawned when the slot is disabled, with itemValue as its level.
			GameManager.instance.SpawnHeroSupply((int)heroType, itemValue);
		}
	}
}
