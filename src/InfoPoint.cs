using UnityEngine;

public class InfoPoint : MonoBehaviour
{
    public InfoCircle controller;

    void Start()
    {
        if(controller == null)
        {
            controller = transform.parent.GetComponent<InfoCircle>();
        }
    }

    void Init()
    {

    }

    // Pick in InfoSlot and InfoSkill sends "Reset" to every listSlotObj; the point holds no pick.
    void Reset()
    {

    }

    public void OnClick()
    {
        // Flag must be set before OnCancel, which reads it to choose the next selection.
        controller.slotController.IsChangePoint = true;
        controller.OnCancel();
        SoundManager.PlaySound("barrack_touch");
    }
}
