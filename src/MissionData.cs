/// <summary>
/// Describes one mission: its type, id, mode, target value, progress, status and reward, saved to
/// prefs under keys built from the mission id and map id. Changes to a side quest's progress
/// through CurrentValue are saved at once. CheckMission moves a finished mission on: side quests go
/// to WAITING_CLAIM for a later Claim, and other types are claimed immediately. Claim grants the
/// reward and marks the mission DONE. Text helpers build the title, a coloured mode tag and a
/// localised description.
/// </summary>
[System.Serializable]
public class MissionData {    
    public enum MISSION_TYPE {
        STORY, CHALLENGE, SIDE_QUEST,
        MAX
    }

    public enum MISSION_ID {
        COLLECT_STAR = 0,
        CLEAR_STAGE,
        USE_ROCKET,
        USE_REFORCEMENT,
        USE_HERO_SUPPORT,
        USE_ITEM,
        BUILD_BARRACK,
        BUILD_MACHINE_GUN,
        BUILD_CANON,
        BUILD_LASER,
        MAP1_DOCTOR_TALK,
        DESTROY_HOUSE,
        DESTROY_CAVE,
        MONSTER_CAVE,
        MAP2_TALK,
        SKIP_TURN,
        MAP3_TALK,
        MAP4_TALK,
        BUILD_POISON,
        COLLECT_OIL,
        KILL_SCOPION,
        NOVA_LIVE,
        MAP7_TALK,
        NO_BARRACK,
        KILL_SNAIL,
        TORTOISE_DEATH,
        MAP8_BOOM,
        HELP_TORTOISE,
        DESTROY_CRAB_ARMOR,
        KILL_MINI_SEABUG,
        KILL_QLOSSEA_FLAG,
        PODI_LIVE,
        KILL_MONSTER,
        BUILD_SNIPPER,
        BUILD_REAPER,
        BUILD_THUNDER,
        BUILD_ROCKET,

        NO_LOST_HEART,
        BUILD_RAZOR,

        MAX
    }
    public enum MISSION_MODE {
        NORMAL, HARD, ALL,
        MAX
    }

    public enum MISSION_STATUS {
        PROGRESSING, DONE, CLAIMED, WAITING_CLAIM,
        MAX
    }
    public enum REWARD {
        MEDAL, STAMINA, COIN, GEM, HERO_FRAGMENT,
        MAX
    }

    /// <summary>
    /// The target that currentValue must reach for CheckMission to succeed.
    /// </summary>
    public int missionValue;
    int currentValue;
    public int CurrentValue {
        get
        {
            return currentValue;
        }
        set
        {
            // Prefs are written only when the value really changes, and only for side quests.
            if (currentValue != value) {
                currentValue = value;
                if (missionType == MISSION_TYPE.SIDE_QUEST)
                    SaveMission();
            }                
        }
    }
    public MISSION_TYPE missionType;
    public MISSION_ID missionID;
    public MISSION_MODE missionMode;
    public MISSION_STATUS status;
    public int mapID;
    public REWARD rewardType;
    public int rewardValue;

    /// <summary>
    /// Only mapID is set; the other fields keep their defaults, which are STORY, COLLECT_STAR,
    /// NORMAL and PROGRESSING.
    /// </summary>
    public static MissionData CreateMission(int pMapID) {
        return new MissionData {
            mapID = pMapID
        };
    }

    /// <summary>
    /// mapID stays 0 here, so save keys use 0 unless it is set later.
    /// </summary>
    public static MissionData CreateMission(MISSION_TYPE aType, MISSION_ID aId, MISSION_MODE aMode, int value) {
        return new MissionData {
            missionType = aType,
            missionID = aId,
            missionMode = aMode,
            missionValue = value,
            currentValue = 0
        };
    }

    public void LoadMission() {
        // Keys join the enum name and the map id, for example "STATUS" + CLEAR_STAGE + 3 gives
        // "STATUSCLEAR_STAGE3". A missing key reads as 0, which is PROGRESSING. Only side quests
        // restore their progress.
        status = (MISSION_STATUS)Constant.GetIntPref("STATUS" + missionID + mapID, 0);
        if (missionType == MISSION_TYPE.SIDE_QUEST)
            currentValue = Constant.GetIntPref("VALUE" + missionID + mapID, 0);        
    }

    public void SaveMission() {
        Constant.SetIntPref("STATUS" + missionID + mapID, (int)status);
        if (missionType == MISSION_TYPE.SIDE_QUEST)
            Constant.SetIntPref("VALUE" + missionID + mapID, currentValue);
    }

    public bool CheckMission() {
        // Only a PROGRESSING mission qualifies, so this returns true once, on the call that
        // completes it, and false after that.
        if (currentValue >= missionValue && status == MISSION_STATUS.PROGRESSING) {
            if (missionType == MISSION_TYPE.SIDE_QUEST)
                status = MISSION_STATUS.WAITING_CLAIM;
            else
                Claim();
            SaveMission();
            return true;
        }
        return false;
    }

    public string GetMissionTitle() {
        if (missionType == MISSION_TYPE.CHALLENGE) {
            return "Challenge Quest";
        } else if (missionType == MISSION_TYPE.STORY) {
            return "Story Quest";
        } else {
            return "Side Quest";
        }
    }

    public string GetTypeString() {
        // ALL, and any other mode, falls through to the orange rich-text tag.
        if (missionMode == MISSION_MODE.NORMAL)
            return "[" + missionMode.ToString() + "]";
        else if (missionMode == MISSION_MODE.HARD)
            return "<color=\"red\">" + "[" + missionMode.ToString() + "]" + "</color>";
        else 
            return "<color=\"orange\">" + "[" + missionMode.ToString() + "]" + "</color>";
    }

    public string GetMissionDes() {
        // [VALUE] becomes the current progress in N0 format, so 12500 shows with group separators,
        // such as "12,500" in cultures that use commas.
        return CustomLocalization.Get(missionID.ToString()).Replace("[VALUE]", currentValue.ToString("N0"));
    }

    public void Claim() {
        // A DONE mission returns without granting anything; CLAIMED, WAITING_CLAIM and PROGRESSING
        // all pass. A medal reward of exactly 3 is skipped. COIN and HERO_FRAGMENT rewards only
        // mark the mission done.
        if (status != MISSION_STATUS.DONE) {
            if (rewardType == REWARD.MEDAL) {
                if (rewardValue != 3)
                    Constant.AddBonusMedal(rewardValue);
            } else if (rewardType == REWARD.GEM) {
                CoinManager.GetInstance().AddGem(rewardValue);
            } else if (rewardType == REWARD.STAMINA) {
                CoinManager.GetInstance().AddGem(rewardValue);
            }
            status = MISSION_STATUS.DONE;
            SaveMission();
        }        
    }
}
