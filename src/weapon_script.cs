/*
 * Stores a weapon's type number, -1 by default, and a hold_spot transform.
 */
using System;
using UnityEngine;

[Serializable]
public class weapon_script : MonoBehaviour
{
    public int type;

    public Transform hold_spot;

    public weapon_script()
    {
        this.type = -1;
    }

    public virtual void Main()
    {
    }
}
