/*
 * Acts as a trigger volume that changeView sizes and attaches to an owner, and it tracks a
 * character of a different nonzero type that stays inside it. For each such character it
 * sphere-casts from the owner towards the target, and counts the target as sensed unless a level
 * part or door lies on the path. OnTriggerExit and resetView clear the target.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System;
using Array = System.Array;
using Object = UnityEngine.Object;

[Serializable]
public class AI_sight_script : MonoBehaviour
{

    public bool inSight;
    public Vector3 lastSeen;
    public Transform ownerTransform;
    public int myType;
    [HideInInspector]
    public Transform myTransform;
    public char_data_script target;
    
    
    public virtual void Awake()
    {
        myTransform = this.transform;
        // Unit scale holds until changeView sets the real size of the volume.
        myTransform.localScale = new Vector3(1f, 1f, 1f);
    }


    public virtual void resetView()
    {
        inSight = false;
        target = null;
    }


    public virtual void changeView(int type, Transform owner, bool centered, float sizeX, float sizeY, float sizeZ)
    {
        myType = type;
        ownerTransform = owner;
        // Detaching first makes the scale below a world size, and re-parenting keeps that world
        // size.
        myTransform.parent = null;
        myTransform.localScale = new Vector3(sizeX, sizeY, sizeZ);
        myTransform.parent = ownerTransform;
        myTransform.position = ownerTransform.position;
        myTransform.rotation = ownerTransform.rotation;
        if (centered == false)
        {
            // When not centered, the volume is pushed forward half its depth along the owner's
            // yaw, which is converted from degrees to radians. z moves by the cosine and x by the
            // sine, so at a yaw of 90 the centre moves sizeZ/2 along +x.
            float z = myTransform.position.z + Mathf.Cos(((ownerTransform.rotation.eulerAngles.y) * Mathf.Deg2Rad)) * ((sizeZ / 2));
            Vector3 positionZ = myTransform.position;
            positionZ.z = z;
            myTransform.position = positionZ;
            float x = myTransform.position.x + Mathf.Sin(((ownerTransform.rotation.eulerAngles.y) * Mathf.Deg2Rad)) * ((sizeZ / 2));
            Vector3 positionX = myTransform.position;
            positionX.x = x;
            myTransform.position = positionX;
        }
    }


    public virtual void OnTriggerStay(Collider other)
    {
        // A myType of 0 leaves the volume sensing nothing.
        if (((myType > 0) && ((other.gameObject.tag == "Player") || (other.gameObject.tag == "AInpc"))))
        {
            char_data_script senseTarget = other.gameObject.GetComponent<char_data_script>();
            if (((senseTarget.type > 0) && (senseTarget.type != myType)))
            {
                Vector3 targetPosition = senseTarget.transform.position;
                // The sphere radius is a third of the owner's x scale and the cast length is the
                // distance to the target, so only hits between the two count.
                RaycastHit[] hits = Physics.SphereCastAll(ownerTransform.position, ((ownerTransform.localScale.x) / 3), targetPosition - ownerTransform.position, Vector3.Distance(ownerTransform.position, targetPosition), 768);
                bool canSee = true;
                foreach (RaycastHit hit in hits)
                {
                    // Only level parts and doors block; any other hit along the path leaves the
                    // target sensed.
                    if (((hit.transform.tag == "LevelParts") || (hit.transform.tag == "Door")))
                    {
                        canSee = false;
                        break;
                    }
                }
                if ((canSee == true))
                {
                    target = senseTarget;
                    lastSeen = target.transform.position;
                    inSight = true;
                }
                else
                {
                    target = null;
                    inSight = false;
                }
            }
        }
    }


    public virtual void OnTriggerExit(Collider other)
    {
        if ((target != null) && (other.gameObject == target.gameObject))
        {
            target = null;
            inSight = false;
        }
    }


    public virtual void Main()
    {
    }
    
}
