/*
 * Takes damage and, once hp reaches zero, fades the renderer and optionally its children and then
 * destroys the object, after an optional delay counted in fixed steps. Awake disables the script
 * so FixedUpdate runs only after getHit enables it.
 */
using UnityEngine;

[System.Serializable]
public class destroyable_object_script : MonoBehaviour{

	public float hp = 1.0f;
	public GameObject[] loot;
	public float dellay = 0.0f;
	[HideInInspector]
	public float waitToDestroy = 0.0f;
	public float fadeTime = 0.0f;
	[HideInInspector]
	public float fadeDestroy = 0.0f;
	public bool fadeRecursive = true;

	public virtual void Awake ()
	{
		enabled = false;
	}
	
	public virtual void FixedUpdate ()
	{
		waitToDestroy += Time.fixedDeltaTime;
		if(waitToDestroy >= dellay)
			destroy();
	}
	
	public virtual void getHit (float damage)
	{
		hp -= damage;
		if(hp <= 0){
			if(this.dellay > 0 || this.fadeTime > 0)
				enabled = true;
			else 
				destroy();
		}
	}
	
	public virtual void destroy ()
	{
		// Each call fades alpha by one fixed step's share of fadeTime and counts that step. When
		// the count reaches fadeTime the object is destroyed. Example: fadeTime 1 with 0.02 s
		// steps takes 50 calls.
		if(fadeDestroy >= fadeTime) {
			Destroy(gameObject);
		}
		if(renderer) {
			Color color = renderer.material.color;
			color.a -= Time.fixedDeltaTime/fadeTime;
			renderer.material.color = color;
		}
		if(fadeRecursive){
			foreach(Transform child in transform){
				if(child && child.renderer){
					Color childColor = child.renderer.material.color;
					childColor.a -= Time.fixedDeltaTime/fadeTime;
					child.renderer.material.color = childColor;
				}
			}
		}
		fadeDestroy += Time.fixedDeltaTime;
		
	}
}
