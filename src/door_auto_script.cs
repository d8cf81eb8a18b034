/*
 * Opens the linked door lock when the player enters the trigger and closes it when the player
 * leaves; a locked lock stays closed.
 */
using UnityEngine;

[System.Serializable]
public class door_auto_script : MonoBehaviour{
	public door_central_lock_script central_locker;

	public virtual void OnTriggerEnter(Collider other){
		if (other.gameObject.tag=="Player" && !central_locker.isOpen) central_locker.open();
	}
	
	public virtual void OnTriggerExit(Collider other){
		if (other.gameObject.tag=="Player" && central_locker.isOpen) central_locker.close();
	}
}
