/*
 * Drives a first-person camera every frame. It follows the eye_spot transform and adds a head bob
 * whose phase grows with the distance the grounded parent walks. It blends the field of view
 * between currentTargetCameraAngle and defaultCameraAngle depending on whether currentAimRacio is
 * 1. It turns mouse or touch drags into smoothed pitch and yaw. DamageEffect and BlurEffect show a
 * tinted overlay and start a countdown that Update fades out and ends, restoring the look settings
 * and the time scale.
 */
using UnityEngine;

[System.Serializable]
public class MouseLookScript : MonoBehaviour
{
	//defined constant camera angle
	public float defaultCameraAngle = 60.0f;
	//aproximates to magic number of the current camera angle, my be changed by the buff or debuff fovUp or fovDown
	[HideInInspector]
	public float currentTargetCameraAngle = 60.0f;
	//racio between defaultCameraAngle y currentFocus
	[HideInInspector]
	public float racioZoom = 1.0f;
	//dumpspeed for the racioZoom function
	[HideInInspector]
	public float racioZoomV = 0.0f;
	//object that stores the position of the camera
	public Transform eye_spot;
	//speed for the dumpspeed for the racioZoom
	public float racioZoomSpeed = 0.2f;
	//default look sensitivity for the camera
	public float lookSensitivity = 5;
	//variable to restore the default look sensitivity
	[HideInInspector]
	public float originalLookSensitivity = 0.0f;
	//dumpspeed for the movement the camera rotation
	public float lookSmoothDamp = 0.1f;
	//variable to stor default lookSmoothDamp
	[HideInInspector]
	public float originalLookSmoothDamp = 0.0f; // default lookSmoothDamp
	//duration of the blur and other fear effects
	public float blurDuration = -1.0f;
	//to prevent the player recibe more than 1 effect effects
	public bool isBlurActive = false;
	//render texture object
	public GameObject fakeBlurEffect;
	//if the post proccecing is being used
	public bool usingLookEffects = false;
	//to controll dedicated damage recibe effects
	public float damageDuration = -1;
	//fearSmoothDamp, applied while the player is unable to controll the view
	public float fearLookSensitivity = 0.3f;
	//fearLookSmoothDamp, default damp is 0.1f
	public float fearLookSmoothDamp = 0.3f;
	//y axis rotation value
	[HideInInspector]
	public float yRotation = 0;
	//x axis rotation value
	[HideInInspector]
	public float xRotation = 0;
	//y axis real value
	[HideInInspector]
	public float currentYRotation = 0;
	//x axis real value
	[HideInInspector]
	public float currentXRotation = 0;
	//y axis dumpSpeed
	[HideInInspector]
	public float yRotationV = 0;
	//x axis dumpSpeed
	[HideInInspector]
	public float xRotationV = 0;
	//convert the focus aim racio in a racio between 1 and 0, the camera shake is not so accurate in a zoom view
	[HideInInspector]
	public float currentAimRacio = 1;
	//speed of the movement with weapons movement
	public float headbobSpeed = 1.0f;
	//pass the counter (of the sin y cos function) between 0 and 2*PI: this is for the chanel resturn
	[HideInInspector]
	public float headbobStepCounter = 0;
	//head movement magnitude, not effect that much if you don't zoom
	public float headbobAmountX = 1.0f;
	//same as the previus one but for the y axis and reverted (y = -x)
	public float headbobAmountY = 1.0f;
	//used to check if the player is moving to controll the headBob
	[HideInInspector]
	public Vector3 parentLastPos;
	//wherein the eye is looking at
	public GameObject gun_aim_spot;
	//this script gameObject transform
	[HideInInspector]
	public Transform myTransform;
	//using the euler angles is not the same to pass from 90 to -90 or 270 because is not just a skink of variable
	[HideInInspector]
	public Transform parentTransform;

	[HideInInspector]
	public CharacterMotor parentCharMotor;

	public virtual void Awake ()
	{
		myTransform = transform;
	
		// The camera's parent must carry a CharacterMotor, because Update reads its grounded flag
		// every frame.
		parentTransform = myTransform.parent;
		parentCharMotor = parentTransform.GetComponent (typeof(CharacterMotor)) as CharacterMotor;

		parentLastPos = parentTransform.position;

		// Seeds both yaw values from the parent's rotation, so the first smoothed frames start
		// from that value rather than from zero.
		yRotation = parentTransform.eulerAngles.y;
		currentYRotation = yRotation;
	}

