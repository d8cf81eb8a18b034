/*
 * Holds an integer code on its game object and has no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class key_script : MonoBehaviour
{
public int code  = (0);
public virtual void Main (){}
}
