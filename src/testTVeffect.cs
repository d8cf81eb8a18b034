/*
 * Makes a Light flicker like a TV by stepping its range and spot angle by variation every frame,
 * clamping each to its own min and max. The step's sign flips every wait_to_swap seconds. Because
 * the step applies per frame and not per second, the speed depends on frame rate.
 */
using System;
using UnityEngine;

[Serializable]
public class testTVeffect : MonoBehaviour
{
    public float variation;

    public Light myLamp;

    public float wait_to_swap;

    public float curr_wait_time;

    public float max_r;

    public float min_r;

    public float max_a;

    public float min_a;

    public testTVeffect()
    {
        this.variation = 1;
        this.wait_to_swap = 1f;
        this.max_r = 45f;
        this.min_r = 25f;
        this.max_a = 150f;
        this.min_a = 130f;
    }

    public virtual void Awake()
    {
        this.myLamp = ((Light) this.transform.GetComponent(typeof(Light)));
    }

    public virtual void Update()
    {
        // If the step would pass max_r, the range snaps to max_r. If it would fall below min_r, it
        // snaps to min_r. For example, range 44.5 plus 1 gives 45.
        if (this.myLamp.range + this.variation <= this.max_r)
        {
            if (this.myLamp.range + this.variation >= this.min_r)
            {
                this.myLamp.range = this.myLamp.range + this.variation;
            }
            else
            {
                this.myLamp.range = this.min_r;
            }
        }
        else
        {
            this.myLamp.range = this.max_r;
        }
        if (this.myLamp.spotAngle + this.variation <= this.max_a)
        {
            if (this.myLamp.spotAngle + this.variation >= this.min_a)
            {
                this.myLamp.spotAngle = this.myLamp.spotAngle + this.variation;
            }
            else
            {
                this.myLamp.spotAngle = this.min_a;
            }
        }
        else
        {
            this.myLamp.spotAngle = this.max_a;
        }
        // curr_wait_time starts at 0, so the first frame already flips variation to -1.
        if (this.curr_wait_time > 0)
        {
            this.curr_wait_time -= Time.deltaTime;
        }
        else
        {
            this.variation *= -1;
            this.curr_wait_time = this.wait_to_swap;
        }
    }

    public virtual void Main()
    {
    }
}
