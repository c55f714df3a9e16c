using UnityEngine;

/// <summary>
/// One guide step: its guide object shows once the wave clock passes startTime and stays while
/// Condition() holds; when it stops holding, the guide hides for good. By default the step holds
/// until the next tap; subclasses hold until their own goal is met.
/// </summary>
public class GuiderLevel2 : MonoBehaviour
{
    public GameObject guide;
    public float startTime;

    private bool isShown;

    void Start()
    {
        guide.SetActive(false);
    }

    void Update()
    {
        if (!isShown)
        {
            if (WaveManager.Instance.TimeCount >= startTime)
            {
                isShown = true;
                guide.SetActive(true);
            }
            return;
        }
        if (!Condition())
        {
            guide.SetActive(false);
            enabled = false;
        }
    }

    public virtual bool Condition()
    {
        return !Input.GetMouseButtonUp(0);
    }
}
