/*
 * Slides a door between a closed and an open local position at speed units per second, playing its
 * audio while it moves. Awake turns the openPoint and closePoint markers into target positions,
 * and changeState switches the target and enables the component. FixedUpdate then steps toward the
 * target until it is reached, disables itself and stops the sound.
 */
using UnityEngine;

[System.Serializable]
public class door_script : MonoBehaviour{
	public Transform doorTransform;
	
	public Transform openPoint;
	public Transform closePoint;
	
	public Transform referencePoint;
	[HideInInspector]
	public Vector3 openPointV;
	[HideInInspector]
	public Vector3 closePointV;
	
	public float speed = 2; 
	
	[HideInInspector]
	public bool isOpen;
	
	[HideInInspector]
	public virtual void Awake(){
		doorTransform = transform;
		//Coordenadas do ponto de referencia em relacao ao objeto Porta
		var openCloseRef = new Vector3(doorTransform.localPosition.x-referencePoint.localPosition.x,
		                               doorTransform.localPosition.y-referencePoint.localPosition.y,
		                               doorTransform.localPosition.z-referencePoint.localPosition.z);
		
		//Coordenadas finais da porta somando a posicao dos dois pontos na porta fechada em relacao ao ponto de referencia de coordenadas
		closePointV = new Vector3(closePoint.localPosition.x+openCloseRef.x,
		                          closePoint.localPosition.y+openCloseRef.y,
		                          closePoint.localPosition.z+openCloseRef.z);
		
		// With the door at x 2, referencePoint at x 0.5 and openPoint at x 1, the offset is 1.5
		// and openPointV.x is 1 + 1.5 = 2.5.
		openPointV = new Vector3(openPoint.localPosition.x+openCloseRef.x,
		                         openPoint.localPosition.y+openCloseRef.y,
		                         openPoint.localPosition.z+openCloseRef.z);
	}
	
	public virtual void changeState(bool isOpenState){
		// Repeated requests for the current state are ignored, so the sound does not restart.
		if (isOpen!=isOpenState){
			enabled = true;
			audio.Play();
			isOpen = isOpenState;
		}
	}
	
	public virtual void FixedUpdate (){
		var door_speed = speed * Time.fixedDeltaTime;
		
		if (isOpen){
			doorTransform.localPosition = Vector3.MoveTowards(doorTransform.localPosition, openPointV, door_speed);
			if (doorTransform.localPosition == openPointV){
				enabled = false;
				audio.Stop();
			}
		} else if (!isOpen){
			doorTransform.localPosition = Vector3.MoveTowards(doorTransform.localPosition, closePointV, door_speed);
			if (doorTransform.localPosition == closePointV){
				enabled = false;
				audio.Stop();
			}
		}
	}
}
