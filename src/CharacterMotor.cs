/*
 * Moves the player through its CharacterController each fixed step: along inputMoveDirection at
 * walkSpeed, runSpeed while isRunning or crouchSpeed while isCrouched, jumping when inputJump is
 * held on the ground, and falling by gravity otherwise. grounded says whether the last move ended
 * standing on something.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour {
	public bool isRunning;
	public bool isCrouched;
	public Vector3 inputMoveDirection;
	public bool inputJump;
	public bool grounded = true;
	public float walkSpeed = 6;
	public float runSpeed = 10;
	public float crouchSpeed = 3;
	public float jumpSpeed = 5;
	public float gravity = 20;
	[HideInInspector]
	public float verticalSpeed;
	[HideInInspector]
	public CharacterController controller;

	public virtual void Awake () {
		controller = (CharacterController)GetComponent(typeof(CharacterController));
	}

	public virtual void FixedUpdate () {
		float speed = isCrouched ? crouchSpeed : (isRunning ? runSpeed : walkSpeed);
		if (grounded)
			verticalSpeed = inputJump ? jumpSpeed : 0;
		verticalSpeed -= gravity * Time.deltaTime;
		Vector3 velocity = inputMoveDirection * speed;
		velocity.y = verticalSpeed;
		grounded = (controller.Move (velocity * Time.deltaTime) & CollisionFlags.Below) != 0;
	}
}
