/*
 * Fills the upgrade room's detail panel for the ButtonUpgrade passed to Init. The panel shows the
 * button's icon, the point cost, a title chosen by tower type and level 1 to 5, and a localized
 * description. OnUpgrade checks and spends the points held by UpgradeRoom and records the new
 * level there. It then logs an analytics event and plays a sound. Init must run before OnUpgrade,
 * because OnUpgrade reads the stored button.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoUpgrade : MonoBehaviour {
    public Image icon;
    public Text title;
    public Text des;
    public Text txtValue;
    public GameObject upgradeButton;
    public GameObject upgradeButtonDis;

    /// <summary>
    /// Set by Init and read by OnUpgrade, so the panel always acts on the last button shown.
    /// </summary>
    private ButtonUpgrade source;

    public void Init(ButtonUpgrade pButton)
    {
        source = pButton;
        // The panel icon reuses the sprite from the button's own Image component.
        icon.sprite = source.GetComponent<Image>().sprite;
        txtValue.text = source.value.ToString();

        // Titles are fixed English strings picked first by type, then by level. A level outside 1
        // to 5, or a type not in this chain, leaves the previous title text on screen.
        if(source.type == Constant.TOWER_TYPE.ARCHER)
        {
            switch (source.level)
            {
                case 1:
                    title.text = "Advance Shooting";
                    break;
                case 2:
                    title.text = "Quick Building";
                    break;
                case 3:
                    title.text = "Improved Reload";
                    break;
                case 4:
                    title.text = "Armor Leak";
                    break;
                case 5:
                    title.text = "Master Gun";
                    break;
            }
        }
        else if (source.type == Constant.TOWER_TYPE.BARRACK)
        {
            switch (source.level)
            {
                case 1:
                    title.text = "Faster Tranning";
                    break;
                case 2:
                    title.text = "Imporved Deployment";
                    break;
                case 3:
                    title.text = "Endurance Tranning";
                    break;
                case 4:
                    title.text = "Veteren Squad";
                    break;
                case 5:
                    title.text = "Fight For Hornor";
                    break;
            }
        }
        else if (source.type == Constant.TOWER_TYPE.CANON)
        {
            switch (source.level)
            {
                case 1:
                    title.text = "Big Boom";
                    break;
                case 2:
                    title.text = "Improved Radar";
                    break;
                case 3:
                    title.text = "Mid Focus";
                    break;
                case 4:
                    title.text = "Big Cannon";
                    break;
                case 5:
                    title.text = "Rocket Master";
                    break;
            }
        }
        else if (source.type == Constant.TOWER_TYPE.LASER)
        {
            switch (source.level)
            {
                case 1:
                    title.text = "Lighting Boost";
                    break;
                case 2:
                    title.text = "Armor Break";
                    break;
                case 3:
                    title.text = "Pillar Glory";
                    break;
                case 4:
                    title.text = "Master Building";
                    break;
                case 5:
                    title.text = "Bloody Shockwave";
                    break;
            }
        }
        else if (source.type == Constant.TOWER_TYPE.REFORCEMENT)
        {
            switch (source.level)
            {
                case 1:
                    title.text = "Little Stronger";
                    break;
                case 2:
                    title.text = "Little harder";
                    break;
                case 3:
                    title.text = "Bigger Robot";
                    break;
                case 4:
                    title.text = "Faster Recall";
                    break;
                case 5:
                    title.text = "Range Attack";
                    break;
            }
        }
        else if (source.type == Constant.TOWER_TYPE.ROCKET)
        {
            switch (source.level)
            {
                case 1:
                    title.text = "More Missile";
                    break;
                case 2:
                    title.text = "Ground burning";
                    break;
                case 3:
                    title.text = "Improved reload";
                    break;
                case 4:
                    title.text = "Fury Weapon";
                    break;
                case 5:
                    title.text = "Fire Rain";
                    break;
            }
        }
        else if (source.type == Constant.TOWER_TYPE.SUPPORT)
        {
            switch (source.level)
            {
                case 1:
                    title.text = "Damage Booster";
                    break;
                case 2:
                    title.text = "Hero Box";
                    break;
                case 3:
                    title.text = "More Stable";
                    break;
                case 4:
                    title.text = "Skill Master";
                    break;
                case 5:
                    title.text = "Landing Ground";
                    break;
            }
        }
        // The description key is the type name, "_upgrade" and the level. For example, LASER at
        // level 3 gives "LASER_upgrade3".
        des.text = CustomLocalization.Get(source.type.ToString() + "_upgrade" + source.level);
        // The upgrade button shows only when the source button allows an upgrade.
        upgradeButton.SetActive(source.canUpgrade);
        // The disabled overlay shows only when the cost exceeds the available points. Equal points
        // are enough: a cost of 3 with 3 points leaves it hidden.
        if (source.value > UpgradeRoom.instance.Points)
        {
            upgradeButtonDis.SetActive(true);
        }
        else
        {
            upgradeButtonDis.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the same test as the overlay in Init, so pressing with too few points does nothing at
    /// all.
    /// </summary>
    public void OnUpgrade()
    {
        if(source.value <= UpgradeRoom.instance.Points)
        {
            // The button is hidden at once, so the same level cannot be bought twice from this
            // panel.
            upgradeButton.SetActive(false);
            UpgradeRoom.instance.Points -= source.value;
            // Points are deducted before the level is stored; both live on the UpgradeRoom
            // singleton.
            UpgradeRoom.instance.SetUpgradeLevel(source.type, source.level);
            // The event label is the type name followed by the level, such as "ARCHER2", sent with
            // the value 0.
            Constant.LogAnalytics("Upgrade Room", "upgrade", source.type.ToString() + source.level, 0);
            SoundManager.PlaySound("unlock");
        }
    }
}
