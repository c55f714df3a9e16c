/*
 * Shows a gem purchase amount as a plus sign and a number grouped by the current culture, e.g.
 * 12500 as +12,500 in en-US, and replays its animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemIapText : MonoBehaviour 
{
    public Text gemCount;
    public void Init(int number)
    {
        gameObject.SetActive(true);
        GetComponent<Animator>().Play("play", 0, 0);
        gemCount.text = "+" + number.ToString("N0");
    }

    public void OnBack()
    {
        gameObject.SetActive(false);
    }
}
