/*
 * Moves the menu camera between the menu anchors in myMenus and shows each anchor's menuTabScript
 * on arrival. Awake applies saved graphics settings, places the camera at the first menu and
 * disables the script. MoveTo hides the current menu, sets the target and timer and re-enables the
 * script. Update then slerps toward the target until the timer reaches movDur.
 */
using UnityEngine;

[ System.Serializable ]
public class menuCameraScript : MonoBehaviour {
	public Transform[] myMenus;
	public Transform myTransform;
	public int desiredI;
	public float movDur;
	
	[ HideInInspector ] public float timer;
	
	public virtual void Awake () {
		Screen.showCursor = true;
		// Saved settings are applied only when the current quality level is the last, highest one.
		if ( QualitySettings.GetQualityLevel() == QualitySettings.names.Length - 1) {
			QualitySettings.antiAliasing = PlayerPrefs.GetInt( "MySettingsAA" );
			QualitySettings.vSyncCount = PlayerPrefs.GetInt( "MyVSync" );
			QualitySettings.masterTextureLimit = PlayerPrefs.GetInt( "MyTextQuality" );
			int AFSettings = PlayerPrefs.GetInt( "MyAnisotropic" );
			if ( AFSettings == 1 )
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
			else if ( AFSettings == 2 )
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
			else
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
		}
		
		enabled = false;
		myTransform = transform;
		if ( myMenus.Length > 0 && myMenus[0] != null ) {
			myTransform.position = myMenus[0].position;
			myTransform.rotation = myMenus[0].rotation;
		} else
			Debug.Log( "Forgot to set up menus!" );
	}
	
	public virtual void MoveTo( int i ) {
		if ( i >= 0 && i < myMenus.Length && myMenus[i] != null ) {
			if ( myTransform.position != myMenus[i].position || myTransform.rotation != myMenus[i].rotation ) {
				// The previous target is hidden only if its index is valid; desiredI starts at 0
				// unless set otherwise.
				if ( desiredI >= 0 && desiredI < myMenus.Length ) {
					( myMenus[ desiredI ].GetComponent( typeof( menuTabScript ) ) as menuTabScript).isVisible = false;
					myMenus[ desiredI ].gameObject.SetActive( false );
				}
				desiredI = i;
				timer = 0;
				enabled = true;
			}
		}
	}
	
	public virtual void Update() {
		// Holding Fire1 sets the timer to movDur, so this frame's lerp is at least 1 and the move
		// completes at once.
		if ( Input.GetButton( "Fire1" ) )
			timer = movDur;
		
		if ( desiredI >= 0 && desiredI < myMenus.Length && myMenus[desiredI] != null && ( myTransform.position != myMenus[desiredI].position || myTransform.rotation != myMenus[desiredI].rotation ) ) {
			timer += Time.deltaTime;
			// The fraction is applied to the current pose each frame, not the start pose, so the
			// motion slows near the end. With movDur 2 and timer 1, the camera covers half the
			// remaining gap that frame.
			float lerp = timer / movDur;
			myTransform.position = Vector3.Slerp( myTransform.position, myMenus[desiredI].position, lerp );
			myTransform.rotation = Quaternion.Slerp( myTransform.rotation, myMenus[desiredI].rotation, lerp );
			
			// The target menu object appears halfway through the move, and its tab becomes visible
			// at 90 percent.
			if ( timer >= movDur / 2 )
				myMenus[ desiredI ].gameObject.SetActive( true );
			
			if ( timer >= movDur * 0.9f )
				(myMenus[ desiredI ].GetComponent( typeof( menuTabScript ) ) as menuTabScript).isVisible = true;
			
			if ( timer >= movDur ) {
				myTransform.position = myMenus[desiredI].position;
				myTransform.rotation = myMenus[desiredI].rotation;
				(myMenus[desiredI].GetComponent( typeof( menuTabScript ) ) as menuTabScript).isVisible = true;
			}
		} else if ( desiredI >= 0 && desiredI < myMenus.Length && myMenus[desiredI] != null ) {
			// Once the camera sits on the target, the target is kept active and visible on every
			// frame.
			myMenus[ desiredI ].gameObject.SetActive( true );
			(myMenus[ desiredI ].GetComponent( typeof( menuTabScript ) ) as menuTabScript).isVisible = true;
		} else {
			enabled = false;
			timer = 0;
		}
	}
	
	public virtual void Main() {}
}
