using System.Collections;
using UnityEngine;

/// <summary>
/// The menu's opening story: Active shows it, and after storyTime seconds or a tap the game
/// moves on to the map through the loading screen.
/// </summary>
public class StoryController : MonoBehaviour
{
	public GameObject story;
	public float storyTime = 5f;

	public void Active()
	{
		story.SetActive(true);
		StartCoroutine(PlayStory());
	}

	IEnumerator PlayStory()
	{
		// Skips the frame of the tap that started the game, so that tap does not skip the story.
		yield return null;
		float timeCount = 0;
		while (timeCount < storyTime && !Input.GetMouseButtonUp(0))
		{
			timeCount += Time.deltaTime;
			yield return null;
		}
		LoadingController.instance.Close("MapSelect");
	}
}
