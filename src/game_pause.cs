/*
 * Toggles a pause with the Escape key. Pausing freezes time, shows a pause texture and pauses
 * whichever audio sources are playing, and the next press undoes all three.
 */
using System;
using UnityEngine;

[Serializable]
public class game_pause : MonoBehaviour
{
public bool pause = false;
public GUITexture pauseGUI;

private AudioSource[] allAudioSources;
public virtual void Awake (){
    allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
}
public virtual void PauseAllAudio (){
    // The list is refilled with only the sources playing at this moment, so ResumeAllAudio later
    // restarts just those and leaves sources that were already stopped silent.
    allAudioSources = Array.FindAll(FindObjectsOfType(typeof(AudioSource)) as AudioSource[], aS => aS.isPlaying);
    foreach(AudioSource aS in allAudioSources)
        {
            aS.Pause();
        }
}
public virtual void ResumeAllAudio (){
    foreach(AudioSource aS in allAudioSources)
        {
            aS.Play();
        }
}
public virtual void  Update (){
    if (Input.GetKeyUp(KeyCode.Escape))
        {
            if(pause==true)
                pause=false;
            else
                pause=true;
            if (pause==true)
            {
                Time.timeScale = 0;
                pauseGUI.enabled = true;
                PauseAllAudio();
            }else{
                Time.timeScale = 1;
                pauseGUI.enabled = false;
                ResumeAllAudio();
            }
        }
}
public virtual void Main (){pauseGUI.enabled =false;}
}
