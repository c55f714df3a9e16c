/*
 * Shows one of eleven localized tips, Tip01 to Tip11, because integer Random.Range excludes 12.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomTip : MonoBehaviour {
    Text tip;

    void Start() {
        tip = GetComponent<Text>();
        int tipNumber = Random.Range(1, 12);
        tip.text = CustomLocalization.Get("Tip" + tipNumber.ToString("00"));
    }
}
