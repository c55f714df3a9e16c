using UnityEngine;
using UnityEngine.UI;

public class RandomTip : MonoBehaviour {
    Text tip;

    void Start() {
        tip = GetComponent<Text>();
        // The int Range excludes 12, so keys run Tip01 to Tip11.
        int level = Random.Range(1, 12);
        tip.text = CustomLocalization.Get("Tip" + level.ToString("00"));
    }
}
