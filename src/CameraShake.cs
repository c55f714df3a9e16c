using UnityEngine;

/// <summary>
/// Shakes the camera it sits on: for duration seconds the camera is offset each frame by up to
/// amount on x and y, then put back where it would be without the shake.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public static CameraShake instance;
    private float timeShake;
    private float shakeAmount;
    private Vector3 offset;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A new shake replaces one still running.
    /// </summary>
    public void ShakeCamera(float duration, float amount)
    {
        timeShake = duration;
        shakeAmount = amount;
    }

    void Update()
    {
        if (timeShake <= 0)
        {
            return;
        }
        // Only the offset of the last frame is taken back, so camera moves made meanwhile (drag,
        // tweens) are kept.
        transform.position -= offset;
        timeShake -= Time.deltaTime;
        offset = Vector3.zero;
        if (timeShake > 0)
        {
            offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * shakeAmount;
        }
        transform.position += offset;
    }
}
