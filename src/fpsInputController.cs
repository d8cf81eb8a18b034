/*
 * Turns keyboard, mouse and HUD touch input into movement, weapon, flashlight and crouch actions.
 * It also runs a calm, transitory and stressed mind state that picks the looping audio clip. Awake
 * caches the CharacterMotor, char_data_script and HUD, and restores the saved inventory from
 * PlayerPrefs when currentLoadType is 1. Each LateUpdate feeds the motor, counts down the
 * cooldowns, then calls gunBehaviour or meleeBehaviour according to the weapon type. The pickup
 * methods fill char_data_script's weapon, inventory and flashlight slots, while swapWeapon and
 * rotateWeapon pick the held weapon, subject to the reload and cooldown checks.
 */
using UnityEngine;
using System;
[System.Serializable]
[RequireComponent (typeof(CharacterMotor))]
[AddComponentMenu ("Character/FPS Input Controller")]
public class FPSInputController : MonoBehaviour {
	private CharacterMotor motor;
	public char_data_script char_data;
	public MouseLookScript cameraScript;
	public AudioClip scareSound;
	public AudioClip stressedStateSound;
	public AudioClip transitoryStateSound;
	public AudioClip calmStateSound;
	public Animator anim;
	public FPS_arms_HashIDs hash;
	public float distToPickUpGun = 6F;
	public float throwGunUpForce = 100F;
	public float throwGunForwardForce = 300F;
	/// <summary>
	/// Counted down by one each LateUpdate while it is not negative; pickupWeapon sets it to 2
	/// after replacing the held weapon.
	/// </summary>
	public int waitFrameForSwitchGuns = -1;
	/// <summary>
	/// Frame cooldown for weapon swaps: swapWeapon sets it to 50 and refuses to swap while it is
	/// above 0.
	/// </summary>
	public int waitForSwapWeapon = -1;
	/// <summary>
	/// Fraction of the standing Y scale used when fully crouched; 0.3 of a standing scale of 2
	/// gives 0.6.
	/// </summary>
	public float crouchRacio = 0.3F;
	public float transitionToCrouchSec = 0.2F;
	public float crouchingVelocity;
	/// <summary>
	/// 1 when standing, 0 when fully crouched; it is the blend factor between the two Y scales.
	/// </summary>
	public float currentCrouchRacio = 1F;
	public float originalLocalScaleY;
	public float crouchLocalScaleY;
	public GameObject collisionDetectionSphere;
	public float touchX;
	public float touchY;
	/// <summary>
	/// Seconds after a weapon or flashlight replacement before another replacement is allowed;
	/// waitToPickup must drop below 0 first.
	/// </summary>
	public float pickupColdown = 1F;
	[HideInInspector]
	public float waitToPickup;
	public hud_script myHud;
	[HideInInspector]
	public bool isReloading;
	public mindState currentState = mindState.Calm;
	/// <summary>
	/// Minimum stress time while running, and the time the transitory clip gets before the state
	/// returns to calm.
	/// </summary>
	public float timeToSwapState;
	[HideInInspector]
	public float currentStateTimer;
	public virtual void Awake() {
		motor = (CharacterMotor)GetComponent(typeof(CharacterMotor));
		char_data = (char_data_script)GetComponent(typeof(char_data_script));
		myHud = (hud_script)GameObject.FindWithTag("HUD").GetComponent(typeof(hud_script));
		currentCrouchRacio = 1F;
		originalLocalScaleY = transform.localScale.y;
		crouchLocalScaleY = transform.localScale.y * crouchRacio;
		if(PlayerPrefs.GetInt("currentLoadType") == 1) loadInventory();
	}
	
