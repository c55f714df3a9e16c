using System.Collections;
using UnityEngine;

/// <summary>
/// Map-select scene singleton: holds the level progress the map nodes read, the open popup, the
/// saved free gold boxes, and opens the room a lost level asked for through firstIndex.
/// </summary>
public class MapController : MonoBehaviour
{
	public static MapController instance;

	/// <summary>
	/// Room to open on the next map visit: 1 hero room, 2 upgrade room, 3 item shop, 0 none.
	/// </summary>
	public static int firstIndex;

	/// <summary>
	/// The popup currently open on the map; each room sets it on Active and clears it on close.
	/// </summary>
	public GameObject popup;

	public int current_level;
	public int maplevel;
	public LevelInfo levelInfo;
	public HeroRoom heroRoom;

	/// <summary>
	/// Free gold boxes for the gacha, saved across runs.
	/// </summary>
	public int GoldBoxCount
	{
		get { return PlayerPrefs.GetInt("GoldBoxCount", 0); }
		set { PlayerPrefs.SetInt("GoldBoxCount", value); }
	}

	void Awake()
	{
		instance = this;
		// Read before any map node's Start, which compares its index with these.
		current_level = Constant.GetCurrentLevel();
		maplevel = Constant.GetCurrentMapLevel();
	}

	void Start()
	{
		SoundManager.PlayMusic("map_bg");
		int index = firstIndex;
		firstIndex = 0;
		if (index > 0)
		{
			StartCoroutine(OpenRoom(index));
		}
	}

	/// <summary>
	/// The rooms hide themselves when the scene starts (HeroRoom after 0.2 s), so the room is
	/// opened once that has happened.
	/// </summary>
	IEnumerator OpenRoom(int index)
	{
		yield return new WaitForSeconds(0.3f);
		switch (index)
		{
			case 1:
				heroRoom.Active();
				break;
			case 2:
				UpgradeRoom.instance.Active();
				break;
			case 3:
				ShopItem.instance.Active();
				break;
		}
	}
}
