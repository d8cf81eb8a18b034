/*
 * While enabled, spawns the enemies prefabs in turn at its own position. durationType chooses
 * whether the run is limited by elapsed seconds or by number of spawns, with duration as the limit
 * in both cases. At the end the object is destroyed or, if repeatable, reset and disabled.
 */
using UnityEngine;

[System.Serializable]
public class Spawn_event_script : MonoBehaviour{
	public DurationType durationType = DurationType.LimitTime;
	public int duration = 1;
	
	public float spawnColdown = 1;
	public float spawnRandomMargin = 0;
	
	[HideInInspector]
	public float nextSpawnColdown;	
	
	public bool spawnedAllwaysVisible = true;
	
	public GameObject[] enemies;
	
	[HideInInspector]
	public float waitToSpawn;
	[HideInInspector]
	public float waitToDisable;
	
	public bool oneTimeOnly = true;
	
	[HideInInspector]
	public Transform myTransform;

	[HideInInspector]
	public int current_index = 0;

	[HideInInspector]
	public GameObject lastSpawned;

	public virtual void Awake(){
		myTransform = transform;
		enabled = false;
	}
	
	public virtual void Activate() {
		if (duration>0){ 
			enabled = true;
		} else if (oneTimeOnly){
			Destroy (gameObject);
		}
		
	}

	public virtual void RefreshEvent() {
		lastSpawned = null;
		current_index = 0;
		waitToDisable = 0;
		waitToSpawn = 0;
		enabled = false;
		
	}
	
	public virtual void FixedUpdate() {
		// nextSpawnColdown starts at 0, so the first spawn happens on the first fixed step after
		// Activate. Later gaps are spawnColdown plus a random extra of up to spawnRandomMargin.
		if (waitToSpawn >= nextSpawnColdown){
			lastSpawned = (GameObject)Instantiate(enemies[current_index]);
			lastSpawned.transform.position = myTransform.position;
			
			if (spawnedAllwaysVisible) ((culling_child_disabler_script)lastSpawned.GetComponent(typeof(culling_child_disabler_script))).allwaysVisDist = -2;
			
			lastSpawned.SetActive(true);
			// Wraps the prefab index; with three prefabs the order is 0, 1, 2, 0, and so on.
			current_index = (current_index+1)%enemies.Length;
			nextSpawnColdown = spawnColdown+Random.value*spawnRandomMargin;
			waitToSpawn = 0;
			if (durationType == DurationType.LimitSpawns) waitToDisable += 1;
		}
		
		// With LimitSpawns and duration 2, the second spawn raises waitToDisable to 2, and that
		// same step ends the run.
		if(duration>0 && waitToDisable<duration){
			if (durationType == DurationType.LimitTime) waitToDisable += Time.fixedDeltaTime;
			waitToSpawn += Time.fixedDeltaTime;
		} else if (oneTimeOnly){
			Destroy (gameObject);
		} else {
			RefreshEvent();
		}
	}
}
