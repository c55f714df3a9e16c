/*
 * Shows a popup for a newly unlocked tower. It scales the panel and fades its alpha from 0 to 1
 * over 0.3 seconds, then fills the icon and texts from the tower type and level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UnlockTowerPopup : MonoBehaviour 
{

	public CanvasGroup popup;
	public Image icon;
	public Text title;
	public Text des1;
	public Text des2;

	public Constant.TOWER_TYPE type;
	public int level;
    int step = 0;

	void Start () 
	{
		LeanTween.scale (popup.GetComponent<RectTransform>(), new Vector3(1.0f, 1.0f, 1.0f), 0.3f);
		LeanTween.value(0.0f, 1.0f, 0.3f).setOnUpdate(delegate (float value) {popup.alpha = value;});	
		// The sprite and all localization keys join the enum name and level, so ARCHER with level
		// 2 gives ARCHER2, ARCHER2_title and so on.
		icon.sprite = Resources.Load<SpriteAtlas>("WikiImages").GetSprite(type.ToString() + level);
		title.text = CustomLocalization.Get("unlocked") + " " + CustomLocalization.Get(type.ToString() + level + "_title");
		des1.text = CustomLocalization.Get(type.ToString() + level + "_des");
		des2.text = " " + CustomLocalization.Get(type.ToString() + level + "_des1");
	}
	public void OnClose()
	{
		gameObject.SetActive(false);
	}
}
