/*
 * Steers a PhysicsObject toward a target: each ComputeVelocity sets targetVelocity to the unit
 * direction to the target times maxSpeed, printing that direction.
 */
using UnityEngine;

public class PlayerPlatformerController : PhysicsObject
{
	public Transform target;
	public float maxSpeed = 7;
	public float jumpTakeOffSpeed = 7;

	private SpriteRenderer spriteRenderer;
	private Animator animator;

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		animator = GetComponent<Animator>();
	}

	protected override void ComputeVelocity()
	{
		Vector2 move = Vector2.zero;

		Vector2 dir = target.position - transform.position;
		dir = dir.normalized;
		move = dir;
		print(dir);
		targetVelocity = move * maxSpeed;
	}
}
