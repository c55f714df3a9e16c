/*
 * Drives one skill-upgrade button in the tower menu. Init reads the skill's price table and the
 * tower's current level for skillIndex 1 to 3, fills the level pips and shows the next price.
 * Coin-change events then grey out or recolour that price. A first click picks the button and
 * resets the other menu objects; a second click spends the coins, upgrades the skill on the
 * TowerBase, refreshes and closes the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoSkill : MonoBehaviour {
    public Constant.TOWER_SKILL slotSkill;
    public int skillIndex;
    public int skillLevel;
    public Image[] activeSlot;
    public Image lockIcon;
    public Image uiIconDisable;
    public Text uiPrice;
    public GameObject bgPrice;
    public GameObject tick;
    public InfoCircle controller;
    private TowerSkill data;

    private int price;
    private bool isPick;

    private bool isLock;
    bool _canBuy;
    public bool CanBuy
    {
        get { return _canBuy; }
        set
        {
            if (_canBuy != value)
            {
                _canBuy = value;
            }
        }
    }

    /// <summary>
    /// Start runs once per object, so the cancel listener is added once. Init also runs later each
    /// time the menu sends it.
    /// </summary>
    void Start() {
        Init();
        controller._OnCancelUI += Controller__OnCancelUI;
    }

    private void Controller__OnCancelUI()
    {
        Reset();
        // An empty slot is reverted here as well as by OnCancel itself.
        if(controller.slotController.isEmpty)
        {
            controller.slotController.Revert();
        }
    }

    public void Reset()
    {
        isPick = false;
        tick.SetActive(false);
    }

    public void Init() {
        if(controller == null)
        {
            controller = transform.parent.GetComponent<InfoCircle>();
        }

        data = GameData.GetTowerSkillData(slotSkill, skillIndex);

        Reset();
        // skillIndex chooses which of the tower's three skill levels this button tracks. Any other
        // value leaves skillLevel as set in the inspector.
        if (skillIndex == 1)
        {
            skillLevel = controller.slotController.GetComponent<TowerBase>().Skill1;
        }
        else if (skillIndex == 2)
        {
            skillLevel = controller.slotController.GetComponent<TowerBase>().Skill2;
        }
        else if (skillIndex == 3)
        {
            skillLevel = controller.slotController.GetComponent<TowerBase>().Skill3;
        }
        // Past the last level, or at a zero-priced level, the price tag is hidden and OnClick
        // does nothing.
        if (skillLevel >= data.price.Length || data.price[skillLevel] == 0)
        {
            bgPrice.SetActive(false);
        }
        else
        {
            // When the tag is hidden, price keeps its earlier value, and the coin colouring still
            // uses it.
            price = data.price[skillLevel];
            uiPrice.text = price.ToString();
        }
        for (int i = 0; i < activeSlot.Length; i++)
        {
            // A zero price at index i hides that pip's parent, so the visible pips follow the
            // price table. Pips below skillLevel are filled. For example, prices {100, 200, 0} at
            // level 1 show two pips, the first filled, and a price of 200.
            if (data.price[i] == 0)
            {
                activeSlot[i].transform.parent.gameObject.SetActive(false);
            }
            activeSlot[i].gameObject.SetActive(i < skillLevel);
        }
        // Applies the coin colouring now instead of waiting for the next coin change.
        CoinManager_instance_OnCoinChanged();
    }

    public void Lock()
    {
        // A locked button hides its price and ignores clicks.
        isLock = true;
        lockIcon.gameObject.SetActive(true);
        bgPrice.SetActive(false);
    }

    void OnEnable()
    {
        CoinManager.GetInstance().OnCoinChanged += CoinManager_instance_OnCoinChanged;
    }

    void CoinManager_instance_OnCoinChanged()
    {
        // Below the price, the disable icon shows and the price turns red; otherwise the price is
        // yellow.
        uiIconDisable.gameObject.SetActive(CoinManager.instance.Coin < price);
        uiPrice.color = CoinManager.instance.Coin < price ? Color.red : Color.yellow;
    }

    void OnDisable()
    {
        // Unsubscribes only while the static instance still exists.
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
        // All pips filled, or a zero price for the next level, means max level; clicks do nothing.
        if (skillLevel >= activeSlot.Length || data.price[skillLevel] == 0) return;
        // Two-step purchase: the first click only marks the choice, the second click buys.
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
        // Only the other objects in listSlotObj get a Reset message. The InfoSlot entries in
        // listSlot are not touched here.
        for (int i = 0; i < controller.listSlotObj.Length; i++)
        {
            if (controller.listSlotObj[i] != gameObject)
            {
                controller.listSlotObj[i].SendMessage("Reset");
            }
        }
        isPick = true;
        tick.SetActive(true);
    }
    void Buy()
    {
        // If SpendCoin refuses, nothing happens and the button stays picked, so another click
        // tries again.
        if (CoinManager.GetInstance().SpendCoin(price))
        {
            OnBuySuccessed();
        }
    }
    void OnSellSuccessed()
    {
        controller.gameObject.SetActive(false);
        CoinManager.GetInstance().Coin += price;

        Transform tr = MyPool.SpawnObj("Tower", "EMPTY");
        tr.position = controller.slotController.transform.position;
        controller.slotController.Destroy();
    }

    void OnBuySuccessed()
    {
        // Upgrade first, so that Init rereads the new level and next price before the menu closes.
        controller.slotController.GetComponent<TowerBase>().UpgradeSkill(skillIndex);
        Init();
        controller.OnCancel();
    }
}
