/*
 * Turns inspector checkboxes into tower unlocks at startup: each flag maps to a tower type and
 * level, and any flagged tower that is not yet unlocked is unlocked through Constant. IsAvaiable
 * reads the same table, so it depends on Start having run.
 */
using UnityEngine;

public class SlotData : MonoBehaviour
{
    public static SlotData Instance;
    public bool ARCHER0 = true, ARCHER1 = true, ARCHER2 = true, ARCHER3 = true, ARCHER4 = true;
    public bool BARRACK0 = true, BARRACK1 = true, BARRACK2 = true, BARRACK3 = true, BARRACK4 = true, BARRACK5 = true;
    public bool CANON0 = true, CANON1 = true, CANON2 = true, CANON3 = true, CANON4 = true;
    public bool LASER0 = true, LASER1 = true, LASER2 = true, LASER3 = true, LASER4 = true;
    private bool[] ListTurretLock;

    private void Start()
    {
        Instance = this;
        ListTurretLock = new bool[]
        {
            ARCHER0, ARCHER1, ARCHER2, ARCHER3, ARCHER4,
            BARRACK0, BARRACK1, BARRACK2, BARRACK3, BARRACK4,
            LASER0, LASER1, LASER2, LASER3, LASER4,
            CANON0, CANON1, CANON2, CANON3, CANON4
        };
        for (int i = 0; i < ListTurretLock.Length; i++)
        {
            // There are five flags per type, so index 7 gives type value 1 and level 2, matching
            // IsAvaiable's index of type times five plus level.
            Constant.TOWER_TYPE type = (Constant.TOWER_TYPE)(i / 5);
            int level = i % 5;
            if (IsAvaiable(type, level))
            {
                if (!Constant.IsUnlockTower(type, level))
                {
                    Constant.UnlockTower(type, level);
                }
            }
        }
        // Barrack level 5 has no place in the five-per-type table, so it is checked on its own
        // here and in IsAvaiable.
        if (BARRACK5)
        {
            if(!Constant.IsUnlockTower(Constant.TOWER_TYPE.BARRACK,5))
                Constant.UnlockTower(Constant.TOWER_TYPE.BARRACK, 5);
        }
    }

    public bool IsAvaiable(Constant.TOWER_TYPE aType, int level)
    {
        if (aType == Constant.TOWER_TYPE.BARRACK && level == 5)
            return BARRACK5;

        int index = (int) aType * 5 + level;
        return ListTurretLock[index];
    }
}
