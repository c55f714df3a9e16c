using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mission row on the victory and settings screens: title, mode and description, the
/// reward, and a done mark once the mission is no longer in progress; a side quest waiting to be
/// claimed is paid from its row.
/// </summary>
public class MissionTag : MonoBehaviour
{
	public Text title;
	public Text des;
	public Text reward;
	public GameObject done;
	MissionData mission;

	public void Init(MissionData mission)
	{
		this.mission = mission;
		title.text = mission.GetMissionTitle();
		des.text = mission.GetTypeString() + " " + mission.GetMissionDes();
		reward.text = mission.rewardValue + " " + mission.rewardType;
		done.SetActive(mission.status != MissionData.MISSION_STATUS.PROGRESSING);
	}

	/// <summary>The row's claim button: pays a side quest that waits to be claimed.</summary>
	public void OnClaim()
	{
		if (mission.status == MissionData.MISSION_STATUS.WAITING_CLAIM)
		{
			mission.Claim();
			Init(mission);
		}
	}
}