	/// <summary>
	/// Tints the overlay red by zeroing green and blue, then shows it through BlurEffect without
	/// touching the look settings; Update brings green and blue back to 1 over damageDuration.
	/// </summary>
	public virtual void DamageEffect (float duration)
	{
		if (fakeBlurEffect) {
			Color damageColor = fakeBlurEffect.renderer.material.color;
			damageColor.g = 0;
			damageColor.b = 0;
			fakeBlurEffect.renderer.material.color = damageColor;
			damageDuration = duration;
			BlurEffect (duration, false);
		}
	}

	public virtual void BlurEffect (float duration, bool mouseLookEffects)
	{
		if (fakeBlurEffect) {
			fakeBlurEffect.SetActive (true);
			Color blurColor = fakeBlurEffect.renderer.material.color;
			blurColor.a = 0.6f;
			fakeBlurEffect.renderer.material.color = blurColor;
		}
		
		// A call made while the effect is active only lengthens the countdown to the larger value,
		// so the original sensitivity and damp are saved once and are never overwritten with the
		// fear values. Example: with 1.5 s left, a call with 3 sets the countdown to 3, while a
		// call with 1 leaves it at 1.5.
		if (isBlurActive) {
			if (blurDuration < duration)
				blurDuration = duration;
		} else {
			isBlurActive = true;
			blurDuration = duration;
			if (mouseLookEffects == true) {
				usingLookEffects = true;
				originalLookSensitivity = lookSensitivity;
				originalLookSmoothDamp = lookSmoothDamp;
				lookSensitivity = fearLookSensitivity;
				lookSmoothDamp = fearLookSmoothDamp;
				// Halving the time scale also halves Time.deltaTime, so the countdown in Update
				// runs at half real-time speed while the fear effects last.
				Time.timeScale = 0.5f;
			}
		}
	}