	public virtual void loadInventory() {
		// Items are saved as ';'-separated prefab names under Resources Prefabs/Items. Empty
		// entries, such as one left by a trailing ';', are skipped.
		var itemList = PlayerPrefs.GetString("ItemInv", string.Empty).Split(';');
		for(int i = 0; i < itemList.Length; i++) {
			if(itemList[i] != string.Empty) {
				var tempItem = (GameObject)Instantiate(Resources.Load("Prefabs/Items/" + itemList[i]));
				tempItem.name = itemList[i];
				pickupItem(tempItem);
			}
		}
		var weaponList = PlayerPrefs.GetString("WeapInv", string.Empty).Split(';');
		for(int i = 0; i < weaponList.Length; i++) {
			if(weaponList[i] != string.Empty) {
				// Weapon entries take the form name,clip,extraAmmo. The ammo fields are read only
				// for type 2, where data[1] and data[2] must exist and parse as integers.
				var data = weaponList[i].Split(',');
				var tempObj = (GameObject)Instantiate(Resources.Load("Prefabs/Weapons/" + data[0]));
				tempObj.name = data[0];
				if(((weapon_script)tempObj.GetComponent(typeof(weapon_script))).type == 2) {
					var myTempGunScript = (gun_script)tempObj.GetComponent(typeof(gun_script));
					myTempGunScript.currentClip = int.Parse(data[1]);
					myTempGunScript.currentExtraAmmo = int.Parse(data[2]);
				}
				pickupWeapon(tempObj);
			}
		}
		var flashName = PlayerPrefs.GetString("FlashLight", string.Empty);
		if(flashName != string.Empty) {
			var tempFlash = (GameObject)Instantiate(Resources.Load("Prefabs/Flashes/" + flashName));
			tempFlash.name = flashName;
			pickupFlash(tempFlash);
		}
	}
	/// <summary>
	/// Starts Stressed and plays the scare clip when not yet stressed, or when the running timer is
	/// longer than duration, which cuts the timer down to duration. Zero or negative arguments skip
	/// their part.
	/// </summary>
	public virtual void Stress(float duration, float cameraBlurDuration) {
		if(duration > 0F) {
			if(currentState != mindState.Stressed || currentStateTimer > duration) {
				currentState = mindState.Stressed;
				currentStateTimer = duration;
				this.audio.clip = scareSound;
				this.audio.Play();
			}
		}
		if(cameraBlurDuration > 0F) {
			cameraScript.BlurEffect(cameraBlurDuration, true);
		}
	}
	
