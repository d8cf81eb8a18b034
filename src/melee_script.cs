/*
 * Drives a melee weapon that works through its pickup_script. Fire and Throw each start an attack
 * only when the cooldown is at or below zero. Each plays a sound, spawns an effect parented to the
 * weapon, resets the cooldown to 1 and turns on every hit box. FixedUpdate counts the cooldown
 * down and then switches the script off, while OnTriggerEnter deals damage only while the pickup
 * has an owner. Deactivate turns the hit boxes off again.
 */
using UnityEngine;

[ System.Serializable ]
public class melee_script : MonoBehaviour {
	public float damage = 1;
	public float force = 1;
	public float weapWeight = 1;		
	public float fireSpeed = 15;
	[ HideInInspector ] public float waitTilNextFire;
	public AudioClip atkSound;
	public AudioClip throwSound;
	public AudioClip hitSound;
	public AudioClip hitEnvironmentSound;
	public GameObject atkEffects;
	public GameObject[] HitBoxes;
	
	[ HideInInspector ] public Transform myTransform;
	[ HideInInspector ] public pickup_script pickupScript;

	
	public virtual void Awake () {
		myTransform = transform;
		pickupScript = gameObject.GetComponent( typeof( pickup_script ) ) as pickup_script;
	}
	
	/// <summary>
	/// Each physics step removes fixedDeltaTime times fireSpeed from the cooldown. With a 0.02 step
	/// and fireSpeed 15, that is 0.3 per step: 1, 0.7, 0.4, 0.1, -0.2. Fire is allowed again after
	/// four steps. The script only reaches the held and thrown checks once the value is below zero.
	/// </summary>
	public virtual void FixedUpdate () {	
		//Cooldown time	
		if ( waitTilNextFire >= 0 )
			waitTilNextFire -= Time.fixedDeltaTime * fireSpeed;
		
		//Check if still held
		else if ( pickupScript.beingHeld )
			enabled = false;
		
		//Check if has been thrown
		else if ( !pickupScript.beingHeld && rigidbody.velocity == Vector3.zero && rigidbody.angularVelocity == Vector3.zero ) {
			// Clearing the owner once the thrown weapon is at rest stops OnTriggerEnter from
			// dealing further damage.
			pickupScript.owner = null;
			enabled = false;
		}
	}
	
	public virtual void Fire() {
		if ( waitTilNextFire <= 0 ) {
			//Enable this character's script
			enabled = true;
			
			//Play audio
			if ( audio )
				audio.clip = null;
			GameObject myAtkEffects = null;
			
			if ( atkSound && audio)
				audio.PlayOneShot( atkSound );
 
			//Particle effect
			if ( atkEffects ) {
				myAtkEffects = Instantiate( atkEffects, myTransform.position, myTransform.rotation ) as GameObject;
				
				if ( gameObject.layer == 18 )
					myAtkEffects.layer = 18; //AI Above Effects
			}
			
			//Reset weapon cooldown
			waitTilNextFire = 1;
			
			//Set effects position
			if ( myAtkEffects )
				myAtkEffects.transform.parent = myTransform;
			
			//Activate weapon HitBoxes
			foreach ( GameObject HitBox in HitBoxes ) 
				HitBox.SetActive( true );
		}
	}
	
	public virtual void Throw( Vector3 upForce, Vector3 forwardForce ) {
		if ( waitTilNextFire <= 0 ) {
			//Enable this character's script
			enabled = true;
			// The pickup script applies the throw forces before the sound and effects run.
			pickupScript.Throw( upForce, forwardForce );
			
			//Play audio
			GameObject myAtkEffects = null;
			
			if ( throwSound && audio)
				audio.PlayOneShot( throwSound );
 
			//Particle effect
			if ( atkEffects ) {
				myAtkEffects = Instantiate( atkEffects, myTransform.position, myTransform.rotation ) as GameObject;
				
				if ( gameObject.layer == 18 )
					myAtkEffects.layer = 18; //AI Above Effects
			}
			
			//Reset weapon cooldown
			waitTilNextFire = 1;
			
			//Set effects position
			if ( myAtkEffects )
				myAtkEffects.transform.parent = myTransform;
			
			//Activate weapon HitBoxes
			foreach ( GameObject HitBox in HitBoxes ) 
				HitBox.SetActive( true );
		}
	}
	
