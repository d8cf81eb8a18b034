/*
 * Turns three base-layer state paths and four Animator parameter names into hashes once in Awake.
 * Other components, such as FPSInputController, can then pass these ints to the Animator instead
 * of strings.
 */
using UnityEngine;
using System;
[System.Serializable]
public class FPS_arms_HashIDs : MonoBehaviour {
	public int locomotionState;
	public int reloadState;
	public int melee01AtkState;
	public int speedFloat;
	public int aimingBool;
	public int weaponInt;
	public int reloadSpeedFloat;
	public virtual void Awake() {
		locomotionState = Animator.StringToHash("Base Layer.Locomotion");
		reloadState = Animator.StringToHash("Base Layer.Reload");
		melee01AtkState = Animator.StringToHash("Base Layer.Melee01Atk");
		speedFloat = Animator.StringToHash("Speed");
		aimingBool = Animator.StringToHash("Aiming");
		weaponInt = Animator.StringToHash("Weapon");
		reloadSpeedFloat = Animator.StringToHash("ReloadSpeed");
	}
	public virtual void Main() {
	}
}
