/*
 * Switches a character object on or off from its distance to the player and from the path cells
 * both stand in. Awake finds the player, the camera's occlusion script and the nearest
 * char_data_script on or below this object, and takes that script's object as the one to toggle.
 * Once Main has run, UpdateVis repeats every second after a one-second delay. It picks a
 * visibility and calls changeVisState only when that differs from wasVisible, or on the first pass
 * while onStart is still set.
 */
using UnityEngine;

[ System.Serializable ]
public class culling_child_disabler_script : MonoBehaviour {
	[ HideInInspector ] public Transform playerTransform;
	public char_data_script playerData;
	public my_occlusion_culling_script occlusionScript;
	public bool isStatic;
	public char_data_script ownerData;
	public GameObject lastCell;
	/// <summary>
	/// A value of -2 keeps the object always visible, and a positive value is a radius inside which
	/// it is always visible; zero or any other negative value turns both rules off.
	/// </summary>
	public float allwaysVisDist;
	/// <summary>
	/// A value of -1 is replaced in Awake by the main camera's far clip plane.
	/// </summary>
	public float maxDistance = -1;
	public bool wasVisible;
	public bool onStart = true;
	
	[ HideInInspector ] public Transform myTransform;
	[ HideInInspector ] public GameObject myObject;
	[ HideInInspector ] public GameObject[] currCellDoors;
	
	public virtual void Awake () {
		playerTransform = GameObject.FindWithTag("Player").transform;
		playerData = playerTransform.GetComponent( typeof (char_data_script)  ) as char_data_script;
		
		occlusionScript = GameObject.FindWithTag("MainCamera").GetComponent( typeof( my_occlusion_culling_script ) ) as my_occlusion_culling_script;
		
		ownerData = gameObject.GetComponentInChildren( typeof( char_data_script ) ) as char_data_script;
		// Distances are measured from the owner's transform and not from this object, and the
		// owner's object is the one toggled.
		myTransform = ownerData.transform;
		myObject = myTransform.gameObject;
		
		if ( maxDistance == -1 )
			maxDistance = GameObject.FindWithTag("MainCamera").camera.farClipPlane;
	}
	
	public virtual void UpdateVis() {
		float distanceToPlayer = Vector3.Distance( myTransform.position, playerTransform.position );
		
		if ( allwaysVisDist == -2 ) {
			if ( !wasVisible || onStart )
				changeVisState( true );
		} else if (  allwaysVisDist > 0 && distanceToPlayer <= allwaysVisDist ) {
			if ( !wasVisible || onStart )
				changeVisState( true );
		} else if ( distanceToPlayer <= maxDistance ) {
			if ( ownerData != null && ownerData.currentCell != null ) {
				bool canRender = false;
				// Within range, the object shows if the player is in the owner's cell, or if any
				// door of that cell has willRender set on its myObj.
				if ( playerData.currentCell == ownerData.currentCell )
					canRender = true;
				else {
					foreach ( GameObject currCellDoor in ( ownerData.currentCell.GetComponent( typeof( AIpathCellScript ) ) as AIpathCellScript ).doors ) {
						if ( ( currCellDoor.GetComponent( typeof( AIpathDoorScript ) ) as AIpathDoorScript ).myObj.willRender ) {
							canRender = true;
							break;
						}
					}
				}
				if ( canRender != wasVisible || onStart )
					changeVisState( canRender );
			} else {
				// Without owner data or a current cell there is nothing to test, so the object is
				// shown.
				if ( !wasVisible || onStart )
					changeVisState( true );
			}
		} else {
			// Beyond maxDistance the object is hidden whatever the cells say.
			if ( wasVisible || onStart )
				changeVisState( false );
		}
	}
	
	public virtual void changeVisState( bool willRender ) {
		myObject.SetActive( willRender );
		wasVisible = willRender;
		onStart = false;
	}
	
	public virtual void Main() { InvokeRepeating( "UpdateVis", 1, 1 ); }
}
