/*
 * Holds culling settings and references for an object, with no behaviour of its own. Main is empty
 * and nothing here fills the hidden fields.
 */
using UnityEngine;

[ System.Serializable ]
public class culling_script : MonoBehaviour {
	[ HideInInspector ] public Transform playerTransform;
	public char_data_script playerData;
	public my_occlusion_culling_script occlusionScript;
	[ HideInInspector ] public int[] occlusionScriptIndexes;
	public bool isStatic;
	public GameObject currentCell;
	[ HideInInspector ] public GameObject lastCell;
	/// <summary>
	/// Here -1 stays -1, because no code in this class replaces it with a camera distance.
	/// </summary>
	public float maxDistance = -1;
	public bool disableChilds = true;
	public bool disableRenderer = true;
	public bool wasVisible;
	public bool onStart = true;
	
	[ HideInInspector ] public Transform myTransform;
	[ HideInInspector ] public Renderer myRenderer;
	[ HideInInspector ] public GameObject[] currCellDoors;
	
	public virtual void Main() {}
}
