/*
 * Trigger zone that sends OnInWater to units entering it and OnOutWater to heroes leaving it.
 * Heroes are matched by tag, with the UnitBody on the collider's parent. Other colliders not
 * tagged Enemy are looked up on the collider itself.
 */
using UnityEngine;

public class WaterKill : MonoBehaviour {

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Hero")
        {
            UnitBody body = col.transform.parent.GetComponent<UnitBody>();
            if (body != null)
            {
                body.controller.SendMessage("OnInWater");
            }
        }
		else if (col.tag != "Enemy")
		{
			UnitBody body = col.GetComponent<UnitBody>();
			if (body != null)
			{
				body.controller.SendMessage("OnInWater");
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
            UnitBody body = col.transform.parent.GetComponent<UnitBody>();
            if (body != null)
            {
                body.controller.SendMessage("OnOutWater");
            }
        }
    }
}
