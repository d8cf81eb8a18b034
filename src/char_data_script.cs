/*
 * Holds a character's stats and equipment references and tracks which AIpathCell trigger the
 * character stands in. The three trigger callbacks share currentCell and swapLeftCell. Entering a
 * cell adopts it only when no cell is held, leaving the held cell raises the flag, and the next
 * stay inside another cell switches to that cell.
 */
using UnityEngine;

[System.Serializable]
public class char_data_script : MonoBehaviour {
	//data por temas
	public float hp = 100.0f;
	public float hp_max = 100.0f;

	public float energy = 100.0f;

	public float atkDamage = 1.0f;
	public float atkRange = 2.0f;
	public  float atkSpeed = 1.0f;
	public float force = 1.0f;
	
	public float viewRangeX = 4.0f;
	public float viewRangeY = 1.0f;
	public float viewRangeZ = 5.5f;
	
	public GameObject[] weapons = new GameObject[5];
	// cada uno con su munición y cargador. No se usa pq no le aporta y si disparas se va mu rapido
	public int current_weapon_index = 0;
	public GameObject current_weapon;
	//no usamos esto, he optado por hacerlo de manera manual y usar unity
	public GameObject[] inventory = new GameObject[5];
	
	
	public flash_light_script flash_light;
	
	
	//dangerIndex 0: no se puede redireccionar a este nodo
	//dangerIndex del 1 al 5, el player puede estar más o menos expuesto al esta añadido por codigo
	//con la flag AIpathCell
	public int type = 0;
	
	public GameObject currentCell = null;
	[HideInInspector]
	public bool swapLeftCell = true;
	[HideInInspector]
	public bool swapDestinCell = false;
	
	public virtual void OnTriggerEnter (Collider other)
	{
		// A null check keeps a cell that is entered while another cell is still held from
		// replacing the held one.
		if (other.tag == "AIpathCell" && currentCell == null) {
			currentCell = other.gameObject;
			swapLeftCell = false;
			swapDestinCell = false;
		}
	}
	
	public virtual void OnTriggerStay (Collider other)
	{
		// Example: a character standing in A walks into B. Entering B is ignored; leaving A sets
		// swapLeftCell, and the next stay in B makes B current. A character that leaves A into no
		// cell keeps A as currentCell.
		if (other.tag == "AIpathCell" && other.gameObject != currentCell) {
			if (swapLeftCell == true || swapDestinCell == true) {
				currentCell = other.gameObject;
				swapLeftCell = false;
				swapDestinCell = false;
			}
		}
	}
	
	public virtual void OnTriggerExit (Collider other)
	{
		if (other.tag == "AIpathCell" && other.gameObject == currentCell) {
			swapLeftCell = true;
		}
	}
}
