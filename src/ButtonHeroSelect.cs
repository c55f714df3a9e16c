/*
 * Hero picker entry showing a hero's icon and level. Selecting it reports the hero to LevelInfo as
 * the main or the sub hero, depending on the pSub flag given to Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonHeroSelect : MonoBehaviour {

	public Image icon;
	public Text level;

	public LevelInfo controller;

	private HeroData.HERO_TYPE heroType;

	private bool isSub;
	
	public void Init(Sprite pIconSpr, HeroData.HERO_TYPE pType, bool pSub = false)
	{
		heroType = pType;
		icon.sprite = pIconSpr;
		int lv = Constant.GetHeroLevel(pType);
		level.text = lv.ToString();
		isSub = pSub;
	}

	public void OnSelect(){
		if (!isSub) {
			controller.OnSelectHero (heroType);
		} else {
			controller.OnSelectSubHero (heroType);
		}
	}	
}
