/*
 * Drives one entry of the tower menu that builds, sells or unblocks at the menu's slot. Init loads
 * TowerData for types up to CANON and sets the price: the tower cost, the slot's sell price, or a
 * fixed 100 for BLOCK. It locks the entry when SlotData reports that type and level unavailable.
 * The entry works in two steps: the first OnClick picks it and previews icon and range on the
 * slot, the second buys or sells. A purchase spawns the tower prefab for the type and level in
 * place of the slot, carrying over the empty-slot link and the barrack point.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoSlot : MonoBehaviour {

    public Constant.TOWER_TYPE slotType;
    public int slotLevel;
    public Image lockIcon;
    public Image uiIconDisable;
    public Text uiPrice;
    public GameObject bgPrice;
    public GameObject tick;
    public InfoCircle controller;
    public Sprite iconLarge;
    private TowerData data;

    private int price;
    private bool isPick;

    private bool isLock;
    bool _canBuy;
    public bool CanBuy
    {
        get { return _canBuy; }
        set
        {
            if(_canBuy != value)
            {
                _canBuy = value;
            }
        }
    }


    void Start()
    {
        controller._OnCancelUI += Controller__OnCancelUI;
    }

    private void Controller__OnCancelUI()
    {
        Reset();
        if (controller.slotController.isEmpty)
        {
            controller.slotController.Revert();
        }
    }

    public void Reset()
    {
        isPick = false;
        tick.SetActive(false);
    }

    public void Init()
    {
        // Only types ordered at or before CANON in the enum have tower data. The key is the type
        // name plus the level, so ARCHER at level 2 reads "ARCHER2".
        if(slotType <= Constant.TOWER_TYPE.CANON)
        {
            data = GameData.GetInstance().towerDic[slotType.ToString() + slotLevel];
        }
        if(controller == null)
        {
            controller = transform.parent.GetComponent<InfoCircle>();
        }
        Reset();

        // SELL shows what selling returns. Types not listed keep their previous price.
        switch (slotType)
        {
            case Constant.TOWER_TYPE.SELL:
                price = controller.slotController.GetSellPrice();
                uiPrice.text = price.ToString();
                break;
            case Constant.TOWER_TYPE.ARCHER:
            case Constant.TOWER_TYPE.BARRACK:
            case Constant.TOWER_TYPE.LASER:
            case Constant.TOWER_TYPE.CANON:
                price = data.GetBattleCost();
                uiPrice.text = price.ToString();
                break;
            case Constant.TOWER_TYPE.BLOCK:
                price = 100;
                uiPrice.text = price.ToString();
                break;
        }
        // Lock state is recomputed only for buildable types; other entries keep their current lock
        // state.
        if(slotType <= Constant.TOWER_TYPE.CANON)
        {
            if (SlotData.Instance.IsAvaiable(slotType, slotLevel))
            {
                Unlock();
            }
            else
            {
                Lock();
            }
        }
        CoinManager_instance_OnCoinChanged();
    }

    public void Lock()
    {
        isLock = true;
        lockIcon.gameObject.SetActive(true);
        bgPrice.SetActive(false);
    }

    public void Unlock()
    {
        isLock = false;
        lockIcon.gameObject.SetActive(false);
        bgPrice.SetActive(true);
    }
    void OnEnable()
    {
        CoinManager.GetInstance().OnCoinChanged += CoinManager_instance_OnCoinChanged;
        // Also refreshes at once, since coins may have changed while the entry was hidden.
        CoinManager_instance_OnCoinChanged();
    }

    void CoinManager_instance_OnCoinChanged()
    {
        // Locked entries and the sell entry are left uncoloured by the coin count.
        if(!isLock && slotType != Constant.TOWER_TYPE.SELL)
        {
            uiIconDisable.gameObject.SetActive(CoinManager.instance.Coin < price);
            uiPrice.color = CoinManager.instance.Coin < price ? Color.red : Color.yellow;
        }
    }

    void OnDisable()
    {
        if (CoinManager.instance != null)
        {
            CoinManager.GetInstance().OnCoinChanged -= CoinManager_instance_OnCoinChanged;
        }
    }

    void OnDestroy()
    {
        if (CoinManager.instance != null)
        {
            CoinManager.GetInstance().OnCoinChanged -= CoinManager_instance_OnCoinChanged;
        }
    }
    public void OnClick()
    {
        if (isLock)
        {
            return;
        }
        if (isPick)
        {
            Buy();
        }
        else
        {
            Pick();
        }
    }

    void Pick()
    {
        // Clears the InfoSlot list directly and the other menu objects by message, so only one
        // entry in the whole menu stays picked.
        for (int i = 0; i < controller.listSlot.Length; i++)
        {
            if (controller.listSlot[i] != this)
            {
                controller.listSlot[i].Reset();
            }
        }
        for (int i = 0; i < controller.listSlotObj.Length; i++)
        {
            if (controller.listSlotObj[i] != gameObject)
            {
                controller.listSlotObj[i].SendMessage("Reset");
            }
        }
        isPick = true;
        tick.SetActive(true);
        // On an empty slot, the candidate tower's large icon is previewed at alpha 200 of 255.
        if (controller.slotController.isEmpty)
        {
            controller.slotController.image.sprite = iconLarge;
            controller.slotController.image.color = new Color32(255, 255, 255, 200);
        }
        // The range preview uses the candidate's type and level, not the current tower's.
        float range = Constant.GetRange(slotType, slotLevel);
        controller.slotController.ShowRangeSlot(range);
    }
    void Buy()
    {
        // Selling needs no coins; it refunds price.
        if (slotType == Constant.TOWER_TYPE.SELL)
        {
            OnSellSuccessed();
        }
        else if (CoinManager.GetInstance().SpendCoin(price))
        {
            OnBuySuccessed();
        }
    }
    void OnSellSuccessed()
    {
        // The menu is hidden directly rather than through OnCancel, so _OnCancelUI listeners and
        // the slot's Revert do not run.
        controller.gameObject.SetActive(false);
        GameManager.instance.SetSelectedObj(null);
        CoinManager.GetInstance().Coin += price;

        // If the tower remembers the empty slot it was built on, that object is reactivated.
        // Otherwise a new EMPTY slot is spawned at the same position.
        if(controller.slotController.emptySlot != null)
        {
            controller.slotController.emptySlot.GetComponent<SlotController>().ReActive();
        }
        else
        {
            Transform tr = MyPool.SpawnObj("Tower", "EMPTY");
            tr.position = controller.slotController.transform.position;
        }
        MyPool.SpawnObj("Effects", "Smoke", controller.slotController.transform.position, Quaternion.identity);
        controller.slotController.Destroy();
    }

    void OnBuySuccessed()
    {
        controller.gameObject.SetActive(false);
        GameManager.instance.SetSelectedObj(null);

        string towerName = string.Empty;
        // Only the four tower types give a prefab name, such as "CANON" plus the level.
        switch(slotType)
        {
            case Constant.TOWER_TYPE.ARCHER:
                towerName = "ARCHER" + slotLevel;
                break;
            case Constant.TOWER_TYPE.BARRACK:
                towerName = "BARRACK" + slotLevel;
                break;
            case Constant.TOWER_TYPE.CANON:
                towerName = "CANON" + slotLevel;
                break;
            case Constant.TOWER_TYPE.LASER:
                towerName = "LASER" + slotLevel;
                break;
        }

        Transform tr = MyPool.SpawnObj("Tower", towerName);
        tr.position = controller.slotController.transform.position;
        // Same position and parent as the old slot, so the new tower takes its place in the
        // hierarchy.
        tr.parent = controller.slotController.transform.parent;
        SlotController slot = tr.GetComponent<SlotController>();
        if(tr.GetComponent<TowerBase>() != null)
        {
            tr.GetComponent<TowerBase>().Init();
        }

        // The empty-slot link is passed on, so a later sale can restore the original slot.
        slot.emptySlot = controller.slotController.emptySlot;
        // The barrack point is copied so its position survives the rebuild. A BarrackTower is also
        // handed the old slot through UpgradeFromTower.
        if (slot.barrackPoint != null)
        {
            slot.barrackPoint.position = controller.slotController.barrackPoint.position;
            if (slot.GetComponent<BarrackTower>() != null)
            {
                slot.GetComponent<BarrackTower>().UpgradeFromTower(controller.slotController);
            }
        }
        MyPool.SpawnObj("Effects", "Smoke", controller.slotController.transform.position, Quaternion.identity);
        // The old slot is destroyed last, after everything has been read from it.
        controller.slotController.Destroy();
    }

    /// <summary>
    /// Separate two-step path for unblocking. The first call picks the entry; the second spends
    /// price, unblocks the slot and closes the menu. If the coins fall short, nothing changes and
    /// the entry stays picked.
    /// </summary>
    public void UnblockSlot()
    {
        if (isPick)
        {
            if (CoinManager.GetInstance().SpendCoin(price))
            {
                controller.slotController.Unblock();
                controller.gameObject.SetActive(false);
                GameManager.instance.SetSelectedObj(null);
            }
        }
        else
        {
            Pick();
        }
    }
}
