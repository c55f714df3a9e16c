/*
 * Rocket support skill. When a touch is released while the skill is selected, it drops a
 * RocketFall at the touched world point if a Map, House or Water collider lies there; otherwise it
 * shows a cross marker. A player deployment counts the use and notifies missions. The overload
 * with an explicit level only drops the rockets.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class RocketSkill : BarrackSkill {
    public RocketFall rocket;

    protected override void Init()
    {
        timeCount = 0;
        // The cooldown comes from the table for the current rocket level.
        timeMax = GameData.GetInstance().listValues.rocketCooldown[Constant.GetCurrentRocketLevel()];
    }

    public override void Deploy(Vector3 position)
    {
        rocket.Init(position);
        GameManager.instance.rocketCount++;
        if (MissionController.instance != null)
        {
            MissionController.instance.OnUseSupport(0);
        }
    }

    public void Deploy(Vector3 position, int level)
    {
        rocket.Init(position, level);
    }

    protected override void EasyTouch_On_TouchUp(Gesture gesture)
    {
        if (!IsSelected) return;
        Vector3 pos = Camera.main.ScreenToWorldPoint(gesture.position);
        pos.z = 0;
        // A circle of radius 0.01 checks what lies directly under the touch. The first matching
        // collider resets the skill and deploys.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(pos, 0.01f);
        bool isDeploy = false;
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].tag == "Map" || colliders[i].tag == "House" || colliders[i].tag == "Water")
            {
                isDeploy = true;
                Reset();
                Deploy(pos);
                break;
            }
        }
        if (!isDeploy)
        {
            MyPool.SpawnObj("Effects", "Cross", pos, Quaternion.identity);
        }
    }
}
