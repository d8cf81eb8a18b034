/*
 * Collects the door objects whose triggers enter this cell's trigger, growing the doors array by
 * one for each.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System;
using Array = System.Array;
using Object = UnityEngine.Object;

[Serializable]
public class AIpathCellScript : MonoBehaviour
{

    public GameObject[] doors;
    
    
    public virtual void OnTriggerEnter(Collider other)
    {
        if ((other.tag == "AIpathDoor"))
        {
            GameObject[] newDoors;
            // doors must already be a non-null array. The new door goes last in a copy one larger,
            // and a door that enters twice is listed twice.
            newDoors = new GameObject[doors.Length + 1];
            int i;
            for (i = 0; i < doors.Length; i++)
                newDoors[i] = doors[i];
            newDoors[i] = other.gameObject;
            doors = new GameObject[newDoors.Length];
            for (i = 0; i < newDoors.Length; i++)
                doors[i] = newDoors[i];
            newDoors = null;
        }
    }


    public virtual void Main()
    {
    }
    
}
