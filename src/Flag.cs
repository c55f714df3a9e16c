using UnityEngine;

/// <summary>
/// Barrack rally flag, shown where a new rally point was set; it hides itself showTime seconds
/// after the last Init.
/// </summary>
public class Flag : MonoBehaviour
{
    public float showTime = 1f;

    public void Init()
    {
        CancelInvoke("Hide");
        Invoke("Hide", showTime);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
