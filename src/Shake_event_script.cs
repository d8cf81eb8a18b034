/*
 * Moves the camera tagged MainCamera along sine waves for duration seconds once Activate enables
 * the component. Afterwards it destroys itself or, when repeatable, resets its timer and disables
 * itself until the next Activate.
 */
using UnityEngine;

[System.Serializable]
public class Shake_event_script : MonoBehaviour{
	public float intensity = 1;
	public float repeatFactor = 1;
	public float duration;
	public float recoveryTime = 1;
	[HideInInspector]
	public float waitToDisable;
	
	public bool oneTimeOnly = true;
	[HideInInspector]
	public Transform cameraTransform;
	
	[HideInInspector]
	public float originalLocalX;
	
	public virtual void Awake(){
		originalLocalX = transform.localPosition.x;

		cameraTransform = GameObject.FindWithTag("MainCamera").transform;
		
		enabled = false;
	}
	
	public virtual void Activate() {
		if (duration>0) enabled = true;
	}
	
	public virtual void RefreshEvent() {
		waitToDisable = 0;
		enabled = false;
	}
	
	public virtual void LateUpdate() {
		if (duration>0 && waitToDisable<duration){
			waitToDisable += Time.deltaTime;

			// The offset is added to the camera's current local position each frame, and the
			// vertical wave uses a third of the frequency and half the amplitude. With
			// repeatFactor 3 and intensity 1 at waitToDisable 0.5, x gains sin(1.5) ≈ 1.0 and y
			// gains sin(0.5)/2 ≈ 0.24.
			var cameraX = cameraTransform.localPosition.x+Mathf.Sin(waitToDisable*repeatFactor)*intensity; 
			cameraTransform.localPosition = new Vector3(cameraX,cameraTransform.localPosition.y,cameraTransform.localPosition.z);
			
			var cameraY = cameraTransform.localPosition.y+Mathf.Sin(waitToDisable*repeatFactor/3)*intensity/2;
			cameraTransform.localPosition = new Vector3(cameraTransform.localPosition.x, cameraY,cameraTransform.localPosition.z);
		} else if (duration>0){
			if (oneTimeOnly) Destroy(gameObject); else RefreshEvent();  
		}
	}
}
