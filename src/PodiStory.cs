using UnityEngine;

/// <summary>
/// Story of the water boss cut-scene (Map11): the boss's talk when it surfaces, then Podi joins
/// the fight. Podi waits inactive in the scene and initialises itself when shown.
/// </summary>
public class PodiStory : MonoBehaviour
{
    public GameObject bossTalk;
    public GameObject podiTalk;
    public Podi podi;
    public float talkTime = 4f;

    public void StartStory()
    {
        bossTalk.SetActive(true);
        Invoke("EndBossTalk", talkTime);
    }

    public void PodiAppear()
    {
        podi.autoInit = true;
        podi.gameObject.SetActive(true);
        MyPool.SpawnObj("Effects", "YellowBeamUp", podi.model.position, Quaternion.Euler(Vector3.right * -90));
        podiTalk.SetActive(true);
        Invoke("EndPodiTalk", talkTime);
    }

    void EndBossTalk()
    {
        bossTalk.SetActive(false);
    }

    void EndPodiTalk()
    {
        podiTalk.SetActive(false);
    }
}
