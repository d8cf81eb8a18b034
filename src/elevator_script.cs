/*
 * When the player enters, saves the names of the inventory items, the weapons and the flashlight
 * to PlayerPrefs. It then sets currentLoadType to 1 and currentLevel, and loads the
 * destination_map scene.
 */
using UnityEngine;

[System.Serializable]
public class elevator_script : MonoBehaviour{
	public int destination_map;

	public virtual void OnTriggerEnter(Collider other){
		if (other.gameObject.tag == "Player"){
			save ((char_data_script)other.gameObject.GetComponent(typeof(char_data_script)));
			
			PlayerPrefs.SetInt("currentLoadType", 1);	
			
			PlayerPrefs.SetInt("currentLevel", destination_map);
			Application.LoadLevel(destination_map);
		}
	}
	
	public virtual void save(char_data_script playerData){
		var inv = string.Empty;
		var weap = string.Empty;
		
		foreach (GameObject item in playerData.inventory){
			if (item!=null){
				if (inv != string.Empty) inv += ";";
				inv += item.name;
			}
		}
		
		foreach (GameObject item in playerData.weapons){
			if (item!=null){
				if (weap != string.Empty) weap += ";";
				weap += item.name;
				//if its a gun 2, else is a melee, do nothing man, melees dont have control variables, they always run the same
				if (((weapon_script)item.GetComponent(typeof(weapon_script))).type == 2){
					gun_script gun = (gun_script)item.GetComponent(typeof(gun_script));
					// Gun entries carry the current clip and the extra ammo after the name, so a
					// list might read melee;pistol,6,24, with ';' between items and ',' inside one
					// item.
					weap += "," + gun.currentClip + "," + gun.currentExtraAmmo;
				}
			}
		}

		// An empty string stands for no flashlight.
		PlayerPrefs.SetString("FlashLight", playerData.flash_light!=null ? playerData.flash_light.name : string.Empty);
		
		PlayerPrefs.SetString("ItemInv", inv);
		PlayerPrefs.SetString("WeapInv", weap);
	}
}
