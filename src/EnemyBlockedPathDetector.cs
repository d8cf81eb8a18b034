/*
 * Counts trigger overlaps with colliders tagged LevelParts, Static Object or Door and reports
 * isBlocked while any remain inside.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class EnemyBlockedPathDetector : MonoBehaviour
{
	public bool isBlocked;
	[HideInInspector]
	public int BlockingObjects;

	public EnemyBlockedPathDetector()
	{
	}

	public virtual void updateState()
	{
		// Recomputed after every count change, so isBlocked turns false only once every entered
		// blocker has exited.
		isBlocked = BlockingObjects != 0;
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.tag == "LevelParts" || other.tag == "Static Object" || other.tag == "Door")
		{
			BlockingObjects++;
			updateState();
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.tag == "LevelParts" || other.tag == "Static Object" || other.tag == "Door")
		{
			BlockingObjects--;
			updateState();
		}
	}

	public virtual void Main()
	{
	}
}
