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
        currentTimeScale = Time.timeScale;
        Time.timeScale = 0;
        StartCoroutine(CutSceneProcess());
    }

    private IEnumerator FadedCutscene()
    {
        canvasGroup.alpha = 1;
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
		var number_track = timeAsset.outputTrackCount;
		var _clips = new System.Collections.Generic.List<TimelineClip>();
		for (int i = 0; i < number_track; i++)
		{
			var clips = timeAsset.GetOutputTrack(i).GetClips();
			_clips.AddRange(clips.Take(1));
		}
		float _currentTime = 0;
		int _currentSkipIndex = 0;
		while (isPlaying)
		{
			_currentTime += Time.unscaledDeltaTime;
			if (_currentSkipIndex < _clips.Count - 1 && _currentTime > _clips[_currentSkipIndex + 1].start)
			{
				_currentSkipIndex++;
				_currentSkipIndex = Mathf.Clamp(_currentSkipIndex, 0, _clips.Count - 1);
			}
			if (Input.GetMouseButtonDown(0))
			{
				_currentTime = (float)(_clips[_currentSkipIndex].start + _clips[_currentSkipIndex].duration - 0.1f);
				_currentSkipIndex += 1;
				direct.time = _currentTime;
			}
			if (_currentSkipIndex == _clips.Count)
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
