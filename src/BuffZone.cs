/*
 * Keeps a list of the UnitBody colliders currently inside this trigger, adding one on enter and
 * removing one on exit.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffZone : MonoBehaviour
{
    public List<UnitBody> listBody;

	private void Start()
	{
        // The list is created in Start, so trigger events that arrive before Start cannot be
        // recorded.
        listBody = new List<UnitBody>();
	}

    protected void OnTriggerEnter2D(Collider2D col)
    {
        UnitBody body = col.GetComponent<UnitBody>();

        if (body != null)
        {
            listBody.Add(body);
        }
    }

    protected void OnTriggerExit2D(Collider2D col)
    {
        UnitBody body = col.GetComponent<UnitBody>();

        if (body != null)
        {
            if (listBody.Contains(body))
            {
                listBody.Remove(body);
            }
        }
    }
}
