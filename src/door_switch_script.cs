/*
 * Lets the player work a door lock with the Use Key while inside the trigger. An unlocked lock
 * toggles between open and closed. A locked one is unlocked and then opened if the player's
 * inventory holds a key item with a matching code, with a sound for access granted or denied.
 */
using UnityEngine;

[System.Serializable]
public class door_switch_script : MonoBehaviour{
	public door_central_lock_script central_locker;
	
	public float coldown_use = 1;
	[HideInInspector]
	public float wait_to_use;
	
	public hud_script myHud;
	
	
	public AudioClip access_granted_sound;
	public AudioClip access_denied_sound;

	public virtual void Awake(){
		myHud = (hud_script)GameObject.FindWithTag("HUD").GetComponent(typeof(hud_script));
	}
	
	public virtual void FixedUpdate(){
		// wait_to_use is set to 1 after each use and counts down at coldown_use per second, so
		// coldown_use 2 allows one use every half second.
		if (wait_to_use > 0) wait_to_use -= Time.fixedDeltaTime*coldown_use;
	}
	
	public virtual void OnTriggerStay(Collider other){
		if (other.gameObject.tag == "Player") myHud.isNearUse=true;
		
		if (other.gameObject.tag == "Player"){
			if ((Input.GetButton("Use Key") || myHud.use_pressed) && wait_to_use <= 0){
				if (central_locker!=null){
					if (!central_locker.isLocked){		
						central_locker.use();
					} else {
						foreach (GameObject item in other.gameObject.GetComponent<char_data_script>().inventory){
							if (item != null && item.GetComponent<pickup_script>().type == 3 && item.GetComponent<key_script>().code == central_locker.code){
								central_locker.unlock();
								audio.PlayOneShot(access_granted_sound);
							}
						}
						if (central_locker.isLocked)	audio.PlayOneShot(access_denied_sound); else central_locker.use();
					}
				}
				wait_to_use = 1;
			}
		}
	}
	
	public virtual void OnTriggerExit(Collider other){
		if (other.gameObject.tag == "Player") myHud.isNearUse=false;
	}
}
