using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy-side range trigger: keeps the allied units (heroes, soldiers, summons) currently inside
/// it. Each unit appears at most once.
/// </summary>
public class EnemyRange : MonoBehaviour
{
    public List<UnitBody> listOpponent;

    void Start()
    {
        // The list is created in Start, so it is null until then.
        listOpponent = new List<UnitBody>();
    }

    /// <summary>
    /// Hero colliders may sit on a child, so a "Hero" collider without a body reads it from the
    /// parent; enter and exit use the same lookup so adds and removes match.
    /// </summary>
    UnitBody GetOpponent(Collider2D col)
    {
        if (col.tag == "Enemy" || col.tag == "Boss")
        {
            return null;
        }
        UnitBody body = col.GetComponent<UnitBody>();
        if (body == null && col.tag == "Hero")
        {
            body = col.transform.parent.GetComponent<UnitBody>();
        }
        return body;
    }

    protected void OnTriggerEnter2D(Collider2D col)
    {
        UnitBody body = GetOpponent(col);
        if (body != null && !listOpponent.Contains(body))
        {
            listOpponent.Add(body);
        }
    }

    protected void OnTriggerExit2D(Collider2D col)
    {
        UnitBody body = GetOpponent(col);
        if (body != null && listOpponent.Contains(body))
        {
            listOpponent.Remove(body);
        }
    }
}
