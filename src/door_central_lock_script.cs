/*
 * Groups doors under one lock state and forwards open or close to each door's door_script.
 */
using UnityEngine;

[System.Serializable]
public class door_central_lock_script : MonoBehaviour{
	public GameObject[] doors = new GameObject[1];

	public bool isOpen;
	public bool isLocked = true;
	public int code = -1;

	public virtual void Awake(){
		if (isOpen) open();
	}
	
	public virtual void unlock(){
		// A code of -1 marks a lock that unlock never releases.
		if (code != -1) isLocked = false; else Debug.Log ("this door will never EVER open... contact admin!");
	}
	
	public virtual void open(){
		// When locked, isOpen is left unchanged, so the doors are only sent their current state.
		if (!isLocked) isOpen = true;
		
		foreach (GameObject door in doors){
			if (door != null) door.GetComponent<door_script>().changeState(isOpen); else close ();
			
		}
	}
	public virtual void close(){
		isOpen = false;
		
		foreach (GameObject door in doors){
			if (door != null) door.GetComponent<door_script>().changeState(isOpen);
		}
	}
	
	public virtual void use(){
		if (!isOpen) open (); else close ();
	}
}
