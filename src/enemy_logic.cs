/*
 * Holds an enemy's health, which ApplyDamage lowers, and destroys the enemy in the first Update
 * where health is at or below zero.
 */
using UnityEngine;

[System.Serializable]
public class enemy_logic : MonoBehaviour{
	public int health = 100;
	
	public virtual void Update(){
		if (health<=0) Dead();
	}
	
	public virtual void ApplyDamage(int damage){
		health -= damage;
	}
	
	public virtual void Dead(){
		Destroy(gameObject);
	}
}
