/*
 * Runs a periodic visibility pass over door objects tagged AIpathDoor. Main schedules
 * myNewOcclusion to run after 0.8 seconds and then every 0.2 seconds. Each pass first clears every
 * door's visibility, then starts from the owning character's current cell and raycasts toward each
 * door. A door with a clear line of sight is made visible, and the search then spreads through the
 * doors of its neighbouring cells. The visTested flag on each door is shared state that keeps any
 * door from being tested twice in one pass and makes the recursion stop.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class my_occlusion_culling_script : MonoBehaviour
{
    public GameObject[] doors;

    public int maxDistance;

    public char_data_script myData;

    public GameObject test;

    [HideInInspector]
    public Transform myTransform;

    public my_occlusion_culling_script()
    {
        // -1 means unset: Awake replaces it with the camera's far clip plane, and NewVerifyPathVis
        // also treats -1 as unlimited.
        this.maxDistance = -1;
    }

    public virtual void Awake()
    {
        this.myTransform = this.transform;
        // Requires the parent to carry char_data_script, whose currentCell is where each pass
        // starts.
        this.myData = ((char_data_script) this.myTransform.parent.GetComponent(typeof(char_data_script)));
        // The door list is gathered only once, so doors created later are never cleaned by
        // myNewOcclusion.
        this.doors = GameObject.FindGameObjectsWithTag("AIpathDoor");
        if (this.maxDistance == -1)
        {
            // The far clip plane is truncated to an int, so 1000.7 becomes 1000.
            this.maxDistance = (int) this.gameObject.camera.farClipPlane;
        }
    }

    public virtual void myNewOcclusion()
    {
        var i = 0;
        var doorCount = this.doors.Length;
        // Clearing every door first resets visTested; otherwise doors tested in the previous pass
        // would be skipped.
        while (i < doorCount)
        {
            var doorScript = (AIpathDoorScript) this.doors[i].GetComponent(typeof(AIpathDoorScript));
            doorScript.CleanVis();
            i++;
        }
        // With no current cell, the pass ends with all doors cleared and none made visible.
        if (this.myData.currentCell != null)
        {
            var cellDoorIndex = 0;
            var cellDoors = ((AIpathCellScript) this.myData.currentCell.GetComponent(typeof(AIpathCellScript))).doors;
            var cellDoorCount = cellDoors.Length;
            while (cellDoorIndex < cellDoorCount)
            {
                this.NewVerifyPathVis(cellDoors[cellDoorIndex]);
                cellDoorIndex++;
            }
        }
    }

    public virtual void NewVerifyPathVis(GameObject door)
    {
        var doorScript = (AIpathDoorScript) door.GetComponent(typeof(AIpathDoorScript));
        if (!doorScript.visTested)
        {
            doorScript.visTested = true;
            var doorTransform = door.transform;
            var isVisible = true;
            var direction = doorTransform.position - this.myTransform.position;
            var distance = Vector3.Distance(this.myTransform.position, doorTransform.position);
            // A door beyond maxDistance counts as hidden without casting any ray.
            if (distance <= this.maxDistance || this.maxDistance == -1)
            {
                // The ray stops at the door's position, so only obstacles between the camera and
                // the door can block it.
                var hits = Physics.RaycastAll(this.myTransform.position, direction, distance, 1536);
                var hitIndex = 0;
                var hitCount = hits.Length;
                while (hitIndex < hitCount)
                {
                    // A single hit tagged LevelParts or Door hides the door, so the order of hits
                    // does not matter. Hits with other tags are ignored.
                    if (hits[hitIndex].transform.tag == "LevelParts" || hits[hitIndex].transform.tag == "Door")
                    {
                        isVisible = false;
                        break;
                    }
                    hitIndex++;
                }
            }
            else
            {
                isVisible = false;
            }
            if (isVisible)
            {
                doorScript.SetVisible();
                // When a physical door is linked, the far side is shown only while that door is
                // open. Without one, it is always shown.
                if (doorScript.physicalDoorToCheck)
                {
                    if (doorScript.physicalDoorToCheck.isOpen)
                    {
                        if (doorScript.otherObj)
                        {
                            doorScript.otherObj.SetVisible();
                        }
                    }
                }
                else if (doorScript.otherObj)
                {
                    doorScript.otherObj.SetVisible();
                }
                // The search recurses into the doors of this door's immediate cells. Doors that
                // are already tested return at once, which bounds the depth.
                var cellIndex = 0;
                var imediateCells = doorScript.imediateCells;
                var cellCount = imediateCells.Length;
                while (cellIndex < cellCount)
                {
                    var doorIndex = 0;
                    var doors = ((AIpathCellScript) imediateCells[cellIndex].GetComponent(typeof(AIpathCellScript))).doors;
                    var doorCount = doors.Length;
                    while (doorIndex < doorCount)
                    {
                        this.NewVerifyPathVis(doors[doorIndex]);
                        doorIndex++;
                    }
                    cellIndex++;
                }
            }
        }
    }

    public virtual void Main()
    {
        this.InvokeRepeating("myNewOcclusion", 0.8f, 0.2f);
    }
}
