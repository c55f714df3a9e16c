/*
 * A map marker for one level, set up once in Start from saved progress. It hides when its index is
 * beyond MapController's current level. A newly reached level plays new_mission and becomes the
 * stored map level. Otherwise the marker shows the challenge icon, the full-star flag, the mission
 * icon and stars as the progress calls for. OnDone starts ShowStars, which reveals the stars one
 * every 0.3 s.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ButtonLevel : MonoBehaviour
{
	public GameObject flag;
	public GameObject doneFlag;
	public GameObject iconChallenge;
	public GameObject iconMission;
	public GameObject[] stars;
	public GameObject bgStars;
	public Sprite normalImg;
	public Sprite imgFullStar;
	private Animator anim;
	public int index = 1;
	private void Start()
	{
		anim = GetComponent<Animator>();
		if (MapController.instance.current_level < index)
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		// A newly reached level returns early, so stars and icons are left as laid out in the
		// scene.
		if (index > MapController.instance.maplevel)
		{
			anim.Play("new_mission");
			MapController.instance.maplevel = index;
			Constant.SetCurrentMapLevel(index);
			return;
		}
		bool isDone = Constant.IsDoneLevel(index);
		int levelStars = Constant.GetLevelStars(index);
		if (levelStars > 0)
		{
			int gameMode = Constant.GetDoneGameMode(index);
			iconChallenge.SetActive(gameMode == 1);
			if (levelStars >= 3)
			{
				doneFlag.GetComponent<Image>().sprite = imgFullStar;
			}
		}
		// The mission icon shows only when every mission with this mapID has a non-zero status. It
		// also shows when the level has no missions.
		bool allMissionsDone = true;
		for (int i = GameData.GetInstance().listMission.Count - 1; i >= 0; i--)
		{
			if (GameData.GetInstance().listMission[i].mapID == index)
			{
				GameData.GetInstance().listMission[i].LoadMission();
				if (GameData.GetInstance().listMission[i].status == 0)
				{
					allMissionsDone = false;
					break;
				}
			}
		}
		iconMission.SetActive(allMissionsDone);
		if (!isDone)
		{
			// On the first visit after stars are earned, mission_done plays and the level is
			// marked done. Later visits take the idle branch and set the stars directly.
			if (levelStars > 0)
			{
				anim.Play("mission_done");
				Constant.SetDoneLevel(index);
			}
			else
			{
				anim.Play("new_mission_idle");
			}
		}
		else
		{
			anim.Play("mission_done_idle");
			for (int i = 0; i < stars.Length; i++)
			{
				stars[i].SetActive(i < levelStars);
			}
		}
	}

	private void OnDone()
	{
		StartCoroutine(ShowStars());
	}

	private IEnumerator ShowStars()
	{
		int levelStars = Constant.GetLevelStars(index);
		// Every star's Animator is enabled, but only the first levelStars stars are active. For
		// example, with 2 stars out of 3, the third stays hidden.
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < levelStars);
			stars[i].GetComponent<Animator>().enabled = true;
			yield return new WaitForSeconds(0.3f);
		}
	}

	public void OnClick()
	{
		MapController.instance.levelInfo.Init(index);
	}
}
