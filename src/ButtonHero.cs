/*
 * A hero-room selection button. The static selectedImg and tickImg are shared by all buttons, so
 * only one highlight and one tick are active at a time. Start highlights and ticks the saved hero
 * and shows the lock on heroes that are not unlocked. A click highlights the button and opens
 * HeroRoomInfo for its hero.
 */
using UnityEngine;

public class ButtonHero : MonoBehaviour
{
	public static GameObject selectedImg;
	public static GameObject tickImg;
	public GameObject selected;
	public GameObject tick;
	public GameObject lockImg;
	public HeroData.HERO_TYPE heroType;
	private void Start()
	{
		if (Constant.GetSelectedHero() == (int)heroType)
		{
			Select();
			if (tickImg != null)
			{
				tickImg.SetActive(false);
			}
			tick.SetActive(true);
			tickImg = tick;
		}
		else
		{
			tick.SetActive(false);
			selected.SetActive(false);
		}
		bool unlocked = Constant.IsUnlockHero(heroType);
		lockImg.SetActive(!unlocked);
	}

	private void Select()
	{
		// Re-selecting the button that is already highlighted does nothing, so the info panel is
		// not reinitialised and no analytics event is logged again.
		if (selectedImg != selected)
		{
			if (selectedImg != null)
			{
				selectedImg.SetActive(false);
			}
			selectedImg = selected;
			selectedImg.SetActive(true);
			HeroRoomInfo.instance.Init(heroType, this);
			Constant.LogAnalytics("Hero Room", "select", heroType.ToString(), 0);
		}
	}

	public void OnClick()
	{
		Select();
		SoundManager.PlaySound("touch");
	}

	public void Unlock()
	{
		lockImg.SetActive(false);
	}
}
