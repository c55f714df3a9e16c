using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Timeline;

public class PhysicsTest : MonoBehaviour
{
	public Transform target;
	public float speed = 1f;
	protected Rigidbody2D rb2d;

	protected Vector2 velocity;
	protected ContactFilter2D contactFilter;
	protected RaycastHit2D[] hitBuffer = new RaycastHit2D[16];
	
	protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(16);

	private void OnEnable()
	{
		rb2d = GetComponent<Rigidbody2D>();
	}

	void Update()
	{
	}

	public void FixedUpdate()
	{
		Check();
		// velocity is a per-step displacement, so the position is set directly rather than through
		// forces.
		rb2d.position = rb2d.position + velocity;
	}

	private void Check()
	{
		velocity = target.position - transform.position;
		// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the speed is per second of
		// physics time.
		velocity = velocity.normalized * Time.deltaTime * speed;
		int count = rb2d.Cast(
			velocity, // Hướng và khoảng cách muốn kiểm tra (độ dài raycast) 
			contactFilter, // Bộ lọc va chạm
			hitBuffer, // Mảng kết quả để trả về objects mà được phát hiện
			1.0f
		);

		hitBufferList.Clear();
		for (int i = 0; i < count; i++)
			hitBufferList.Add(hitBuffer[i]);
		
		for (int i = 0; i < hitBufferList.Count; i++)
		{
			Vector2 currentNormal = hitBufferList[i].normal;
			// Rotates the hit normal 90 degrees to slide along the surface; with several hits the
			// last one wins.
			velocity = new Vector2(currentNormal.y, -currentNormal.x) * Time.deltaTime * speed;
			Debug.DrawLine(transform.position, new Vector2(currentNormal.y, -currentNormal.x), Color.red);
		}
	}
}
