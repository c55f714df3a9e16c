using UnityEngine;

public class WaterKill : MonoBehaviour {

    /// <summary>
    /// Hero colliders sit on a child, so the UnitBody is read from the parent; other non-enemy
    /// colliders carry it directly.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Hero")
        {
            UnitBody tmpUnit = col.transform.parent.GetComponent<UnitBody>();
            if (tmpUnit != null)
            {
                tmpUnit.controller.SendMessage("OnInWater");
            }
        }
		else if (col.tag != "Enemy")
		{
			UnitBody tmpUnit = col.GetComponent<UnitBody>();
			if (tmpUnit != null)
			{
				tmpUnit.controller.SendMessage("OnInWater");
			}
		}
    }

    /// <summary>
    /// Only heroes are told when they leave the water.
    /// </summary>
    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.tag == "Hero")
        {
            UnitBody tmpUnit = col.transform.parent.GetComponent<UnitBody>();
            if (tmpUnit != null)
            {
                tmpUnit.controller.SendMessage("OnOutWater");
            }
        }
    }
}
