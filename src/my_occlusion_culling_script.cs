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
        this.maxDistance = -1;
    }

    public virtual void Awake()
    {
        this.myTransform = this.transform;
        this.myData = ((char_data_script) this.myTransform.parent.GetComponent(typeof(char_data_script)));
        this.doors = GameObject.FindGameObjectsWithTag("AIpathDoor");
        if (this.maxDistance == -1)
        {
            this.maxDistance = (int) this.gameObject.camera.farClipPlane;
        }
    }

    public virtual void myNewOcclusion()
    {
        var num = 0;
        var doorArray = this.doors;
        var num2 = doorArray.Length;
        while (num < num2)
        {
            var aIpathDoorScript = (AIpathDoorScript) doorArray[num].GetComponent(typeof(AIpathDoorScript));
            aIpathDoorScript.CleanVis();
            num++;
        }
        if (this.myData.currentCell != null)
        {
            var num3 = 0;
            var doors2 = ((AIpathCellScript) this.myData.currentCell.GetComponent(typeof(AIpathCellScript))).doors;
            var num4 = doors2.Length;
            while (num3 < num4)
            {
                this.NewVerifyPathVis(doors2[num3]);
                num3++;
            }
        }
    }

    public virtual void NewVerifyPathVis(GameObject door)
    {
        var aIpathDoorScript = (AIpathDoorScript) door.GetComponent(typeof(AIpathDoorScript));
        if (!aIpathDoorScript.visTested)
        {
            aIpathDoorScript.visTested = true;
            var transform = door.transform;
            var num = 1;
            RaycastHit[] array = null;
            var direction = transform.position - this.myTransform.position;
            var num2 = Vector3.Distance(this.myTransform.position, transform.position);
            if (num2 <= this.maxDistance || this.maxDistance == -1)
            {
                array = Physics.RaycastAll(this.myTransform.position, direction, num2, 1536);
                var num3 = 0;
                var array2 = array;
                var num4 = array2.Length;
                while (num3 < num4)
                {
                    if (array2[num3].transform.tag == "LevelParts" || array2[num3].transform.tag == "Door")
                    {
                        num = 0;
                        break;
                    }
                    num3++;
                }
            }
            else
            {
                num = 0;
            }
            if (num == 1)
            {
                aIpathDoorScript.SetVisible();
                if (aIpathDoorScript.physicalDoorToCheck)
                {
                    if (aIpathDoorScript.physicalDoorToCheck.isOpen)
                    {
                        if ((bool) aIpathDoorScript.otherObj)
                        {
                            aIpathDoorScript.otherObj.SetVisible();
                        }
                    }
                }
                else if ((bool) aIpathDoorScript.otherObj)
                {
                    aIpathDoorScript.otherObj.SetVisible();
                }
                var num5 = 0;
                var imediateCells = aIpathDoorScript.imediateCells;
                var num6 = imediateCells.Length;
                while (num5 < num6)
                {
                    var num7 = 0;
                    var doors = ((AIpathCellScript) imediateCells[num5].GetComponent(typeof(AIpathCellScript))).doors;
                    var num8 = doors.Length;
                    while (num7 < num8)
                    {
                        this.NewVerifyPathVis(doors[num7]);
                        num7++;
                    }
                    num5++;
                }
            }
        }
    }

    public virtual void Main()
    {
        this.InvokeRepeating("myNewOcclusion", 0.8f, 0.2f);
    }
}
