/*
 * Shows the radial tower menu for one SlotController. Active stores the slot, grows the menu from
 * zero scale and marks it as the selected UI. It also initialises every InfoSlot and, by message,
 * every object in listSlotObj. OnCancel raises _OnCancelUI so listeners clear their picks, then
 * shrinks the menu back into the pool, hands selection on and asks the slot to revert.
 */
using UnityEngine;

public class InfoCircle : MonoBehaviour
{
    public GameObject bg;
    public SlotController slotController;
    public InfoSlot[] listSlot;

    public delegate void OnCancelUI();

    public event OnCancelUI _OnCancelUI;

    public GameObject[] listSlotObj;
    
    void Start()
    {

    }

    public void SetLockSlot(int index)
    {
        listSlot[index].Lock();
    }

    public void Active(SlotController pController)
    {
        slotController = pController;
        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        // The background appears only after the 0.2 second grow finishes.
        LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.2f).setEase(LeanTweenType.easeOutCubic).setOnComplete(()=> {
            bg.SetActive(true);
        });
        GameManager.instance.ChangeSelectedUI(gameObject);
        for (int i = 0; i < listSlot.Length; i++)
        {
            listSlot[i].Init();
        }
        for (int i = 0; i < listSlotObj.Length; i++)
        {
            // SendMessage reaches any component on the object that has an Init method, so the
            // entries can be of different types.
            listSlotObj[i].SendMessage("Init");
        }
    }

    public void OnCancel()
    {
        if(_OnCancelUI != null)
        {
            _OnCancelUI();
        }

        bg.SetActive(false);
        LeanTween.scale(gameObject, new Vector3(0f, 0f, 0f), 0.1f).setEase(LeanTweenType.easeInCubic).setOnComplete(()=> {
            // The despawn is skipped if something deactivated the menu before the shrink ended.
            if (gameObject.activeSelf)
            {
                MyPool.DespawnObj("Circle", transform);
            }
        });
        if(GameManager.instance.GetSelectedUI() == gameObject)
        {
            // Selection moves only if this menu still holds it. InfoPoint sets IsChangePoint
            // before cancelling; in that case the slot itself becomes selected, otherwise nothing
            // is selected.
            if (slotController.IsChangePoint)
            {
                GameManager.instance.SetSelectedObj(slotController.gameObject);
            }
            else
            {
                GameManager.instance.SetSelectedObj(null);
            }
        }
        slotController.Revert();
    }

    public void Deselect()
    {
        OnCancel();
    }
}
