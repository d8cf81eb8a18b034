/*
 * Keeps the first-person arms aligned with the camera and mounts the held weapon and the
 * flashlight each physics step. Awake caches the camera, the Animator, the hash component and the
 * starting local positions of the camera and arms. FixedUpdate rebuilds the arms' position from
 * those starting values every step, so offsets never build up. The current weapon and flashlight
 * come from the shared char_data_script. cur_weap_type, read from the weapon's weapon_script,
 * decides whether recoil applies and where the flashlight is mounted.
 */
using UnityEngine;
using System;
[System.Serializable]
public class FPS_arms_controller_script : MonoBehaviour {
	
	public char_data_script myPlayerData;
	public Transform cameraTransform;
	public Animator anim;
	public FPS_arms_HashIDs hash;
	public Transform hand_r_transform;
	public Transform hand_l_transform;
	public Transform basic_flash_light_spot;
	[HideInInspector]
	public int cur_weap_type;
	[HideInInspector]
	public int last_weap_type;
	[HideInInspector]
	public float originalcameraX;
	[HideInInspector]
	public float originalcameraY;
	[HideInInspector]
	public Vector3 originalLocalPosition;
	[HideInInspector]
	public Transform myTransform;
	public virtual void Awake() {
		myTransform = transform;
		// Needs an object tagged MainCamera in the scene; FindWithTag returns null otherwise, and
		// reading .transform then throws.
		cameraTransform = GameObject.FindWithTag("MainCamera").transform;
		anim = (Animator)gameObject.GetComponent(typeof(Animator));
		hash = (FPS_arms_HashIDs)gameObject.GetComponent(typeof(FPS_arms_HashIDs));
		originalcameraX = cameraTransform.localPosition.x;
		originalcameraY = cameraTransform.localPosition.y;
		originalLocalPosition = transform.localPosition;
	}
	public virtual void FixedUpdate() {
		// Starts from the stored position so the camera and recoil offsets below are applied fresh
		// each step rather than added on top of last step's.
		myTransform.localPosition = originalLocalPosition;
		Transform tempWeaponTransform, tempWeaponHoldSpot, tempFlashTransform;
		// Moves x opposite to the camera's drift from its starting local x: a camera 0.05 right of
		// its start puts the arms 0.05 left of theirs. A zero offset keeps the vector unchanged.
		myTransform.localPosition = ((myTransform.localPosition).x == (myTransform.localPosition.x + (originalcameraX - cameraTransform.localPosition.x)) ? myTransform.localPosition : new Vector3((myTransform.localPosition.x + (originalcameraX - cameraTransform.localPosition.x)), myTransform.localPosition.y, myTransform.localPosition.z));
		// Same counter-offset on y, taken from the camera's starting local y.
		myTransform.localPosition = ((myTransform.localPosition).y == (myTransform.localPosition.y + (originalcameraY - cameraTransform.localPosition.y)) ? myTransform.localPosition : new Vector3(myTransform.localPosition.x, (myTransform.localPosition.y + (originalcameraY - cameraTransform.localPosition.y)), myTransform.localPosition.z));
		if(myPlayerData.current_weapon != null) {
			cur_weap_type = ((weapon_script)myPlayerData.current_weapon.GetComponent(typeof(weapon_script))).type;
			if(cur_weap_type > 0) {
				// Adds the gun_script's current recoil offset to z; the offset is only applied for
				// weapon types above 0.
				myTransform.localPosition = ((myTransform.localPosition).z == (myTransform.localPosition.z + ((gun_script)myPlayerData.current_weapon.GetComponent(typeof(gun_script))).currentRecoilZPos) ? myTransform.localPosition : new Vector3(myTransform.localPosition.x, myTransform.localPosition.y, (myTransform.localPosition.z + ((gun_script)myPlayerData.current_weapon.GetComponent(typeof(gun_script))).currentRecoilZPos)));
			}
			// A weapon with no parent has not been attached yet; once it is parented to the hand,
			// this block is skipped on later steps.
			if(myPlayerData.current_weapon.transform.parent == null) {
				tempWeaponHoldSpot = ((weapon_script)myPlayerData.current_weapon.GetComponent(typeof(weapon_script))).hold_spot;
				tempWeaponTransform = myPlayerData.current_weapon.transform;
				tempWeaponTransform.position = hand_r_transform.position;
				tempWeaponTransform.rotation = hand_r_transform.rotation;
				// The weapon is snapped to the hand before it is parented, so its local position
				// becomes zero and its local rotation identity relative to the hand. The hold-spot
				// offsets below start from that baseline.
				tempWeaponTransform.parent = hand_r_transform;
				// Adds the hold spot's local rotation x, y and z components to the weapon's local
				// rotation one at a time; w is left unchanged.
				tempWeaponTransform.localRotation = (tempWeaponTransform.localRotation.x == (tempWeaponTransform.localRotation.x + tempWeaponHoldSpot.localRotation.x) ? tempWeaponTransform.localRotation : new Quaternion((tempWeaponTransform.localRotation.x + tempWeaponHoldSpot.localRotation.x), tempWeaponTransform.localRotation.y, tempWeaponTransform.localRotation.z, tempWeaponTransform.localRotation.w));
				tempWeaponTransform.localRotation = (tempWeaponTransform.localRotation.y == (tempWeaponTransform.localRotation.y + tempWeaponHoldSpot.localRotation.y) ? tempWeaponTransform.localRotation : new Quaternion(tempWeaponTransform.localRotation.x, (tempWeaponTransform.localRotation.y + tempWeaponHoldSpot.localRotation.y), tempWeaponTransform.localRotation.z, tempWeaponTransform.localRotation.w));
				tempWeaponTransform.localRotation = (tempWeaponTransform.localRotation.z == (tempWeaponTransform.localRotation.z + tempWeaponHoldSpot.localRotation.z) ? tempWeaponTransform.localRotation : new Quaternion(tempWeaponTransform.localRotation.x, tempWeaponTransform.localRotation.y, (tempWeaponTransform.localRotation.z + tempWeaponHoldSpot.localRotation.z), tempWeaponTransform.localRotation.w));
				// Subtracts the hold spot's local position from the weapon's local position, one
				// axis per line.
				tempWeaponTransform.localPosition = ((tempWeaponTransform.localPosition).x == (tempWeaponTransform.localPosition.x - tempWeaponHoldSpot.localPosition.x) ? tempWeaponTransform.localPosition : new Vector3((tempWeaponTransform.localPosition.x - tempWeaponHoldSpot.localPosition.x), tempWeaponTransform.localPosition.y, tempWeaponTransform.localPosition.z));
				tempWeaponTransform.localPosition = ((tempWeaponTransform.localPosition).y == (tempWeaponTransform.localPosition.y - tempWeaponHoldSpot.localPosition.y) ? tempWeaponTransform.localPosition : new Vector3(tempWeaponTransform.localPosition.x, (tempWeaponTransform.localPosition.y - tempWeaponHoldSpot.localPosition.y), tempWeaponTransform.localPosition.z));
				tempWeaponTransform.localPosition = ((tempWeaponTransform.localPosition).z == (tempWeaponTransform.localPosition.z - tempWeaponHoldSpot.localPosition.z) ? tempWeaponTransform.localPosition : new Vector3(tempWeaponTransform.localPosition.x, tempWeaponTransform.localPosition.y, (tempWeaponTransform.localPosition.z - tempWeaponHoldSpot.localPosition.z)));
			}
		}
		else cur_weap_type = -1;
		if(myPlayerData.flash_light != null) {
			tempFlashTransform = myPlayerData.flash_light.transform;
			// With no weapon, the flashlight sits on the left hand with the hand's rotation. It is
			// mounted again only if it has left that hand or the weapon type has changed, so it is
			// not snapped every step.
			if(cur_weap_type == -1) {
				if(tempFlashTransform.parent != hand_l_transform || cur_weap_type != last_weap_type) {
					tempFlashTransform.position = hand_l_transform.position;
					tempFlashTransform.rotation = hand_l_transform.rotation;
					tempFlashTransform.parent = hand_l_transform;
					last_weap_type = cur_weap_type;
				}
			}
			else if(cur_weap_type == 0 || cur_weap_type == 1) {
				if(tempFlashTransform.parent != hand_l_transform || cur_weap_type != last_weap_type) {
					tempFlashTransform.position = hand_l_transform.position;
					tempFlashTransform.rotation = hand_l_transform.rotation;
					// For types 0 and 1, the flashlight also turns 180 degrees about x after
					// copying the hand's rotation.
					tempFlashTransform.eulerAngles = (tempFlashTransform.eulerAngles.x == (tempFlashTransform.eulerAngles.x + 180) ? tempFlashTransform.eulerAngles : new Vector3((tempFlashTransform.eulerAngles.x + 180), tempFlashTransform.eulerAngles.y, tempFlashTransform.eulerAngles.z));
					tempFlashTransform.parent = hand_l_transform;
					last_weap_type = cur_weap_type;
				}
			}
			else {
				// Higher types put the flashlight on basic_flash_light_spot. last_weap_type is not
				// updated here, and the parent check above still triggers a remount when a lower
				// type returns.
				if(tempFlashTransform.parent != basic_flash_light_spot) {
					tempFlashTransform.position = basic_flash_light_spot.position;
					tempFlashTransform.rotation = basic_flash_light_spot.rotation;
					tempFlashTransform.parent = basic_flash_light_spot;
				}
			}
		}
	}
	public virtual void Main() {
	}
}