	public virtual void Deactivate() {
		//Deactivate HitBoxes
		foreach ( GameObject HitBox in HitBoxes ) 
				HitBox.SetActive( false );
	}
	
	public virtual void OnTriggerEnter( Collider other ) {
		// Without an owner the weapon hits nothing, which covers a dropped weapon or one that has
		// come to rest.
		if ( pickupScript.owner != null ) {
			//Acertar em objecto de level
			if ( other.gameObject.tag == "Destroyable" ) {
				
				//Play environment impact sound
				if ( hitEnvironmentSound && audio && !audio.isPlaying ) {
					audio.clip = hitEnvironmentSound;
					audio.Play();
				}
				
				( other.GetComponent( typeof( destroyable_object_script ) ) as destroyable_object_script ).getHit( damage );
				other.gameObject.rigidbody.AddForce( myTransform.forward * force );
			}
			
			//Acertar em objecto de level sub
			else if ( other.gameObject.tag == "Sub Destroyable" ) {
				
				//Play environment impact sound
				if ( hitEnvironmentSound && audio && !audio.isPlaying ) {
					audio.clip = hitEnvironmentSound;
					audio.Play();
				}
				
				( other.transform.parent.GetComponent( typeof( destroyable_object_script ) ) as destroyable_object_script ).getHit( damage );
				other.gameObject.rigidbody.AddForce( myTransform.forward * force );
			}
			
			//Acertar em npc diferente do que lancou, ou no player
			else if ( other.collider.tag == "BodyPart" && ( other.GetComponent( typeof( EnemyBodyPartScript ) ) as EnemyBodyPartScript ).ownerData != pickupScript.owner ) {		
				
				//Play body impact sound
				if ( hitSound && audio && !audio.isPlaying ) {
					audio.clip = hitSound;
					audio.Play();
				}
				
				Transform enemyTransform = other.collider.transform;
				( enemyTransform.GetComponent( typeof( EnemyBodyPartScript ) ) as EnemyBodyPartScript ).Hit( damage, pickupScript.owner.transform.position );
				
				// A thrown weapon that is still moving stops dead on a body hit and loses its
				// owner, so it can hit only once.
				if ( !pickupScript.beingHeld )
					if ( rigidbody.velocity != Vector3.zero || rigidbody.angularVelocity != Vector3.zero ) {
						rigidbody.velocity = Vector3.zero;
						rigidbody.angularVelocity = Vector3.zero;
						pickupScript.owner = null;
					}
				//Efeito de sangue
				if ( PlayerPrefs.GetInt( "BloodEffects", 0 ) == 0 ) {
					GameObject bloodEffects = Instantiate( Resources.Load("Prefabs/Special Effects/Blood"), enemyTransform.position, enemyTransform.rotation) as GameObject;
					bloodEffects.transform.parent = enemyTransform;
				}
			} else if ( other.transform.tag == "Player" ) { //Acertar no player diferente do que lancou
				// A player who is not the owner loses hp directly, with no sound or effect.
				if ( pickupScript.owner != null && pickupScript.owner.gameObject != other.gameObject )
					( other.gameObject.GetComponent( typeof( char_data_script ) ) as char_data_script ).hp -= damage;
			} else if ( other.transform.tag == "LevelParts" ) { //Acertar na level geometry
				if ( hitEnvironmentSound && audio && !audio.isPlaying ) {
					audio.clip = hitEnvironmentSound;
					audio.Play();
				}
			}
		}
	}
	
	public virtual void Main() {}
}
