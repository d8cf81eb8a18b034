/*
 * Applies contact damage from a character's trigger. An opponent of a different nonzero type loses
 * atkDamage hit points, and a hit on the player also triggers a camera damage effect. Destroyable
 * rigidbodies are pushed along the attacker's forward direction.
 */
using System;
using UnityEngine;

[Serializable]
public class hitBox_script : MonoBehaviour
{
public char_data_script myData;
public MouseLookScript cameraScript;
public virtual void Awake ()
{
    cameraScript = (MouseLookScript)GameObject.FindWithTag("MainCamera").GetComponent(typeof(MouseLookScript));
}
public virtual void  OnTriggerEnter ( Collider  other   ){
    // A type of 0 or less makes this hit box inert, and a victim must also have a positive type.
    if(myData.type>0){
        if(other.gameObject.tag=="Player"||other.gameObject.tag=="AInpc"){
            char_data_script victim_char = (char_data_script) other.gameObject.GetComponent(typeof(char_data_script));
            if(victim_char.type>0 && victim_char.type!=myData.type)   //不同阵营
            {
                victim_char.hp -= myData.atkDamage;
                if(other.gameObject.tag=="Player") cameraScript.DamageEffect(2f);
            }
        }else if(other.gameObject.tag=="Destroyable"){
            other.gameObject.GetComponent<Rigidbody>().AddForce(myData.transform.forward*myData.force);
        }
    }
}
public virtual void Main (){}
}
