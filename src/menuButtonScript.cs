/*
 * Acts as a clickable menu button. It turns grey while hovered and turns green when clicked. A
 * click quits, continues or starts a game through PlayerPrefs and level loading, or asks the
 * camera's menuCameraScript to move to menuId, depending on myType. Escape quits from any button's
 * Update.
 */
using UnityEngine;

[ System.Serializable ]
public class menuButtonScript : MonoBehaviour {
	public ButtonType myType = ButtonType.Undefined;
	public int menuId = -1;
	
	[ HideInInspector ] public menuCameraScript cameraScript;
	
	public virtual void Awake() {
		cameraScript = GameObject.FindWithTag("MainCamera").GetComponent( typeof( menuCameraScript ) ) as menuCameraScript;
	}
	
	public virtual void OnMouseEnter() {
		renderer.material.color = Color.grey;
	}

	public virtual void OnMouseExit() {
		renderer.material.color = Color.white;
	}

	public virtual void OnMouseUp() {
		switch( myType ) {
		case ButtonType.GameExit:
			Application.Quit();
			break;
			
		case ButtonType.ContinueGame:
			renderer.material.color = Color.green;
			int currentLevel = PlayerPrefs.GetInt( "currentLevel" );
			// A stored level of 0, which is also GetInt's default when the key is missing, falls
			// back to a new game.
			if ( currentLevel > 0 ) {
				// currentLoadType is 1 when continuing and 0 in NewGame.
				PlayerPrefs.SetInt( "currentLoadType", 1 );
				Application.LoadLevel( currentLevel );
			} else
				NewGame();
			break;
		
		case ButtonType.NewGame:
			renderer.material.color = Color.green;
			NewGame();
			break;
			
		case ButtonType.MenuSwapper:
			renderer.material.color = Color.green;
			cameraScript.MoveTo( menuId );
			break;
		}
	}

	public virtual void NewGame() {
		PlayerPrefs.SetInt( "currentLoadType", 0 );
		// A new game always loads build index 1.
		Application.LoadLevel(1);
	}

	public virtual void Update() {
		if ( Input.GetKey( KeyCode.Escape ) )
			Application.Quit();
	}
	
	public virtual void Main() {}
}
