/*
 * Sits on an AIpathDoor trigger, a doorway between AIpathCell triggers. It collects the cells its
 * trigger touches, and in the first fixed step after they are known it works out every cell that
 * can be reached through the door graph, with the walking distance from this door to each (0 for
 * its own cells, else the shortest sum of door-to-door distances through shared cells). For the
 * occlusion culling it holds the culled object behind it, the physical door that lets sight
 * through and the door on the doorway's other side.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AIpathDoorScript : MonoBehaviour {
	public GameObject[] imediateCells = new GameObject[0];
	public GameObject[] cells = new GameObject[0];
	public float[] doorsToCells = new float[0];
	public culling_static_script myObj;
	public door_script physicalDoorToCheck;
	public AIpathDoorScript otherObj;
	[HideInInspector]
	public bool visTested;
	[HideInInspector]
	public bool pathsBuilt;

	public virtual void OnTriggerEnter (Collider other) {
		if (other.tag == "AIpathCell") {
			GameObject[] newCells = new GameObject[imediateCells.Length + 1];
			imediateCells.CopyTo (newCells, 0);
			newCells[imediateCells.Length] = other.gameObject;
			imediateCells = newCells;
		}
	}

	public virtual void FixedUpdate () {
		if (!pathsBuilt && imediateCells.Length > 0) {
			BuildPaths ();
			pathsBuilt = true;
		}
	}

	// Shortest distances from this door to every door, then each cell takes its nearest door's.
	public virtual void BuildPaths () {
		Dictionary<GameObject, float> doorDist = new Dictionary<GameObject, float> ();
		List<GameObject> open = new List<GameObject> ();
		doorDist[gameObject] = 0;
		open.Add (gameObject);
		while (open.Count > 0) {
			GameObject door = open[0];
			foreach (GameObject candidate in open)
				if (doorDist[candidate] < doorDist[door]) door = candidate;
			open.Remove (door);
			foreach (GameObject cell in ((AIpathDoorScript)door.GetComponent (typeof(AIpathDoorScript))).imediateCells)
				foreach (GameObject next in ((AIpathCellScript)cell.GetComponent (typeof(AIpathCellScript))).doors) {
					float dist = doorDist[door] + Vector3.Distance (door.transform.position, next.transform.position);
					if (!doorDist.ContainsKey (next) || dist < doorDist[next]) {
						doorDist[next] = dist;
						if (!open.Contains (next)) open.Add (next);
					}
				}
		}
		List<GameObject> cellList = new List<GameObject> ();
		List<float> distList = new List<float> ();
		foreach (KeyValuePair<GameObject, float> door in doorDist)
			foreach (GameObject cell in ((AIpathDoorScript)door.Key.GetComponent (typeof(AIpathDoorScript))).imediateCells) {
				int index = cellList.IndexOf (cell);
				if (index < 0) {
					cellList.Add (cell);
					distList.Add (door.Value);
				} else if (door.Value < distList[index])
					distList[index] = door.Value;
			}
		cells = cellList.ToArray ();
		doorsToCells = distList.ToArray ();
	}

	public virtual void CleanVis () {
		visTested = false;
		if (myObj) myObj.willRender = false;
	}

	public virtual void SetVisible () {
		if (myObj) myObj.willRender = true;
	}
}
