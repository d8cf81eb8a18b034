/*
 * Runs a spot light off a battery. Use switches it and plays a sound. Each physics step drains the
 * battery, dims the light when the battery runs low and keeps the Light enabled in step with isON.
 */
using System;
using UnityEngine;

[Serializable]
public class flash_light_script : MonoBehaviour
{
public bool isON = true;
public float batery  = 1000f;
public float spot_range  = 50f;
public float max_value  = 1.2f;
public float min_value  = 0.5f;
public Light light_spot;
public int type  = (0);
public AudioClip useSoundClip;

[HideInInspector]
public Transform myTransform;

public virtual void Awake ()
{
    myTransform = transform;
}
public virtual void Use ()
{
    // Switching off always works, but switching on only succeeds while batery is above zero.
    isON=!isON && batery>0;
    if(this.useSoundClip)
     {
      this.GetComponent<AudioSource>().clip = this.useSoundClip;
      this.GetComponent<AudioSource>().loop = false; //转为true，音效会一直重复播放
      this.GetComponent<AudioSource>().Play();  //播放器开 
     }      
}
public virtual void  FixedUpdate (){
    if(isON){
        // The drain is one unit per second of game time, so the default 1000 lasts about 1000
        // seconds of light.
        batery-=Time.fixedDeltaTime*1;
        if(batery<=0)
            isON=false;
        else if (batery < 500){
            // Below 500, intensity falls linearly with the battery. At 250 with max_value 1.2 it
            // is 0.6, and at 200 the result of 0.48 is raised to min_value 0.5.
            float value=batery*max_value/500;
            if(value<min_value)
                value=min_value;
            light_spot.intensity=value;
            light_spot.range=spot_range;
        }else
        {
            light_spot.intensity=max_value;
            light_spot.range=spot_range;
        }
    }
    light_spot.enabled=isON;
}
public virtual void Main (){}
}
