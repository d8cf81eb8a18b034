/*
 * Each frame chooses a movement clip from whether the player is grounded or crouched and from the
 * movement axes. It then sets that clip's speed and crossfades this object's Animation component
 * to it on layer 1.
 */
using UnityEngine;

[System.Serializable]
public class character_anim_controller : MonoBehaviour
{
	[HideInInspector]
	public CharacterMotor playerMovementScript;
	public GameObject rightArm;

	public virtual void Awake ()
	{
		// An object tagged Player with a CharacterMotor must exist at wake time, because Update
		// reads its grounded and isCrouched flags every frame.
		playerMovementScript = GameObject.FindWithTag ("Player").GetComponent (typeof(CharacterMotor)) as CharacterMotor;
	}

	public virtual void Update ()
	{
		string animationToPlay = null;
		float animationSpeed = 0;
		// Branches are tried in order: airborne, forward, back, right, left, idle. Vertical input
		// therefore beats horizontal input when both are held.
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
				// Negative speeds play the clip in reverse, so stepping left reuses walk_step.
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
		// The clip's speed and layer are set before CrossFade starts a 0.2 second blend, so every
		// name here must be a clip on the Animation component.
		animation [animationToPlay].speed = animationSpeed;
		animation [animationToPlay].layer = 1;
		animation.CrossFade (animationToPlay, 0.2f);
	}
}
