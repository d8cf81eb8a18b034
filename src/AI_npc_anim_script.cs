/*
 * Switches a character's legacy Animation between idle, walk, run, two alternating attacks and
 * death, cross-fading over 0.2 seconds. While isAttacking is set, locomotion makes no change;
 * FixedUpdate returns to idle once the current attack clip stops, which clears the flag.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System;
using Array = System.Array;
using Object = UnityEngine.Object;

[Serializable]
public class AI_npc_anim_script : MonoBehaviour
{

    public AnimationClip idleAnim;
    public AnimationClip walkAnim;
    public AnimationClip runAnim;
    public AnimationClip attack1;
    public AnimationClip attack2;
    public AnimationClip dieAnimation;
    public bool isAttacking;
    [HideInInspector]
    public int currAtk;
    public float currentSpeed = 1f;
    
    
    public virtual void idle()
    {
        animation.CrossFade(idleAnim.name, 0.2f);
        isAttacking = false;
    }


    public virtual void locomotion()
    {
        if ((isAttacking == false))
        {
            // Speeds above 0 and below 2 walk, 2 and above run, and 0 or less idles, so 1.5 walks
            // and 2 runs.
            if (((currentSpeed > 0) && (currentSpeed < 2)))
            {
                animation[walkAnim.name].speed = 1;
                animation.CrossFade(walkAnim.name, 0.2f);
            }
            else if ((currentSpeed >= 2))
                animation.CrossFade(runAnim.name, 0.2f);
            else
                idle();
        }
    }


    public virtual void attack(float atkSpeed)
    {
        // Attacks alternate: once attack1 has finished, attack2 plays if it is assigned. In every
        // other case, including while attack1 is still playing, attack1 is used again.
        if (currAtk == 1 && !animation.IsPlaying(attack1.name) && attack2 != null)
        {
            animation[attack2.name].speed = atkSpeed;
            animation.CrossFade(attack2.name, .2f);
            currAtk = 2;
        }
        else
        {
            animation[attack1.name].speed = atkSpeed;
            animation.CrossFade(attack1.name, .2f);
            currAtk = 1;
        }
        
        isAttacking = true;
        return;
    }


    public virtual void die()
    {
        animation.CrossFade(dieAnimation.name, .2f);
        isAttacking = false;
    }


    public virtual void FixedUpdate()
    {
        if ((isAttacking == true))
        {
            // currAtk picks which clip to watch, and idle also clears isAttacking.
            if ((currAtk == 1) && (animation.IsPlaying(attack1.name) == false) || (currAtk == 2) && (animation.IsPlaying(attack2.name) == false))
                idle();
        }
    }


    public virtual void Main()
    {
    }
    
}
