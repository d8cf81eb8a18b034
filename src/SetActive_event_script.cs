/*
 * Activates instantActivateObjs immediately and afterTimeActivateObjs either at once or after
 * timeToActivate seconds, then destroys its own game object.
 */
using UnityEngine;

[System.Serializable]
public class SetActive_event_script : MonoBehaviour{
	public GameObject[] instantActivateObjs;
	public GameObject[] afterTimeActivateObjs;
	
	public float timeToActivate;
	[HideInInspector]
	public float waitToActivate;

	public virtual void Awake(){
		enabled = false;
	}

	public virtual void Activate() {
		foreach (GameObject ev in instantActivateObjs){
			if (ev!=null) ev.SetActive(true);
		}
		
		// With delayed objects and a positive delay, FixedUpdate is enabled to count the delay; in
		// every other case the object is destroyed inside Activate.
		if (afterTimeActivateObjs.Length>0 && timeToActivate>0){
			enabled = true;
		} else if (afterTimeActivateObjs.Length>0){
			foreach (GameObject ev in afterTimeActivateObjs){
				if (ev!=null) ev.SetActive(true);
			}	
			Destroy (gameObject);			
		} else {
			Destroy (gameObject);
		}
	}
	
	public virtual void FixedUpdate(){
		if (waitToActivate<timeToActivate){
			waitToActivate += Time.fixedDeltaTime;
		} else if (waitToActivate>=timeToActivate){
			foreach (GameObject ev in afterTimeActivateObjs){
				if (ev!=null) ev.SetActive(true);
			}
			Destroy (gameObject);
		}
	}
}
