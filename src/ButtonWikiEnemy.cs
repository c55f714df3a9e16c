/*
 * Enemy entry in the wiki list that shows the enemy's sprite, with a lock overlay for enemies
 * still flagged as new. Clicking an unlocked entry makes it the single selected entry in ListWiki,
 * deselects the previous one, and fills the detail panel at listItems[1].
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonWikiEnemy : MonoBehaviour {

	public EnemyData.ENEMY_TYPE type;
	public int towerLevel;
	
	public GameObject selected;   
    public GameObject lockImg;

	public Image image;

	private Sprite spr;

    private bool isUnLock;

	// Use this for initialization
	void Start () {
	
	}

	public void Init(EnemyData.ENEMY_TYPE pType)
	{
		type = pType;
		spr = ListWiki.instance.wikiImage.GetSprite (type.ToString());
		image.sprite = spr;

        if (Constant.IsNewEnemy(pType))
        {
            isUnLock = false;
        }
        else
        {
            isUnLock = true;
        }

        lockImg.SetActive(!isUnLock);
	}

	public void Select (bool status) {
		selected.SetActive(status);
	}

	public void OnClick()
	{
        if (!isUnLock) return;

		if (ListWiki.instance.selectedEnemy != null) {
			// Clicking the entry that is already selected does nothing, so the sound and the
			// detail refresh are skipped.
			if (ListWiki.instance.selectedEnemy == this) {
				return;
			} else {
				ListWiki.instance.selectedEnemy.Select (false);
			}
		}

		ListWiki.instance.selectedEnemy = this;
		ListWiki.instance.selectedEnemy.Select (true);
		ListWiki.instance.listItems [1].GetComponent<WikiEnemyDetail> ().Init (type, spr);
		SoundManager.PlaySound ("touch");
	}

}
