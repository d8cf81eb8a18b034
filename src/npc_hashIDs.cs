/*
 * Converts Animator state and parameter names into integer hashes once in Awake, so other scripts
 * can pass these ints to an Animator instead of hashing strings on each call.
 */
using UnityEngine;

[System.Serializable]
public class NPC_HashIDs : MonoBehaviour {
	//animator variables
	//estos valores si que tienen que estar en mayusculas y coincidir pulcramente
	//son los nombres de los estados
	//sería como el contenedor, se pueden poner más abajo pero esto iria puesto en el code/coding
	//que setea el animator

	public int locomotionState;
	public int speedFloat;
	public int attackingBool;
	public int attackingState;
	public int awareBool;
	public int chargingBool;
	public int chargingState;
	public int specialAttackTrigger;
	
	
	public virtual void Awake ()
	{
		//en lugar de la tabla de hash está el srting que define el estado
		locomotionState = Animator.StringToHash ("Base Layer.Locomotion");
		speedFloat = Animator.StringToHash ("Speed");
		attackingBool = Animator.StringToHash ("Attacking");
		attackingState = Animator.StringToHash ("Base Layer.Attack");
		awareBool = Animator.StringToHash ("Aware");
		chargingBool = Animator.StringToHash ("Charging");
		chargingState = Animator.StringToHash ("Base Layer.Charging");
		specialAttackTrigger = Animator.StringToHash ("Special_attack");
	}
}
