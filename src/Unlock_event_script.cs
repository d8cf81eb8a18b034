/*
 * Unlocks every door lock in doorsToUnlock when Activate is called, and stays disabled since it
 * has no update methods.
 */
using UnityEngine;

[System.Serializable]
public class Unlock_event_script : MonoBehaviour{
	public door_central_lock_script[] doorsToUnlock;
	
	public virtual void Awake(){
		enabled = false;
	}
	
	public virtual void Activate() {
		foreach (door_central_lock_script dr in doorsToUnlock){ 
			dr.unlock();
		}
	}

}
