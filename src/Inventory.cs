/*
 * Empty component; its only method, Main, has no body.
 */
using UnityEngine;
using System;
[System.Serializable]
public class Inventory : MonoBehaviour {
	public virtual void Main() {
	}
}
