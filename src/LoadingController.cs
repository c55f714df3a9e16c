using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading screen that lives from the menu scene on, so level and map scenes can leave through
/// Close: it covers the screen, loads the scene by name and uncovers it once that scene runs.
/// </summary>
public class LoadingController : MonoBehaviour
{
	public static LoadingController instance;

	public GameObject loadingScreen;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		loadingScreen.SetActive(false);
	}

	public void Close(string sceneName)
	{
		StartCoroutine(Load(sceneName));
	}

	/// <summary>
	/// Waits in frames, not seconds, since callers may have just left a paused game.
	/// </summary>
	IEnumerator Load(string sceneName)
	{
		loadingScreen.SetActive(true);
		yield return null;
		SceneManager.LoadScene(sceneName);
		yield return null;
		loadingScreen.SetActive(false);
	}
}
