/*
 * Fires an Event_controller after the player has stayed inside the trigger for timeToActivate
 * seconds, optionally only after pressing the Use Key there. The HUD's isNearUse flag shows the
 * use prompt while a press is awaited. On exit the flag is cleared, and resetOnLeave decides
 * whether the accumulated time and the started flag are kept.
 */
using UnityEngine;

[System.Serializable]
public class OnStay_event_trigger_script : MonoBehaviour{
	public Event_controller controller;
	public bool startUpEvent;
	
	[HideInInspector]
	public hud_script myHud;
	
	public bool needUseToStart;
	[HideInInspector]
	public bool started;
	
	public float timeToActivate;
	[HideInInspector]
	public float waitToActivate;
	
	//0 - none
	//1 - full reset
	//2 - only needUseToStart bool
	public resetOnLeaveType resetOnLeave;
	
	public virtual void Awake(){
		if (controller == null) controller = (Event_controller)gameObject.GetComponent(typeof(Event_controller));
		
		if (renderer) renderer.enabled = false;

		myHud = (hud_script)GameObject.FindWithTag("HUD").GetComponent(typeof(hud_script));
		
		if (!startUpEvent) gameObject.SetActive(false);
	}

	public virtual void OnTriggerStay(Collider other) {
		if (other.gameObject.tag == "Player"){
			if (needUseToStart && !started) myHud.isNearUse=true;
			
			if ((Input.GetButton("Use Key") || myHud.use_pressed)){
				if (needUseToStart && !started){
					started = true;
					// Returning here means the press frame only arms the trigger; timing starts on
					// the next stay callback.
					return;
				}
			}
			
			if (!needUseToStart || (needUseToStart && started)){
				// The wait is never reset once it reaches the limit, so Activate is called on
				// every later stay frame; repeatable controllers fire each of those frames.
				if (waitToActivate >= timeToActivate){
					controller.Activate();
					if (controller.oneTimeOnly) myHud.isNearUse=false;
				} else {
					waitToActivate += Time.deltaTime;
				}
			}
				
		}
	}
	
	public virtual void OnTriggerExit(Collider other){
		if (other.gameObject.tag=="Player"){
			myHud.isNearUse=false;
			
			if (resetOnLeave == resetOnLeaveType.FullReset){
				waitToActivate = 0;
				started = false;
			} else if (resetOnLeave == resetOnLeaveType.UseToStartReset) {
				started = false;
			}
		}
	}
}
