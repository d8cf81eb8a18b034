/*
 * Drives a gun held in front of the camera from Fire1 and Fire2: firing, spread, recoil, blending
 * from hip to aim, and rotation that lags behind the view. It reads the angles from the camera's
 * MouseLookScript and writes that script's aim ratio and target camera angle. Position and
 * rotation are rebuilt every frame from the camera, so only the smoothed values carry over between
 * frames: the target rotations, recoil and racioHipHold.
 */
using UnityEngine;
using System;
[System.Serializable]
public class GunScript : MonoBehaviour {
	public GameObject cameraObject;
	[HideInInspector]
	public float targetXRotation;
	[HideInInspector]
	public float targetYRotation;
	[HideInInspector]
	public float targetXRotationV;
	[HideInInspector]
	public float targetYRotationV;
	public float rotateSpeed = 0.3F;
	public float holdHeight = -0.5F;
	public float holdSide = 0.5F;
	public float racioHipHold = 1F;
	public float hipToAimSpeed = 0.1F;
	[HideInInspector]
	public float racioHipHoldV;
	public float aimRacio = 0.4F;
	public float zoomAngle = 30F;
	public float fireSpeed = 15F;
	[HideInInspector]
	public float waitTilNextFire;
	public GameObject bullet;
	public GameObject bulletSpawn;
	public float shootAngleRandomizationAiming = 5F;
	public float shootAngleRandomizationNotAiming = 15F;
	public float recoilAmount = 0.5F;
	public float recoilRecoverTime = 0.2F;
	[HideInInspector]
	public float currentRecoilZPos;
	[HideInInspector]
	public float currentRecoilZPosV;
	public GameObject bulletSound;
	public GameObject muzzelFlash;
	public virtual void Update() {
		GameObject newMuzzle = null;
		GameObject newBulletSound = null;
		if(Input.GetButton("Fire1") && waitTilNextFire <= 0) {
			if(bullet != null) Instantiate(bullet,bulletSpawn.transform.position,bulletSpawn.transform.rotation);
			if(bulletSound != null) newBulletSound = (GameObject)Instantiate(bulletSound,bulletSpawn.transform.position,bulletSpawn.transform.rotation);
			if(muzzelFlash != null) newMuzzle = (GameObject)Instantiate(muzzelFlash,bulletSpawn.transform.position,bulletSpawn.transform.rotation);
			// Spread blends from the aiming value at racioHipHold 0 to the hip value at 1; at the
			// hip with 15, each shot moves the angle by between -7.5 and 7.5 degrees.
			targetXRotation += (UnityEngine.Random.value - 0.5F) * Mathf.Lerp(shootAngleRandomizationAiming, shootAngleRandomizationNotAiming, racioHipHold);
			targetYRotation += (UnityEngine.Random.value - 0.5F) * Mathf.Lerp(shootAngleRandomizationAiming, shootAngleRandomizationNotAiming, racioHipHold);
			currentRecoilZPos -= recoilAmount;
			waitTilNextFire = 1F;
		}
		// waitTilNextFire is reset to 1 per shot and drops by fireSpeed per second, so 15 allows
		// about 15 shots a second.
		waitTilNextFire -= Time.deltaTime * fireSpeed;
		// Parenting the new sound and muzzle flash after spawning them keeps them moving with the
		// gun.
		if(newBulletSound != null) newBulletSound.transform.parent = transform;
		if(newMuzzle != null) newMuzzle.transform.parent = transform;
		currentRecoilZPos = Mathf.SmoothDamp(currentRecoilZPos, 0F, ref currentRecoilZPosV, recoilRecoverTime);
		((MouseLookScript)cameraObject.GetComponent(typeof(MouseLookScript))).currentTargetCameraAngle = zoomAngle;
		if(Input.GetButton("Fire2")) {
			((MouseLookScript)cameraObject.GetComponent(typeof(MouseLookScript))).currentAimRacio = aimRacio;
			racioHipHold = Mathf.SmoothDamp(racioHipHold, 0F, ref racioHipHoldV, hipToAimSpeed);
		}
		if(!Input.GetButton("Fire2")) {
			((MouseLookScript)cameraObject.GetComponent(typeof(MouseLookScript))).currentAimRacio = 1F;
			racioHipHold = Mathf.SmoothDamp(racioHipHold, 1F, ref racioHipHoldV, hipToAimSpeed);
		}
		// The side and height offsets scale with racioHipHold, so full aim (0) centres the gun on
		// the camera; recoil pushes it along the smoothed view direction.
		transform.position = cameraObject.transform.position
			+ Quaternion.Euler(0, targetYRotation, 0) * new Vector3(holdSide * racioHipHold, holdHeight * racioHipHold, 0F)
			+ Quaternion.Euler(targetXRotation, targetYRotation, 0) * new Vector3(0F, 0F, currentRecoilZPos);
		// The gun's angles ease toward the camera's angles over rotateSpeed, so the gun lags
		// behind fast mouse movement.
		targetXRotation = Mathf.SmoothDamp(targetXRotation, ((MouseLookScript)cameraObject.GetComponent(typeof(MouseLookScript))).xRotation, ref targetXRotationV, rotateSpeed);
		targetYRotation = Mathf.SmoothDamp(targetYRotation, ((MouseLookScript)cameraObject.GetComponent(typeof(MouseLookScript))).yRotation, ref targetYRotationV, rotateSpeed);
		transform.rotation = Quaternion.Euler(targetXRotation, targetYRotation, 0);
	}
	public virtual void Main() {
	}
}