	public virtual void LateUpdate() {
		// Any hp below 1 reloads the scene at build index 0.
		if(char_data.hp < 1) {
			Application.LoadLevel(0);
		}
		transform.rotation = Quaternion.Euler(0F, cameraScript.currentYRotation, 0F);
		var directionVector = default(Vector3);
		// A non-zero HUD direction overrides the keyboard axes for this frame.
		if(myHud.move_direction != Vector3.zero) {
			directionVector = myHud.move_direction;
		}
		else {
			directionVector = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		}
		// && binds before ||, so the sprint key works only while no blur is active, but the HUD
		// sprint flag always works.
		motor.isRunning = !cameraScript.isBlurActive && Input.GetButton("Sprint") || myHud.isSprinting;
		var directionLength = default(float);
		if(directionVector != Vector3.zero) {
			// Moving while running forces the Stressed state and raises the timer to at least
			// timeToSwapState.
			if(motor.isRunning) {
				anim.SetFloat(hash.speedFloat, 50F, 0.1F, Time.deltaTime);
				currentState = mindState.Stressed;
				if(currentStateTimer < timeToSwapState) {
					currentStateTimer = timeToSwapState;
				}
			}
			else {
				anim.SetFloat(hash.speedFloat, 5.5F, 0.1F, Time.deltaTime);
			}
			// Normalizes the input, caps its length at 1 and squares that length. Diagonal input
			// (1,0,1) keeps full speed, while (0.5,0,0.5), of length 0.707, becomes length 0.5.
			directionLength = directionVector.magnitude;
			directionVector = directionVector / directionLength;
			directionLength = Mathf.Min(1, directionLength);
			directionLength = directionLength * directionLength;
			directionVector = directionVector * directionLength;
		}
		else {
			anim.SetFloat(hash.speedFloat, 0);
		}
		if(currentStateTimer > 0F) {
			currentStateTimer -= Time.deltaTime;
		}
		// Stressed ends only after the timer runs out and the stressed loop, not the scare clip,
		// is the current clip.
		if(currentState == mindState.Stressed && this.audio.clip == stressedStateSound && currentStateTimer <= 0F) {
			currentState = mindState.Transitory;
		}
		else if(currentState == mindState.Transitory && this.audio.clip == transitoryStateSound && currentStateTimer <= 0F) {
			currentState = mindState.Calm;
			currentStateTimer = 0F;
		}
		if(currentState == mindState.Stressed) {
			// Replaces any clip other than the stressed or scare clip, and restarts the stressed
			// clip whenever playback stops, so a scare clip plays to its end first.
			if(this.audio.clip != stressedStateSound && this.audio.clip != scareSound || this.audio.isPlaying == false) {
				this.audio.clip = stressedStateSound;
				this.audio.Play();
			}
		}
		else if(currentState == mindState.Transitory) {
			// On entering Transitory, waits for the stressed clip to end, then restarts the timer
			// so the transitory clip gets timeToSwapState seconds before the state turns calm.
			if(this.audio.clip == stressedStateSound && this.audio.isPlaying == false) {
				currentStateTimer = timeToSwapState;
				this.audio.clip = transitoryStateSound;
				this.audio.Play();
			}
			else if(this.audio.isPlaying == false) {
				this.audio.clip = transitoryStateSound;
				this.audio.Play();
			}
		}
		else {
			if(this.audio.isPlaying == false) {
				this.audio.clip = calmStateSound;
				this.audio.Play();
			}
		}
		motor.inputMoveDirection = transform.rotation * directionVector;
		motor.inputJump = Input.GetButton("Jump");
		if(waitFrameForSwitchGuns >= 0) {
			waitFrameForSwitchGuns--;
		}
		if(waitToPickup >= 0F) {
			waitToPickup -= Time.deltaTime;
		}
		if(waitForSwapWeapon >= 0) {
			// Truncating to int lowers the value by one per frame while deltaTime is under a
			// second, e.g. 50 - 0.016 gives 49; at 0 it stays 0, which swapWeapon accepts.
			waitForSwapWeapon = (int)(waitForSwapWeapon - Time.deltaTime);
		}
		var weaponType = default(int);
		if(char_data.current_weapon != null) {
			weaponType = ((weapon_script)char_data.current_weapon.GetComponent(typeof(weapon_script))).type;
			anim.SetInteger(hash.weaponInt, weaponType);
			// Type 0 runs meleeBehaviour and types above 0 run gunBehaviour; negative types only
			// set the Animator parameter.
			if(weaponType == 0) meleeBehaviour();
			else if(weaponType > 0) gunBehaviour();
		}
		else {
			anim.SetInteger(hash.weaponInt, -1);
		}
		var switchWeaponIndex = default(int);
		// Left is the default direction; right wins when both are pressed in the same frame.
		if(myHud.weap_r_pressed || myHud.weap_l_pressed || Input.GetButtonDown("Weap L") || Input.GetButtonDown("Weap R")) {
			switchWeaponIndex = -1;
			if(myHud.weap_r_pressed || Input.GetButtonDown("Weap R")) switchWeaponIndex = 1;
			rotateWeapon(switchWeaponIndex);
		}
		if(char_data.flash_light != null) {
			if(Input.GetButtonDown("Flash Light Key") || myHud.flash_pressed) {
				char_data.flash_light.Use();
			}
		}
		// Blends the Y scale between crouched and standing, e.g. crouched 0.6, standing 2 and a
		// ratio of 0.5 give 1.3.
		var newLocalScaleY = Mathf.Lerp(crouchLocalScaleY, originalLocalScaleY, currentCrouchRacio);
		transform.localScale = ((transform.localScale).y == newLocalScaleY ? transform.localScale : new Vector3(transform.localScale.x, newLocalScaleY, transform.localScale.z));
		// While the collision sphere reports a collision, the player stays crouched even without
		// the crouch button.
		if(Input.GetButton("Crouch") || ((CollsionDetectionSphereScript)collisionDetectionSphere.GetComponent(typeof(CollsionDetectionSphereScript))).collisionDetected) {
			motor.isCrouched = true;
		}
		else {
			motor.isCrouched = false;
		}
		// Eases the ratio toward 0 or 1 over about transitionToCrouchSec; the next frame's scale
		// uses the new value.
		currentCrouchRacio = Mathf.SmoothDamp(currentCrouchRacio, motor.isCrouched ? 0 : 1, ref crouchingVelocity, transitionToCrouchSec);
		if(Input.GetButtonDown("Escape Key")) myHud.UseBag();
	}
	/// <summary>
	/// Puts the weapon, hidden, into the first empty slot and tries to switch to it. With no free
	/// slot, a weapon in hand and the cooldown over, the held weapon is thrown and the new one
	/// takes its slot. In every other case nothing is stored.
	/// </summary>
	public virtual void pickupWeapon(GameObject weapon) {
		var pickedUp = false;
		for(int i = 0; i < char_data.weapons.Length; i++) {
			if(char_data.weapons[i] == null && !pickedUp) {
				((pickup_script)weapon.GetComponent(typeof(pickup_script))).PickUp(char_data);
				char_data.weapons[i] = weapon;
				char_data.weapons[i].SetActive(false);
				pickedUp = true;
				swapWeapon(i);
				break;
			}
		}
		if(!pickedUp && char_data.current_weapon != null && waitToPickup < 0) {
			((pickup_script)char_data.current_weapon.GetComponent(typeof(pickup_script))).Drop(cameraScript.transform.up * throwGunUpForce, cameraScript.transform.forward * throwGunForwardForce);
			char_data.current_weapon = weapon;
			char_data.weapons[char_data.current_weapon_index] = char_data.current_weapon;
			((pickup_script)weapon.GetComponent(typeof(pickup_script))).PickUp(char_data);
			waitFrameForSwitchGuns = 2;
			waitToPickup = pickupColdown;
		}
	}
	/// <summary>
	/// Stores the item, hidden, in the first empty inventory slot; when every slot is full, it is
	/// neither picked up nor stored.
	/// </summary>
	public virtual void pickupItem(GameObject item) {
		for(int i = 0; i < char_data.inventory.Length; i++) {
			if(char_data.inventory[i] == null) {
				((pickup_script)item.GetComponent(typeof(pickup_script))).PickUp(char_data);
				char_data.inventory[i] = item;
				char_data.inventory[i].SetActive(false);
				break;
			}
		}
	}
	/// <summary>
	/// Takes the flashlight when none is held. Otherwise a different type swaps in once the
	/// cooldown is over, and in every other case only the battery is transferred.
	/// </summary>
	public virtual void pickupFlash(GameObject flash) {
		if(char_data.flash_light == null) {
			((pickup_script)flash.GetComponent(typeof(pickup_script))).PickUp(char_data);
			char_data.flash_light = (flash_light_script)flash.GetComponent(typeof(flash_light_script));
		}
		else {
			flash_light_script tempNewFlashOne = (flash_light_script)flash.GetComponent(typeof(flash_light_script));
			flash_light_script tempCurrentFlashOne = (flash_light_script)char_data.flash_light.GetComponent(typeof(flash_light_script));
			if(tempNewFlashOne.type != tempCurrentFlashOne.type && waitToPickup < 0) {
				((pickup_script)flash.GetComponent(typeof(pickup_script))).PickUp(char_data);
				// The new flashlight takes the combined battery and the old one's on state; the
				// old one is emptied, switched off and thrown.
				tempNewFlashOne.batery += tempCurrentFlashOne.batery;
				tempNewFlashOne.isON = tempCurrentFlashOne.isON;
				tempCurrentFlashOne.isON = false;
				tempCurrentFlashOne.batery = 0;
				((pickup_script)char_data.flash_light.GetComponent(typeof(pickup_script))).Drop(cameraScript.transform.up * throwGunUpForce, cameraScript.transform.forward * throwGunForwardForce);
				char_data.flash_light = tempNewFlashOne;
				waitToPickup = pickupColdown;
			}
			else {
				// Same type, or cooldown still running: the battery moves into the held
				// flashlight, e.g. 30 + 50 gives 80, and the new one is left at 0.
				tempCurrentFlashOne.batery += tempNewFlashOne.batery;
				tempNewFlashOne.batery = 0;
			}
		}
	}

