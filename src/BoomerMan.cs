using UnityEngine;

public class BoomerMan : MonoBehaviour {


	private Animator anim;

	public float boomTime;

	bool isThrow;

	public PoisonHouse[] houses;  //chieu dan tat ca dau doc =))

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		// isThrow limits this to one throw for the object's lifetime.
		if(WaveManager.Instance.TimeCount >= boomTime && !isThrow)
		{
			anim.Play("throw");
			isThrow = true;
			// Damage lands 3 seconds after the throw animation starts.
			Invoke("OnThrow",3);
		}
	}

	public void OnThrow()
	{
		for(int i = 0; i < houses.Length; i++)
		{
			// A fixed 100000 hits every listed house at once.
			houses[i].TakeDamage(100000);
		}
	}
}
