using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mission row on the victory and settings screens: title, mode and description, the
/// reward, and a done mark once the mission is no longer in progress.
/// </summary>
public class MissionTag : MonoBehaviour
{
	public Text title;
	public Text des;
	public Text reward;
	public GameObject done;

	public void Init(MissionData mission)
	{
		title.text = mission.GetMissionTitle();
		des.text = mission.GetTypeString() + " " + mission.GetMissionDes();
		reward.text = mission.rewardValue + " " + mission.rewardType;
		done.SetActive(mission.status != MissionData.MISSION_STATUS.PROGRESSING);
	}
}