	public virtual void Update ()
	{
		if (isBlurActive) {
			blurDuration -= Time.deltaTime;
			damageDuration -= Time.deltaTime;
			// Look settings and time scale are restored only if this activation changed them; the
			// overlay is reset to clear and untinted before it is hidden, so the next activation
			// starts from white.
			if (blurDuration <= 0) {
				if (usingLookEffects == true) {
					usingLookEffects = false;
					lookSensitivity = originalLookSensitivity;
					lookSmoothDamp = originalLookSmoothDamp;
					Time.timeScale = 1;
				}
				blurDuration = -1;

				if (fakeBlurEffect) {
					Color resetColor = fakeBlurEffect.renderer.material.color;
					resetColor.a = 0;
					resetColor.g = 1;
					resetColor.b = 1;
					fakeBlurEffect.renderer.material.color = resetColor;
					fakeBlurEffect.SetActive (false);
				}
				isBlurActive = false;
			} else if (fakeBlurEffect) {
				Color fadeColor = fakeBlurEffect.renderer.material.color;
				// Alpha drops by its share of the remaining time, reaching about zero as the
				// countdown ends. Example: alpha 0.6 with 2 s left and a 0.02 s frame loses 0.006.
				fadeColor.a -= Time.deltaTime * (fadeColor.a / blurDuration);
				if (damageDuration <= 0) {
					fadeColor.g = 1;
					fadeColor.b = 1;
					damageDuration = -1;
				} else {
					fadeColor.g += Time.deltaTime / damageDuration;
					fadeColor.b += Time.deltaTime / damageDuration;
				}
				fakeBlurEffect.renderer.material.color = fadeColor;
			}
		}

		// The bob phase advances with distance walked while grounded rather than with time, and is
		// then wrapped into 0 to 2π.
		if (parentCharMotor.grounded)
			headbobStepCounter += Vector3.Distance (parentLastPos, parentTransform.position) * headbobSpeed;
		headbobStepCounter %= 2.0f * Mathf.PI;

		// When the parent is exactly where it was last frame, the phase is eased toward 0, π or 2π
		// and then set to 0. At all three points the sine is 0 and the doubled cosine is 1, so the
		// camera settles without a jump. Example: a phase of 0.3π falls to 0, and a phase of 1.2π
		// falls to π and then becomes 0.
		if (parentLastPos == parentTransform.position && headbobStepCounter != 0) {
			float timer = Time.deltaTime * headbobSpeed * 3;
			//en lugar de utilizar el abs() se puede aumentar tambien con el if contrario
			if (headbobStepCounter < 0.5f * Mathf.PI) {
				headbobStepCounter -= timer;
				if (headbobStepCounter <= 0)
					headbobStepCounter = 0;
			} else if (headbobStepCounter >= 1.0f * Mathf.PI && headbobStepCounter < 1.5f * Mathf.PI) {
				headbobStepCounter -= timer;
				if (headbobStepCounter <= 1.0f * Mathf.PI)
					headbobStepCounter = 0;
			} else if (headbobStepCounter >= 0.75f * Mathf.PI) {
				headbobStepCounter += timer;
				if (headbobStepCounter >= 2.0f * Mathf.PI)
					headbobStepCounter = 0;
			} else {
				headbobStepCounter += timer;
				if (headbobStepCounter >= 1.0f * Mathf.PI)
					headbobStepCounter = 0;
			}
		}
		parentLastPos = parentTransform.position;
		// Placing the camera on eye_spot first each frame means the bob offset below is added
		// fresh and never accumulates.
		myTransform.position = eye_spot.position;
		//a medida que se hace zoom reduce la flotación de la cámara pero si no se aplica
		Vector3 localPos = myTransform.localPosition;
		localPos.x = localPos.x + Mathf.Sin (headbobStepCounter) * headbobAmountX * currentAimRacio;
		myTransform.localPosition = localPos;
// y es mas bajo hay ese movimiento extraño de bajón
		localPos = myTransform.localPosition;
		// The vertical bob uses twice the phase, giving two dips per side-to-side sway. Both
		// offsets shrink by currentAimRacio while aiming.
		localPos.y = localPos.y + Mathf.Cos (headbobStepCounter * 2) * headbobAmountY * currentAimRacio;
		myTransform.localPosition = localPos;

		//el zoom se transiciona, mantiene la inercia a través de los dos valores racioZoomV, 0 y 1 son los extremos
		if (currentAimRacio == 1)
			racioZoom = Mathf.SmoothDamp (racioZoom, 1.0f, ref racioZoomV, racioZoomSpeed);
		else
			racioZoom = Mathf.SmoothDamp (racioZoom, 0.0f, ref racioZoomV, racioZoomSpeed);

		// aplica el cambio según el zoom y según los buffos de campo de visión
		camera.fieldOfView = Mathf.Lerp (currentTargetCameraAngle, defaultCameraAngle, racioZoom);

		//el ángulo varia a partir del movimiento del ratón según la sensibilidad
		if (Input.touches.Length > 0) {
			// Any touch replaces mouse input. Only touches on the right half of the screen that
			// moved this frame turn the view, and ended or canceled touches are skipped.
			Vector2 touchPos;
			foreach (Touch touch in Input.touches) {
				touchPos = touch.position;
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					continue;
				if (touchPos.x > Screen.width / 2 && touch.phase == TouchPhase.Moved) {
					yRotation += touch.deltaPosition.x * lookSensitivity * currentAimRacio;
					xRotation -= touch.deltaPosition.y * lookSensitivity * currentAimRacio;
				}
			}
		} else {
			// Turning is scaled by currentAimRacio so it slows while aiming, and Mouse Y is
			// subtracted so that moving up lowers the pitch value.
			yRotation += Input.GetAxis ("Mouse X") * lookSensitivity * currentAimRacio;
			xRotation -= Input.GetAxis ("Mouse Y") * lookSensitivity * currentAimRacio;
		}

		// clamp para el movimiento de la vista vertical para no poder llegar a 360, que es también mola
		xRotation = Mathf.Clamp (xRotation, -90, 90);

		// con el dampeo para que el movimiento de la cámara no sea brusco, la inercia se almanece mediante ambos valores yRotationV y xRotationV
		currentXRotation = Mathf.SmoothDamp (currentXRotation, xRotation, ref xRotationV, lookSmoothDamp);
		// Both axes lag toward their targets by lookSmoothDamp, with their velocities kept in
		// xRotationV and yRotationV between frames. The pitch target was already clamped to ±90 so
		// the view cannot turn over.
		currentYRotation = Mathf.SmoothDamp (currentYRotation, yRotation, ref yRotationV, lookSmoothDamp);

		//se aplica la euler rotation a la cámara
		myTransform.rotation = Quaternion.Euler (currentXRotation, currentYRotation, 0);

	}
}
