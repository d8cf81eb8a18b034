/*
 * Shows an averaged frame rate in the attached GUIText while the "ShowFPS" preference is 1, and
 * hides the text otherwise. Start checks that the GUIText exists and seeds the countdown; Update
 * adds up per-frame rates and writes their mean once per interval.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

[Serializable]
public class FPS_TEST : MonoBehaviour
{

    public float updateInterval = 0.5f;

    private float accum;
    private int frames;
    private float timeleft;

    public virtual void Start()
    {
        if (!GetComponent<GUIText>())
        {
            print("FramesPerSecond needs a GUIText component!");
            enabled = false;
        }
        else
        {
            timeleft = updateInterval;
        }
    }


    public virtual void Update()
    {
        if ((PlayerPrefs.GetInt("ShowFPS") == 1))
        {
            GetComponent<GUIText>().enabled = true;
            timeleft = timeleft - Time.deltaTime;
            // Dividing timeScale by deltaTime gives this frame's rate, so at timeScale 1 and a
            // deltaTime of 0.02 this adds 50.
            accum = accum + Time.timeScale / Time.deltaTime;
            ++frames;
            if ((timeleft <= 0.0))
            {
                GetComponent<GUIText>().text = (accum / frames).ToString("f2");
                timeleft = updateInterval;
                accum = 0.0f;
                frames = 0;
            }
        }
        else
            GetComponent<GUIText>().enabled = false;
    }


    public virtual void Main()
    {
    }
}
