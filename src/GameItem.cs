/*
 * Shows and spends one in-game consumable. It combines saved shop stock, capped by
 * ButtonGameItem's per-type limit, with bonus items granted during play. Bonus items are spent
 * first and never written to storage, while spending stock lowers the saved count. A static
 * reference keeps at most one item marked as selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameItem : MonoBehaviour
{
    public static GameItem selectedItem;
    public Text txtCount;
    public ShopItem.ITEM_TYPE type;
    public GameObject selected;
    public GameObject disable;
    public GameObject bgTotal;
    int count;
    int bonusItemCount;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    public void Init()
    {
        count = Constant.GetShopItemCount(type);
        // Caps the usable stock by the per-type limit, e.g. 5 owned with a limit of 3 gives 3.
        count = Mathf.Min(count, ButtonGameItem.instance.ItemTime[(int)type]);
        int total = count + bonusItemCount;
        txtCount.text = total.ToString();
        // With nothing left, the count background hides and the disabled overlay shows.
        if (total == 0)
        {
            bgTotal.SetActive(false);
            disable.SetActive(true);
        }
        else
        {
            bgTotal.SetActive(true);
            disable.SetActive(false);
        }
    }

    public bool CanConsume()
    {
        if (bonusItemCount > 0)
        {
            return true;
        }
        if (count > 0)
        {
            return true;
        }
        return false;
    }

    public void AddItem()
    {
        bonusItemCount++;
    }

    public void Consume()
    {
        if (bonusItemCount > 0)
        {
            bonusItemCount--;
        }
        else if (count > 0)
        {
            count--;
            // Persists the spent item; a later Init rereads this value, so count stays consistent
            // with storage.
            Constant.SetShopItemCount(type, Constant.GetShopItemCount(type) - 1);
        }
    }

    public void OnClick()
    {
        if (count > 0 || bonusItemCount > 0)
        {
            ButtonGameItem.instance.Init(type);
        }
    }

    void Update()
    {
        // Cancels any rotation inherited from the parent every frame so the icon stays upright.
        transform.eulerAngles = Vector3.zero;
    }

    public void Select()
    {
        if (selectedItem != null)
        {
            // Clears the previous highlight before this item takes the shared selection.
            selectedItem.UnSelect();
        }
        selected.SetActive(true);
        selectedItem = this;
    }

    public void UnSelect()
    {
        selected.SetActive(false);
        selectedItem = null;
    }
}
