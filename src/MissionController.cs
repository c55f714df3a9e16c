using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Placed in level scenes. Holds the missions of the selected map and turns game events into
/// mission progress; a mission only counts in the game mode it is made for.
/// </summary>
public class MissionController : MonoBehaviour {
    public static MissionController instance;

    List<MissionData> listMission;
    public List<MissionData> ListMission {
        get {
            return listMission;
        }
    }

    void Awake() {
        instance = this;
        listMission = new List<MissionData>();
        List<MissionData> all = GameData.GetInstance().listMission;
        for (int i = 0; i < all.Count; i++) {
            if (all[i].mapID == LevelInfo.selectedLevel) {
                all[i].LoadMission();
                // Only side quests keep progress between runs; the others count within one run.
                if (all[i].missionType != MissionData.MISSION_TYPE.SIDE_QUEST)
                    all[i].CurrentValue = 0;
                listMission.Add(all[i]);
            }
        }
    }

    /// <summary>
    /// 0 is the rocket, 1 the reinforcement, 2 the support hero.
    /// </summary>
    public void OnUseSupport(int n) {
        if (n == 0)
            AddValue(MissionData.MISSION_ID.USE_ROCKET, 1);
        else if (n == 1)
            AddValue(MissionData.MISSION_ID.USE_REFORCEMENT, 1);
        else if (n == 2)
            AddValue(MissionData.MISSION_ID.USE_HERO_SUPPORT, 1);
    }

    public void OnMissionAction(MissionData.MISSION_ID id) {
        AddValue(id, 1);
    }

    public void OnUseItem(ShopItem.ITEM_TYPE t) {
        AddValue(MissionData.MISSION_ID.USE_ITEM, 1);
    }

    public void OnCollectOil(int v) {
        AddValue(MissionData.MISSION_ID.COLLECT_OIL, v);
    }

    /// <summary>
    /// ARCHER is the machine gun.
    /// </summary>
    public void OnBuildTower(Constant.TOWER_TYPE t) {
        switch (t) {
            case Constant.TOWER_TYPE.ARCHER:
                AddValue(MissionData.MISSION_ID.BUILD_MACHINE_GUN, 1);
                break;
            case Constant.TOWER_TYPE.BARRACK:
                AddValue(MissionData.MISSION_ID.BUILD_BARRACK, 1);
                break;
            case Constant.TOWER_TYPE.LASER:
                AddValue(MissionData.MISSION_ID.BUILD_LASER, 1);
                break;
            case Constant.TOWER_TYPE.CANON:
                AddValue(MissionData.MISSION_ID.BUILD_CANON, 1);
                break;
        }
    }

    /// <summary>
    /// Counts the clear and sets the stars won in this run.
    /// </summary>
    public void OnClearMap(int star) {
        AddValue(MissionData.MISSION_ID.CLEAR_STAGE, 1);
        for (int i = 0; i < listMission.Count; i++) {
            if (listMission[i].missionID == MissionData.MISSION_ID.COLLECT_STAR && IsActive(listMission[i])) {
                listMission[i].CurrentValue = Mathf.Max(listMission[i].CurrentValue, star);
                listMission[i].CheckMission();
            }
        }
    }

    /// <summary>
    /// Counts the skip, and its oil bonus as collected oil.
    /// </summary>
    public void OnSkipTurn(int v) {
        AddValue(MissionData.MISSION_ID.SKIP_TURN, 1);
        AddValue(MissionData.MISSION_ID.COLLECT_OIL, v);
    }

    void AddValue(MissionData.MISSION_ID id, int v) {
        for (int i = 0; i < listMission.Count; i++) {
            if (listMission[i].missionID == id && IsActive(listMission[i])) {
                listMission[i].CurrentValue += v;
                listMission[i].CheckMission();
            }
        }
    }

    /// <summary>
    /// Still in progress and made for the mode being played (HARD missions only in impossible
    /// mode, NORMAL ones only in normal mode).
    /// </summary>
    bool IsActive(MissionData m) {
        if (m.status != MissionData.MISSION_STATUS.PROGRESSING)
            return false;
        if (m.missionMode == MissionData.MISSION_MODE.ALL)
            return true;
        if (Constant.GetGameMode() == (int)GAME_MODE.IMPOSSIBLE)
            return m.missionMode == MissionData.MISSION_MODE.HARD;
        return m.missionMode == MissionData.MISSION_MODE.NORMAL;
    }
}
