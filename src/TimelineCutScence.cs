/*
 * Plays a Timeline cutscene with game time frozen and lets a click skip it segment by segment. A
 * segment is the first clip of each output track, taken in track order. Once every segment is
 * skipped, a further click fades the canvas out, restores the saved time scale and disables the
 * object. All timing runs on unscaled time because timeScale is 0 throughout.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

public class TimelineCutScence : MonoBehaviour
{
    private bool isPlaying;
    public TimelineAsset timeAsset;

    public PlayableDirector direct;

    public CanvasGroup canvasGroup;

    private float currentTimeScale;

    public void StartPlayCutscene()
    {
        isPlaying = true;
        direct.Play();
        // The scale is saved before zeroing so FadedCutscene can restore it.
        currentTimeScale = Time.timeScale;
        Time.timeScale = 0;
        StartCoroutine(CutSceneProcess());
    }

    private IEnumerator FadedCutscene()
    {
        canvasGroup.alpha = 1;
        // Alpha falls by unscaled frame time, so it drops from 1 below 0.1 in about 0.9 s.
        while (canvasGroup.alpha > 0.1f)
        {
            canvasGroup.alpha -= Time.unscaledDeltaTime;
            yield return null;
        }

        Time.timeScale = currentTimeScale;
        gameObject.SetActive(false);
    }

    #region Skip by touch
    private IEnumerator CutSceneProcess()
    {
		var trackCount = timeAsset.outputTrackCount;
		var firstClips = new System.Collections.Generic.List<TimelineClip>();
		for (int i = 0; i < trackCount; i++)
		{
			firstClips.AddRange(timeAsset.GetOutputTrack(i).GetClips().Take(1));
		}
		float currentTime = 0;
		int clipIndex = 0;
		while (isPlaying)
		{
			currentTime += Time.unscaledDeltaTime;
			// Moves to the next segment once playback time passes its start; this step alone never
			// goes past the last segment.
			if (clipIndex < firstClips.Count - 1 && currentTime > firstClips[clipIndex + 1].start)
			{
				clipIndex++;
				clipIndex = Mathf.Clamp(clipIndex, 0, firstClips.Count - 1);
			}
			if (Input.GetMouseButtonDown(0))
			{
				// Jumps to 0.1 s before the current segment ends, e.g. start 2 and duration 3
				// gives 4.9, and counts that segment as done.
				currentTime = (float)(firstClips[clipIndex].start + firstClips[clipIndex].duration - 0.1f);
				clipIndex += 1;
				direct.time = currentTime;
			}
			// Only a click on the last segment brings clipIndex to Count and ends the first phase.
			if (clipIndex == firstClips.Count)
			{
				isPlaying = false;
			}
			yield return null;
		}
		while (!isPlaying)
		{
			if (Input.GetMouseButtonDown(0))
			{
                StartCoroutine(FadedCutscene());
				yield break;
			}
			yield return null;
		}
	}

    public void Test(string t, int t2)
    {

    }

    #endregion
}
