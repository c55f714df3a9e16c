/*
 * Trigger area around a MissileTower. It gives a range value, read from rocket skill 1 data, to
 * every other SlotController that enters it. It calls EndRange on each slot that leaves and on all
 * remaining slots when this object is disabled. UpdateValue rereads the value and resizes the
 * range visual, then, one second later, applies the value again to all tracked slots and restarts
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RadarController : MonoBehaviour
{
    List<SlotController> listController;
    public MissileTower controller;
    public Transform range;
    float rangeValue;

    void Start()
    {
        listController = new List<SlotController>();
    }

    public void Init()
    {
        StopCoroutine(UpdateValue());
        StartCoroutine(UpdateValue());
    }

    IEnumerator UpdateValue()
    {
        // The value is indexed by Skill1 - 1, so the tower needs skill 1 at level 1 or more while
        // this runs.
        rangeValue = GameData.GetTowerSkillData(Constant.TOWER_SKILL.ROCKET, 1).value[controller.Skill1 - 1];
        // The visual's scale is one unit smaller than the attack range's scale on each axis.
        range.localScale = controller.AttackRange.transform.localScale - new Vector3(1,1,1);
        yield return new WaitForSeconds(1);
        for(int i = 0; i < listController.Count; i++)
        {
            listController[i].InitRange(rangeValue);
        }
        StartCoroutine(UpdateValue());
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        SlotController slot = col.GetComponent<SlotController>();
        // The tower's own slot is skipped.
        if (slot != null && slot.gameObject != controller.gameObject)
        {
            slot.InitRange(rangeValue);
            listController.Add(slot);
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        SlotController slot = col.GetComponent<SlotController>();
        if (slot != null && listController.Contains(slot))
        {
            slot.EndRange();
            listController.Remove(slot);
        }
    }

    void OnDisable()
    {
        while(listController.Count > 0)
        {
            listController[0].EndRange();
            listController.RemoveAt(0);
        }
    }

    void Update()
    {
        
    }
}
