/*
 * Resolves a shot in the first frame after the bullet exists. It casts one ray along its forward
 * direction and applies an effect based on the tag of what it hits, then destroys the bullet
 * whether or not anything was hit.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System;
using Array = System.Array;
using Object = UnityEngine.Object;

[Serializable]
public class BulletScript : MonoBehaviour
{

    public float maxDist = 1000000000;
    public GameObject decalHitWall;
    public float floatInFrontOfWall = 0.00001f;
    public float damage = 1;
    public float force = 100;
    public char_data_script bulletOwner;
    public bool cullMaskUsed;
    public Transform cameraTransform;
    [HideInInspector]
    public Transform myTransform;
    
    
    public virtual void Awake()
    {
        myTransform = this.transform;
    }


    public virtual void Update()
    {
        // With cullMaskUsed, the bullet is first moved along the camera's backward axis by its
        // current distance from the camera.
        if ((cullMaskUsed == true))
            myTransform.Translate(Vector3.back * Vector3.Distance(cameraTransform.position, myTransform.position), cameraTransform);
        RaycastHit hit;
        if (Physics.Raycast(myTransform.position, myTransform.forward, out hit, maxDist, 768))
        {
            Transform tempHitTransform = hit.transform;
            // Destroyable objects are only pushed, and this needs a Rigidbody on the hit
            // transform.
            if ((tempHitTransform.tag == "Destroyable"))
                tempHitTransform.rigidbody.AddForceAtPosition(this.transform.forward * force, hit.point);
            else if ((hit.collider.transform.tag == "BodyPart"))
            {
                Transform targetTransform = hit.collider.transform;
                targetTransform.GetComponent<EnemyBodyPartScript>().Hit(damage, myTransform.position);
                // Blood spawns only when the BloodEffects preference is 0, which is its default.
                // It is parented so that it follows the body part.
                if ((PlayerPrefs.GetInt("BloodEffects", 0) == 0))
                {
                    GameObject tempBlood = (GameObject)Instantiate(Resources.Load("Prefabs/Special Effects/Blood"), hit.point, targetTransform.rotation);
                    tempBlood.transform.parent = targetTransform;
                }
            }
            else if (decalHitWall && ((tempHitTransform.tag == "LevelParts")))
                Instantiate(decalHitWall, hit.point + (hit.normal * floatInFrontOfWall), Quaternion.LookRotation(hit.normal));
        }
        Destroy(this.gameObject);
    }


    public virtual void Main()
    {
    }
}
