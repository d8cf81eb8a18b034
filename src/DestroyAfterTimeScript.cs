/*
 * Destroys its game object once accumulated fixed-step time reaches destroyAfterTime, which Awake
 * extends once by a random extra of up to destroyAfterTimeRandomization.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DestroyAfterTimeScript : MonoBehaviour
{
	public float destroyAfterTime;
	public float destroyAfterTimeRandomization;
	[HideInInspector]
	public float countToTime;

	public DestroyAfterTimeScript()
	{
		destroyAfterTime = 30f;
	}

	public virtual void Awake()
	{
		destroyAfterTime += UnityEngine.Random.value * destroyAfterTimeRandomization;
	}

	public virtual void FixedUpdate()
	{
		countToTime += Time.fixedDeltaTime;
		// Reaching the limit exactly also destroys.
		if (!(countToTime < destroyAfterTime))
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual void Main()
	{
	}
}
