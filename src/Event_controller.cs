/*
 * Fans one activation out to the attached sound, shake and spawn events, object activations, door
 * unlocks, player stress and a dialog line. Trigger components call Activate. When a delayed batch
 * is set up and dellay is not negative, Activate enables the component, and FixedUpdate counts
 * fixed time up to dellay before firing the delayed objects, doors and dialog. With oneTimeOnly
 * the game object is destroyed after its last batch; otherwise the timer resets for the next
 * activation.
 */
using UnityEngine;

[System.Serializable]
public class Event_controller : MonoBehaviour{
	public bool oneTimeOnly = true;
	[HideInInspector]
	public bool activated;
	
	[HideInInspector]
	public FPSInputController playerData;
	
	public Sound_event_script[] audioEvents;
	public Shake_event_script[] shakeEvents;
	public Spawn_event_script[] spawnEvents;
	public GameObject[] setActiveEvents;
	public door_central_lock_script[] doorsToUnlock;
	
	public float stressTime = -1;
	public float stressCameraTime = -1;
	
	public string dialogDescription;
	
	public float dellay;
	[HideInInspector]
	public float currTimeToActivateDellayed;
	
	public GameObject[] setActiveEventsDellayed;
	public door_central_lock_script[] doorsToUnlockDellayed;
	
	public string dialogDescriptionDellayed;
	
	[HideInInspector]
	public dialog_system_script myDialog;

	public virtual void Awake(){
		playerData  = (FPSInputController)   GameObject.FindWithTag("Player").GetComponent(typeof(FPSInputController));
		myDialog    = (dialog_system_script) GameObject.FindWithTag("Dialog").GetComponent(typeof(dialog_system_script));
		// Stays disabled until Activate, so FixedUpdate does not run the delayed batch at startup.
		enabled = false;
	}
	
	public virtual void Activate(){
		// Passes when the event is repeatable or has not fired yet, since && binds tighter than
		// ||.
		if (oneTimeOnly && !activated || !oneTimeOnly){
			foreach (Sound_event_script 	ev in audioEvents		){ if (ev!=null) ev.Activate();}
			foreach (Shake_event_script 	ev in shakeEvents		){ if (ev!=null) ev.Activate();}
			foreach (Spawn_event_script 	ev in spawnEvents		){ if (ev!=null) ev.Activate();}
			foreach (GameObject				ev in	setActiveEvents){ if (ev!=null) ev.SetActive(true);}
			foreach (door_central_lock_script dr in doorsToUnlock	){ if (dr!=null) dr.unlock();}
			
			// A stressTime of 0 still triggers stress, while stressCameraTime must be strictly
			// positive.
			if (stressTime >= 0 || stressCameraTime>0) playerData.Stress(stressTime, stressCameraTime);

			if (myDialog && dialogDescription != string.Empty && dialogDescription != null) myDialog.newDialog(dialogDescription);

			
			// A dellay of 0 still defers the batch to the next FixedUpdate, where 0 >= 0 fires it
			// at once.
			if  (!(dellay<0 ) && (setActiveEventsDellayed.Length>0 || doorsToUnlockDellayed.Length>0 || (dialogDescriptionDellayed != string.Empty && dialogDescriptionDellayed != null))){
				enabled = true;
			} else if (oneTimeOnly) Destroy(gameObject);
			
			activated = true;
		}

	}

	public virtual void FixedUpdate (){
		currTimeToActivateDellayed += Time.fixedDeltaTime;
		if (currTimeToActivateDellayed>=dellay){
			foreach (GameObject				ev in	setActiveEventsDellayed)	{ if (ev!=null) ev.SetActive(true);}
			foreach (door_central_lock_script dr in doorsToUnlockDellayed	)		{ if (dr!=null) dr.unlock();}

			if (myDialog && dialogDescriptionDellayed != string.Empty && dialogDescriptionDellayed != null) myDialog.newDialog(dialogDescriptionDellayed);
			
			if (oneTimeOnly) Destroy(gameObject); else currTimeToActivateDellayed = 0;
			
			enabled = false;
		}
		
	}
}
