/*
 * Keeps a sphere centred over the player capsule every physics step and records whether anything
 * touches it; FixedUpdate copies the capsule's X and Z and lifts Y above its top, while collision
 * callbacks set collisionDetected for other code to read.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class CollsionDetectionSphereScript : MonoBehaviour
{
	public float floatAbove;
	public Transform playerCapsuleTransform;
	[HideInInspector]
	public bool collisionDetected;
	[HideInInspector]
	public Transform myTransform;
	public CapsuleCollider playerCapsuleCollider;

	public CollsionDetectionSphereScript()
	{
		floatAbove = 0.1f;
	}

	public virtual void Awake()
	{
		myTransform = transform;
		playerCapsuleCollider = (CapsuleCollider)playerCapsuleTransform.GetComponent(typeof(CapsuleCollider));
	}

	public virtual void FixedUpdate()
	{
		float targetX = playerCapsuleTransform.position.x;
		Vector3 position = myTransform.position;
		position.x = targetX;
		myTransform.position = position;
		float targetZ = playerCapsuleTransform.position.z;
		position = myTransform.position;
		position.z = targetZ;
		myTransform.position = position;
		// Capsule centre plus half its scaled height gives the top, then half the sphere's Y scale
		// and floatAbove: y 1, height 2, scale 1, sphere scale 0.5 gives 2.35.
		float targetY = playerCapsuleTransform.position.y + playerCapsuleCollider.height * playerCapsuleTransform.localScale.y / 2f + myTransform.localScale.y / 2f + floatAbove;
		position = myTransform.position;
		position.y = targetY;
		myTransform.position = position;
	}

	public virtual void OnCollisionStay(Collision collision)
	{
		collisionDetected = true;
	}

	public virtual void OnCollisionExit()
	{
		collisionDetected = false;
	}

	public virtual void Main()
	{
	}
}
