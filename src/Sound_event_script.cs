/*
 * Plays audioSound when activated, from the object's own position, at the player (reparented to
 * follow it) or at playCoords, and enables FixedUpdate to watch the playback. When the clip stops,
 * or when duration seconds pass if duration is positive, the object is destroyed or, for
 * repeatable events, stopped and reset.
 */
using UnityEngine;

[System.Serializable]
public class Sound_event_script : MonoBehaviour{
	public Transform playerTransform;
	
	public AudioClip audioSound;
	public PlayAtEnum playAt;
	public Vector3    playCoords;
	
	public float duration;
	[HideInInspector]
	public float waitToDisable;
	
	public bool loop = false;
	
	public bool oneTimeOnly = true;
	
	public Transform myTransform;

	public virtual void Awake(){
		myTransform = transform;
		playerTransform = GameObject.FindWithTag("Player").transform;
		enabled = false;
	}
	
	public virtual void Activate() {
		if (playAt == PlayAtEnum.AttachedPlayer){
			myTransform.parent = playerTransform;
			myTransform.position = playerTransform.position;
		} else if (playAt == PlayAtEnum.Vector3Pos){
			myTransform.position = playCoords;
		}
		
		audio.clip = audioSound;
		audio.loop = loop;
		
		audio.Play();
		
		// A looping clip with no positive duration leaves FixedUpdate disabled and keeps playing
		// until stopped elsewhere.
		if (duration>0 || !loop) enabled = true;
	}
	
	public virtual void RefreshEvent() {
		audio.Stop();
		
		waitToDisable = 0;
		enabled = false;
	}
	
	public virtual void FixedUpdate() {
		if (!audio.isPlaying){
			if (oneTimeOnly) Destroy(gameObject); else RefreshEvent();
		} else {
			if (duration>0 && waitToDisable<duration){
				waitToDisable += Time.fixedDeltaTime;
			} 
			else if (duration>0){
				if (oneTimeOnly) Destroy(gameObject); else RefreshEvent();
			}
		}
	}
}
