/*
 * Drives an enemy's visible body from a separate mover. Awake detaches the body and keeps its
 * former parent as the target. Each frame Update smooth-follows the mover's X and Z, turns toward
 * its horizontal travel, sets Y to the ground of the mover's current cell and plays walk or run by
 * the mover's awareness. When enemyHealth is not above zero, limbs go to physics and animation,
 * arm IK, the mover script and this script are disabled.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EnemyBodyScript : MonoBehaviour
{
	public float moveDamp;
	public Transform parentToFollow;
	public Vector3 parentLastPos;
	public Quaternion targetRotation;
	public float turnSpeed;
	public float velocityX;
	public float velocityZ;
	public EnemyMovementScript parentScript;
	public string walkAnimationString;
	public string runAnimationString;
	public float enemyHealth;
	public Rigidbody[] rigidbodies;
	public InverseKinematicArmScript[] armParentScripts;

	public EnemyBodyScript()
	{
		moveDamp = 0.1f;
		turnSpeed = 10f;
		enemyHealth = 1f;
	}

	public virtual void Awake()
	{
		parentScript = (EnemyMovementScript)transform.parent.GetComponent(typeof(EnemyMovementScript));
		animation.wrapMode = WrapMode.Loop;
		parentToFollow = transform.parent;
		// Unparenting lets the body lag behind the mover instead of moving rigidly with it.
		transform.parent = null;
	}

	public virtual void Update()
	{
		enemyHealth = ((char_data_script)parentToFollow.GetComponent(typeof(char_data_script))).hp;
		float smoothedX = Mathf.SmoothDamp(transform.position.x, parentToFollow.position.x, ref velocityX, moveDamp);
		Vector3 position = transform.position;
		position.x = smoothedX;
		transform.position = position;
		float smoothedZ = Mathf.SmoothDamp(transform.position.z, parentToFollow.position.z, ref velocityZ, moveDamp);
		position = transform.position;
		position.z = smoothedZ;
		transform.position = position;
		Vector3 parentPosition = parentToFollow.position;
		Vector3 lastPosition = parentLastPos;
		// Zeroing Y on both keeps the facing level; direction is the mover's movement since last
		// frame, and a mover that stands still keeps the last one.
		parentPosition.y = 0f;
		lastPosition.y = 0f;
		if (parentPosition != lastPosition)
			targetRotation = Quaternion.LookRotation(parentPosition - lastPosition);
		parentLastPos = parentToFollow.position;
		// With turnSpeed 10 and a 0.02 s frame, the body closes 20% of the remaining turn.
		transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, turnSpeed * Time.deltaTime);
		// The ray starts 100 units above the body and points straight down.
		RaycastHit[] hits = Physics.RaycastAll(new Ray(transform.position + new Vector3(0f, 100f, 0f), Vector3.up * -1f));
		int hitIndex = 0;
		int hitCount = hits.Length;
		while (hitIndex < hitCount)
		{
			RaycastHit hit = hits[hitIndex];
			// Only hits on the mover's currentCell count, so other colliders in the column are
			// skipped; the last matching hit sets Y.
			if (hit.transform.gameObject == ((char_data_script)parentToFollow.gameObject.GetComponent(typeof(char_data_script))).currentCell)
			{
				float groundY = hit.point.y;
				Vector3 groundedPosition = transform.position;
				groundedPosition.y = groundY;
				transform.position = groundedPosition;
			}
			hitIndex++;
		}
		if (!animation.IsPlaying(walkAnimationString) && !parentScript.aware)
		{
			animation.Play(walkAnimationString);
		}
		if (!animation.IsPlaying(runAnimationString) && parentScript.aware)
		{
			animation.Play(runAnimationString);
		}
		// Zero health also triggers the ragdoll; clearing isKinematic hands each limb to the
		// physics engine.
		if (!(enemyHealth > 0f))
		{
			int i = 0;
			int bodyCount = rigidbodies.Length;
			while (i < bodyCount)
			{
				Rigidbody body = rigidbodies[i];
				body.isKinematic = false;
				i++;
			}
			int j = 0;
			int armCount = armParentScripts.Length;
			while (j < armCount)
			{
				armParentScripts[j].enabled = false;
				j++;
			}
			animation.enabled = false;
			parentScript.enabled = false;
			enabled = false;
		}
	}

	public virtual void Main()
	{
	}
}
