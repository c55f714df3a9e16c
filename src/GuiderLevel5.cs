/*
 * Guide condition holds until the assigned BoomHouse's isClick flag becomes true.
 */
using UnityEngine;

public class GuiderLevel5 : GuiderLevel2
{
    public BoomHouse house1;

    public override bool Condition()
    {
        return !house1.isClick;
    }
}