	public virtual void swapWeapon(int index) {
		// No swap happens while reloading, during the cooldown, or for an index that is out of
		// range or points to an empty slot.
		if(isReloading == false && waitForSwapWeapon <= 0 && index >= 0 && index < char_data.weapons.Length && char_data.weapons[index] != null) {
			if(char_data.current_weapon != null) char_data.current_weapon.SetActive(false);
			char_data.current_weapon_index = index;
			char_data.current_weapon = char_data.weapons[index];
			char_data.current_weapon.SetActive(true);
			waitForSwapWeapon = 50;
		}
	}
	
	/// <summary>
	/// Tries offsets 1 to Length-1 in the given direction, wrapping both ways, and swaps to the
	/// first filled slot. With 4 slots, index 0 and direction -1 gives 3; index 3 and direction 1
	/// gives 0.
	/// </summary>
	public virtual void rotateWeapon(int direction) {
		for(int i = 1; i < char_data.weapons.Length; i++) {
			var newIndex = char_data.current_weapon_index + (direction * i);
			if(newIndex < 0) newIndex = char_data.weapons.Length + newIndex;
			var finalNewIndex = newIndex % char_data.weapons.Length;
			if(finalNewIndex != char_data.current_weapon_index && char_data.weapons[finalNewIndex] != null) {
				swapWeapon(finalNewIndex);
				break;
			}
		}
	}

