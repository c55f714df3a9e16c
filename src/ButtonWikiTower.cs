/*
 * Drives one tower entry in the wiki list. Init picks its sprite by the tower type name joined
 * with the level and works out whether it is unlocked. OnClick makes it the single highlighted
 * entry in ListWiki, clearing the previous one and showing its details in the first list item.
 */
using UnityEngine;

public class ButtonWikiTower : MonoBehaviour {
    public Constant.TOWER_TYPE type;
    public int towerLevel;
    public GameObject selected;
    public GameObject lockImg;

    Sprite spr;
    bool isUnLock;

    public void OnClick () {

        if (!isUnLock)
            return;

        if (ListWiki.instance.selected != null) {
            // Re-clicking the current selection returns before any detail refresh or sound.
            if (ListWiki.instance.selected == this)
                return;
            ListWiki.instance.selected.Select (false);
        }

        ListWiki.instance.selected = this;
        ListWiki.instance.selected.Select (true);
        ListWiki.instance.listItems[0].GetComponent<WikiTowerDetail> ().Init (type, towerLevel, spr);
        SoundManager.PlaySound ("touch");
    }

    public void Select (bool status) {
        selected.SetActive (status);
    }

    public void Init (Constant.TOWER_TYPE pType, int pLevel) {
        type = pType;
        towerLevel = pLevel;
        UnityEngine.UI.Image img = GetComponent<UnityEngine.UI.Image> ();
        spr = ListWiki.instance.wikiImage.GetSprite(type.ToString () + towerLevel);
        img.sprite = spr;

        // Level 0 is always open; other levels ask Constant.IsUnlockTower.
        if (pLevel == 0) {
            isUnLock = true;
        } else {
            isUnLock = Constant.IsUnlockTower (type, pLevel);
        }

        lockImg.SetActive (!isUnLock);
    }

}
