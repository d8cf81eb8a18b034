/*
 * Hidden trigger volume that calls Event_controller.Activate when the player enters. It uses the
 * controller on the same object if none is assigned, and it starts inactive unless startUpEvent is
 * set.
 */
using UnityEngine;

[System.Serializable]
public class OnEnter_event_trigger_script : MonoBehaviour{
	public Event_controller controller;
	public bool startUpEvent;
	
	public virtual void Awake(){
		if (controller == null) controller = (Event_controller)gameObject.GetComponent(typeof(Event_controller));
		
		if (renderer) renderer.enabled = false;
		if (!startUpEvent) gameObject.SetActive(false);
	}
	
	public virtual void OnTriggerEnter(Collider other) {
		if (other.transform.tag=="Player") controller.Activate();
		
	}
}
