/*
 * Forwards hits on one enemy body part to its owner, scaling damage by damageMultiplyer into the
 * owner's hp and alerting the owner's movement script.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class EnemyBodyPartScript : MonoBehaviour
{
	public float damageMultiplyer;
	public Transform ownerBone;
	[HideInInspector]
	public char_data_script ownerData;
	public EnemyMovementScript ownerMovScript;

	public EnemyBodyPartScript()
	{
		damageMultiplyer = 1f;
	}

	public virtual void Awake()
	{
		// The owner is read two levels up before the reparenting below changes this object's
		// parent chain.
		ownerData = (char_data_script)transform.parent.parent.GetComponent(typeof(char_data_script));
		ownerMovScript = (EnemyMovementScript)ownerData.GetComponent(typeof(EnemyMovementScript));
		gameObject.transform.parent = ownerBone;
	}

	public virtual void Hit(float damage, Vector3 source)
	{
		// Damage 10 with multiplier 2 removes 20 hp.
		ownerData.hp -= damage * damageMultiplyer;
		if (!RuntimeServices.EqualityOperator(source, null))
		{
			ownerMovScript.Alert(source);
		}
	}

	public virtual void Main()
	{
	}
}