	private void gunBehaviour() {
		var gunScript = (gun_script)char_data.current_weapon.GetComponent(typeof(gun_script));
		if(gunScript) {
			// Fire1 counts only without touches, or when the HUD fire button is pressed. No shot
			// is fired while layer 0 is in or moving into the reload state.
			if(((Input.GetButton("Fire1") && Input.touches.Length <= 0) || myHud.fire_1_pressed) && anim.GetCurrentAnimatorStateInfo(0).nameHash != hash.reloadState && anim.GetNextAnimatorStateInfo(0).nameHash != hash.reloadState) {
				gunScript.Fire();
			}
			if(Input.GetButtonDown("Reload") || myHud.reload_pressed) {
				gunScript.Reload();
			}
			// reloadState 0 starts the reload animation at the gun's speed and moves to 1. Once
			// the Animator has left the reload state, 1 becomes 2. Aiming is cancelled throughout.
			if(gunScript.reloadState >= 0) {
				isReloading = true;
				cameraScript.currentAimRacio = 1F;
				anim.SetBool(hash.aimingBool, false);
				if(gunScript.reloadState == 0) {
					anim.SetFloat(hash.reloadSpeedFloat, gunScript.reload_speed);
					anim.SetTrigger("Reloading");
					gunScript.reloadState = 1;
				}
				else if(anim.GetCurrentAnimatorStateInfo(0).nameHash != hash.reloadState && anim.GetNextAnimatorStateInfo(0).nameHash != hash.reloadState) {
					gunScript.reloadState = 2;
				}
			}
			else {
				isReloading = false;
				if(((Input.GetButton("Fire2") && Input.touches.Length <= 0) || myHud.fire_2_pressed)) {
					cameraScript.currentAimRacio = gunScript.aimRacio;
					anim.SetBool(hash.aimingBool, true);
				}
				// This condition is the complement of the one above, so exactly one of the two aim
				// branches runs each frame.
				if((!Input.GetButton("Fire2") || Input.touches.Length > 0) && !myHud.fire_2_pressed) {
					cameraScript.currentAimRacio = 1F;
					anim.SetBool(hash.aimingBool, false);
				}
			}
		}
	}
	private void meleeBehaviour() {
		isReloading = false;
		var meleeScript = (melee_script)char_data.current_weapon.GetComponent(typeof(melee_script));
		if(meleeScript) {
			var aimBehaviour = ((Input.GetButton("Fire2") && Input.touches.Length <= 0) || myHud.fire_2_pressed);
			var weaponHit = false;
			// weaponHit is true only when the attack animation is neither playing nor next;
			// Deactivate runs on each such frame.
			if(anim.GetCurrentAnimatorStateInfo(0).nameHash != hash.melee01AtkState && anim.GetNextAnimatorStateInfo(0).nameHash != hash.melee01AtkState) {
				meleeScript.Deactivate();
				weaponHit = true;
			}
			if(aimBehaviour) {
				if((Input.GetButtonDown("Fire1") && Input.touches.Length <= 0) || myHud.fire_1_pressed) {
					// Aiming plus a Fire1 press throws the weapon with three times the forward
					// force, clears its slot and rotates to the next filled slot.
					meleeScript.Throw(cameraScript.transform.up * throwGunUpForce, cameraScript.transform.forward * throwGunForwardForce * 3F);
					char_data.current_weapon = null;
					char_data.weapons[char_data.current_weapon_index] = null;
					rotateWeapon(1);
				}
			}
			else if(weaponHit) {
				// An attack needs Fire1 held and no attack animation in progress, which stops
				// attacks from overlapping.
				if((Input.GetButton("Fire1") && Input.touches.Length <= 0) || myHud.fire_1_pressed) {
					anim.SetTrigger("Fire");
					meleeScript.Fire();
				}
			}
			if(aimBehaviour) anim.SetBool(hash.aimingBool, true);
			if(!aimBehaviour) {
				cameraScript.currentAimRacio = 1F;
				anim.SetBool(hash.aimingBool, false);
			}
		}
	}

	public virtual void Main() {
	}
}
