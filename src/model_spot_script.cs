/*
 * Moves this object under modelSpotParent on Awake; a null parent makes it a root object.
 */
using UnityEngine;

[ System.Serializable ]
public class model_spot_script : MonoBehaviour {
	public Transform modelSpotParent;
	
	public virtual void Awake () {
		gameObject.transform.parent = modelSpotParent;
	}
	
	public virtual void Main() {}
}
