/*
 * Makes this object's renderer, its direct children or both follow the public willRender flag.
 * Once Main has run, UpdateVis checks every 0.2 seconds after a one-second delay. It calls
 * changeVisState only when willRender differs from wasVisible or on the first pass.
 */
using UnityEngine;

[ System.Serializable ]
public class culling_static_script : MonoBehaviour {
	public float maxDistance = -1;
	public bool disableChilds = true;
	public bool disableRenderer = true;
	public bool wasVisible;
	public bool onStart = true;
	public bool willRender = true;
	
	[ HideInInspector ] public Transform myTransform;
	[ HideInInspector ] public Renderer myRenderer;
	
	public virtual void Awake() {
		myTransform = transform;
		myRenderer = myTransform.renderer;
		
		if ( maxDistance == -1 )
			maxDistance = GameObject.FindWithTag("MainCamera").camera.farClipPlane;
	}
	
	public virtual void UpdateVis() {
		// Fetches the renderer again if it was missing at Awake, so a renderer added later is
		// still picked up.
		if ( disableRenderer && !myRenderer )
			myRenderer = myTransform.renderer;
		
		// Acts only when there is something to toggle: a renderer that may be disabled, or at
		// least one child that may be deactivated.
		if ( ( disableRenderer && myRenderer ) || (disableChilds && myTransform.childCount > 0 ) )
			if ( willRender != wasVisible || onStart )
				changeVisState();
	}
	
	public virtual void changeVisState () {
		if ( disableRenderer && myRenderer )
			myRenderer.enabled = willRender;
		if ( disableChilds && myTransform.childCount > 0 ) {	
			// Iterating a Transform visits only its direct children, so deeper descendants follow
			// through their parents' active state.
			foreach ( Transform t in myTransform )
				t.gameObject.SetActive( willRender );
		}
		wasVisible = willRender;
		onStart = false;
	}
	
	public virtual void Main() { InvokeRepeating( "UpdateVis", 1, 0.2f ); }
}
