/*
 * Holds serializable boss wave data: appear and hide times, and bubbles listing enemy counts and
 * types along with their shot times.
 */
using UnityEngine;

[System.Serializable]
public class BubbleSlot
{
    public int number;
    public EnemyData.ENEMY_TYPE type;
}

[System.Serializable]
public class Bubble
{
    public BubbleSlot[] enemies;
    public int[] timeShot;
}

[System.Serializable]
public class BossWave
{
    public int timeAppear;
    public int timeHide;
    public Bubble[] bubbles;
}

public class Boss2Wave : MonoBehaviour
{
    public BossWave[] waves;
}
