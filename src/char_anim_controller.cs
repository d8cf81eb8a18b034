/*
 * Each frame picks one movement clip from the player's CharacterMotor state and the movement axes,
 * sets its speed, and crossfades this object's Animation component to it on layer 1.
 */
using UnityEngine;

[System.Serializable]
public class char_anim_controller : MonoBehaviour
{
	[HideInInspector]
	public CharacterMotor playerMovementScript;
	public GameObject rightArm;
	
	public virtual void Awake ()
	{
		// Needs an object tagged Player that has a CharacterMotor when this component wakes,
		// because Update reads it every frame.
		playerMovementScript = GameObject.FindWithTag ("Player").GetComponent (typeof(CharacterMotor)) as CharacterMotor;
	}
	
	public virtual void Update ()
	{
		string animationToPlay = null;
		float animationSpeed = 0;
		// Checks run in priority order: airborne, forward, back, right, left, idle. Forward or
		// back wins when both axes are held, and crouching only changes the clip name and speed.
		if (playerMovementScript.grounded == false) {
			animationToPlay = "jump";
			animationSpeed = 1.0f;
		} else if (Input.GetAxis ("Vertical") > 0) { 
			if (playerMovementScript.isCrouched == false) {
				animationToPlay = "walk";
				animationSpeed = 2.5f;
			} else {
				animationToPlay = "walk_crouched";
				animationSpeed = 1.0f;
			}
		} else if (Input.GetAxis ("Vertical") < 0) {
			if (playerMovementScript.isCrouched == false) {
				animationToPlay = "walk";
				// A negative speed plays the same clip backward, so walking back reuses the walk
				// clip.
				animationSpeed = -1.0f;
			} else {
				animationToPlay = "walk_crouched";
				animationSpeed = -1.0f;
			}
		} else if (Input.GetAxis ("Horizontal") > 0) {
			if (playerMovementScript.isCrouched == false) {
				animationToPlay = "walk_step";
				animationSpeed = 3.0f;
			} else {
				animationToPlay = "walk_step_crouched";
				animationSpeed = 1.0f;
			}
		} else if (Input.GetAxis ("Horizontal") < 0) {
			if (playerMovementScript.isCrouched == false) {
				animationToPlay = "walk_step";
				animationSpeed = -3.0f;
			} else {
				animationToPlay = "walk_step_crouched";
				animationSpeed = -1.0f;
			}
		} else {
			if (playerMovementScript.isCrouched == false) {
				animationToPlay = "idle";
				animationSpeed = 1.0f;
			} else {
				animationToPlay = "idle_crouched";
				animationSpeed = 1.0f;
			}
		};
		// Speed and layer are set on the chosen clip's state before CrossFade blends to it over
		// 0.2 seconds, so each name must exist on the Animation component.
		animation [animationToPlay].speed = animationSpeed;
		animation [animationToPlay].layer = 1;
		animation.CrossFade (animationToPlay, 0.2f);
	}
}
