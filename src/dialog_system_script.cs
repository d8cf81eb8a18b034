/*
 * Shows one dialog line in a GUIText for timeToDisable seconds and appends the previous line to
 * lastMessages. On Start it shows startUpMessage.
 */
using UnityEngine;

[System.Serializable]
public class dialog_system_script : MonoBehaviour{
	public string lastMessages;
	public string currentMessage;
	public string startUpMessage;
	
	public float timeToDisable = 5;
	
	public float currTime;
	
	public virtual void Start(){
		if (!guiText){
			print("Dialog needs a GUIText component!");
			enabled = false;
			return;
		}
		
		lastMessages = string.Empty;
		currentMessage = string.Empty;
		
		if (startUpMessage != string.Empty && startUpMessage != null) newDialog (startUpMessage);
	}
	
	public virtual void newDialog(string newMessage){
		// Messages are shown only while the ShowDialogs preference is 0, which is also what
		// PlayerPrefs returns when the key is unset.
		if (PlayerPrefs.GetInt("ShowDialogs")==0){
			lastMessages += "\n" + currentMessage;
			currentMessage = newMessage;
			
			currTime = 0;
			
			guiText.enabled = true;
			enabled = true;
		}
	}
	
	public virtual void FixedUpdate(){
		guiText.text = currentMessage;
		currTime += Time.fixedDeltaTime;
		if (currTime >= timeToDisable){
			guiText.enabled = false;
			enabled = false;
		}
	}
}
