using UnityEngine;

/// <summary>
/// Pooled floating combat word ("POW", "MISS", ...) shown over a hit, then returned to the
/// "Effects" pool after lifeTime seconds.
/// </summary>
public class SoundText : MonoBehaviour
{
    /// <summary>
    /// The words, in the order of textSprites. MAX is last and means no text.
    /// </summary>
    public enum TEXT
    {
        KEEE,
        POW,
        ZEEE,
        EECC,
        BOOM,
        HEAD,
        CRIT,
        MISS,
        MAX
    }

    public SpriteRenderer image;
    public Sprite[] textSprites;
    public float lifeTime = 0.8f;

    public void Init(TEXT t, Vector3 pos)
    {
        transform.position = pos;
        image.sprite = textSprites[(int)t];
        // A pooled text reused before its timer ran out gets one fresh timer.
        CancelInvoke("Deactive");
        Invoke("Deactive", lifeTime);
    }

    void Deactive()
    {
        MyPool.DespawnObj("Effects", transform);
    }
}
