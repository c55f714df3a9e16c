/*
 * Pauses play and fills four supply slots when Space is pressed or ShowShop is called; OnBack
 * resumes play and hides the backdrop. With fewer than two entries in listHero, slot 0 offers a
 * hero at a random level for gems and slots 1-3 offer items for oil; otherwise all four slots
 * offer items. listSupply must hold at least four entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndlessShop : MonoBehaviour 
{
    public static EndlessShop instance;
    public List<ItemSupply> listSupply;
    public List<HeroData.HERO_TYPE> listHero;
    public List<ShopItem.ITEM_TYPE> listItem;
    public GameObject black;

    /// <summary>
    /// Candidate hero levels; ShowShop picks an index with Random.Range(0, 3), whose int upper
    /// bound is exclusive, so 0, 1 or 2.
    /// </summary>
    private int[] heroLevel = { 4, 7, 10 };
    // Use this for initialization
    void Start () 
    {
        instance = this;
        listHero = new List<HeroData.HERO_TYPE>();
        listItem = new List<ShopItem.ITEM_TYPE>();
    }

    public void ShowShop()
    {
        listItem.Clear();
        if(listHero.Count <2)
        {
            listSupply[0].Init(ItemSupply.SUPPLY_TYPE.HERO, heroLevel[Random.Range(0,heroLevel.Length)], ItemSupply.CURRENCY.GEM, 1000);
            for(int i=1;i<4; i++)
            {
                listSupply[i].Init(ItemSupply.SUPPLY_TYPE.ITEM, 1, ItemSupply.CURRENCY.OIL, 300);
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                listSupply[i].Init(ItemSupply.SUPPLY_TYPE.ITEM, 1, ItemSupply.CURRENCY.OIL, 300);
            }
        }
        black.SetActive(true);
        Time.timeScale = 0;
    }

    public void OnBack()
    {
        Time.timeScale = 1;
        black.SetActive(false);
    }
	// Update is called once per frame
	void Update () 
    {
	    if(Input.GetKeyDown(KeyCode.Space))
        {
            ShowShop();
        }
	}
}
