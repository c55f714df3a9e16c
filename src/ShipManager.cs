using System.Collections;
using UnityEngine;

/// <summary>
/// HUD ship button of the consumable items: a click opens the item wheel on the button, and the
/// ship delivers the item chosen there to the touched point.
/// </summary>
public class ShipManager : MonoBehaviour
{
    public static ShipManager instance;
    /// <summary>
    /// Shown while the wheel opened by this button is up.
    /// </summary>
    public GameObject selected;
    public int boomDamage = 1000;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// UI handler of the HUD button.
    /// </summary>
    public void OnClick()
    {
        selected.SetActive(true);
        ButtonGameItem.instance.Init(transform.position);
    }

    /// <summary>
    /// Called whenever the wheel closes, after a deploy as well as on cancel.
    /// </summary>
    public void CancelUI()
    {
        selected.SetActive(false);
    }

    public void Deploy(ShopItem.ITEM_TYPE type, Vector3 pos)
    {
        StartCoroutine(Deliver(type, pos));
    }

    /// <summary>
    /// The ship drop shows first and the item lands 0.25 s later, as in GameManager's hero
    /// delivery. EXP has no object: the buff flag is already set by ButtonGameItem, and every hero
    /// shows its effect.
    /// </summary>
    IEnumerator Deliver(ShopItem.ITEM_TYPE type, Vector3 pos)
    {
        MyPool.SpawnObj("Effects", "ShipDeliver", pos, Quaternion.Euler(Vector3.forward * 90));
        yield return new WaitForSeconds(0.25f);
        switch (type)
        {
            case ShopItem.ITEM_TYPE.HEALTH:
            case ShopItem.ITEM_TYPE.OIL:
                MyPool.SpawnObj("Effects", "Drone", pos, Quaternion.identity).GetComponent<Drone>().Init(type);
                break;
            case ShopItem.ITEM_TYPE.SHIELD:
                MyPool.SpawnObj("Effects", "ShieldBuff", pos, Quaternion.identity).GetComponent<ShieldBuff>().Init();
                break;
            case ShopItem.ITEM_TYPE.TOWER_BOOST:
                MyPool.SpawnObj("Effects", "TowerBuff", pos, Quaternion.identity).GetComponent<TowerBuff>().Init();
                break;
            case ShopItem.ITEM_TYPE.BOOM:
                MyPool.SpawnObj("Bullets", "CanonBoomExplosion", pos, Quaternion.identity).GetComponent<Explosion>().Init(boomDamage);
                break;
            case ShopItem.ITEM_TYPE.EXP:
                for (int i = 0; i < GameManager.instance.ListHeroes.Count; i++)
                {
                    GameManager.instance.ListHeroes[i].InitExp();
                }
                break;
        }
    }
}
