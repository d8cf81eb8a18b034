/*
 * Once the player is inside the trigger, and has pressed the Use Key there if needUseToStart is
 * set, FixedUpdate starts a timer. After timeToActivate seconds the timer fires the
 * Event_controller, even if the player has left.
 */
using UnityEngine;

[System.Serializable]
public class OnWait_event_trigger_script : MonoBehaviour{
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
	
	public virtual void Awake(){
		if (controller == null) controller = (Event_controller)gameObject.GetComponent(typeof(Event_controller));
		
		if (renderer) renderer.enabled = false;
		
		myHud = (hud_script)GameObject.FindWithTag("HUD").GetComponent(typeof(hud_script));
		
		if (!startUpEvent) gameObject.SetActive(false);
	}
	
	public virtual void FixedUpdate(){
		if (started){
			if (waitToActivate >= timeToActivate){
				controller.Activate();
				// Only one-time controllers stop the timer. For repeatable ones waitToActivate
				// stays at its limit, so Activate runs on every fixed step.
				if (controller.oneTimeOnly) {
					myHud.isNearUse=false;
					started = false;
				}
			} else {
				waitToActivate += Time.fixedDeltaTime;
			}
		}
	}
	
	public virtual void OnTriggerStay(Collider other) {
		if (other.gameObject.tag == "Player"){
			if (!started){
				if (!needUseToStart){
					started = true;
				} else {
					myHud.isNearUse=true;
					
					if ((Input.GetButton("Use Key") || myHud.use_pressed)){
						started = true;
						myHud.isNearUse=false;
					}
				}
			}
		}
	}
}
