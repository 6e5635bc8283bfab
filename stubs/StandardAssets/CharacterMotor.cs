// Replacement for the engine's standard CharacterMotor script (see README.md), written from its
// callers: it moves its CharacterController by the input direction at the movement speeds, with
// gravity, and jumps when grounded; a grounded controller keeps to the ground within half a unit
// below it (walking down, or shrinking as it crouches).
using System;
using UnityEngine;

[Serializable]
public class CharacterMotorMovement
{
	public float maxForwardSpeed = 10;
	public float maxSidewaysSpeed = 10;
	public float maxBackwardsSpeed = 10;
	public float gravity = 10;
}

[Serializable]
[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour
{
	[NonSerialized]
	public Vector3 inputMoveDirection = Vector3.zero;
	[NonSerialized]
	public bool inputJump;
	public CharacterMotorMovement movement = new CharacterMotorMovement();
	public float jumpSpeed = 6;
	private CharacterController controller;
	private Vector3 velocity;

	public virtual void Awake()
	{
		controller = (CharacterController)GetComponent(typeof(CharacterController));
	}

	public virtual void Update()
	{
		bool grounded = controller.isGrounded;
		Vector3 local = Quaternion.Inverse(transform.rotation) * inputMoveDirection;
		local.x *= movement.maxSidewaysSpeed;
		local.z *= local.z > 0 ? movement.maxForwardSpeed : movement.maxBackwardsSpeed;
		Vector3 walk = transform.rotation * new Vector3(local.x, 0, local.z);
		velocity = new Vector3(walk.x, velocity.y, walk.z);
		if (grounded) velocity.y = inputJump ? jumpSpeed : 0;
		velocity.y -= movement.gravity * Time.deltaTime;
		controller.Move(velocity * Time.deltaTime);
		if (grounded && !inputJump && !controller.isGrounded)
		{
			controller.Move(Vector3.up * -0.5f);
			if (!controller.isGrounded) controller.Move(Vector3.up * 0.5f);
		}
	}
}
