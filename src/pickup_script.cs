/*
 * Makes an object lying in the level pickable by the player and handles how it behaves once held
 * or released. While the object is free, FixedUpdate checks whether the camera is aimed at its
 * outside box and the player is close enough. When the use input is pressed, it hands the object
 * to the player's FPSInputController according to type. PickUp, Drop and Throw then switch its
 * layer and physics state. They also toggle enabled, so the look-and-use check runs only while
 * nothing is holding the object.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class pickup_script : MonoBehaviour
{
    public int type;

    public bool beingHeld;

    public GameObject outsideBox;

    [HideInInspector]
    public Transform outsideBoxTransform;

    [HideInInspector]
    public Collider outsideBoxCollider;

    public bool isMapPlaced;

    public bool throwable;

    [HideInInspector]
    public int countToThrow;

    public Texture hud_texture;

    public char_data_script owner;

    [HideInInspector]
    public Transform playerTransform;

    [HideInInspector]
    public FPSInputController playerMovementScript;

    public hud_script myHud;

    [HideInInspector]
    public Transform cameraTransform;

    [HideInInspector]
    public Transform myTransform;

    public pickup_script()
    {
        // -1 matches no case in FixedUpdate's switch, so pressing use does nothing until type is
        // set.
        this.type = -1;
        this.isMapPlaced = true;
        this.throwable = true;
        this.countToThrow = -1;
    }

    /// <summary>
    /// Requires objects tagged HUD, MainCamera and Player, and an outsideBox with a Collider.
    /// </summary>
    public virtual void Awake()
    {
        this.myTransform = this.transform;
        this.outsideBoxTransform = this.outsideBox.transform;
        this.outsideBoxCollider = ((Collider) this.outsideBox.GetComponent(typeof(Collider)));
        this.myHud = ((hud_script) GameObject.FindWithTag("HUD").GetComponent(typeof(hud_script)));
        this.cameraTransform = GameObject.FindWithTag("MainCamera").transform;
        this.countToThrow = -1;
        this.playerTransform = GameObject.FindWithTag("Player").transform;
        this.playerMovementScript = ((FPSInputController) GameObject.FindWithTag("Player").GetComponent(typeof(FPSInputController)));
    }

    public virtual void swapLayerRecursive(GameObject testObj, int layer)
    {
        // If the object is already on the target layer, its children are not visited at all.
        if (testObj.layer != layer)
        {
            // Objects on layer 19 keep their layer, but their children are still processed.
            if (testObj.layer != 19)
            {
                testObj.layer = layer;
            }
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(testObj.transform);
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                Transform child;
                // Enumerator items that are not Transforms are coerced. A null result is skipped.
                if (!(current is Transform))
                {
                    child = ((Transform) RuntimeServices.Coerce(current, typeof(Transform)));
                }
                else
                {
                    child = ((Transform) current);
                }

                if (child != null)
                {
                    this.swapLayerRecursive(child.gameObject, layer);
                    UnityRuntimeServices.Update(enumerator, child);
                }
            }
        }
    }

    public virtual void PickUp(char_data_script newOwner)
    {
        this.beingHeld = true;
        this.owner = newOwner;
        // Only an object taken by the player is moved to layer 18. Other owners leave its layers
        // unchanged.
        if (newOwner.transform == this.playerTransform)
        {
            this.swapLayerRecursive(this.gameObject, 18);
        }
        this.isMapPlaced = false;
        // Gravity is turned off, the outer collider disabled and motion zeroed, so a held object
        // does not fall or drift.
        if (this.throwable)
        {
            this.rigidbody.useGravity = false;
            this.outsideBoxCollider.enabled = false;
            this.rigidbody.velocity = Vector3.zero;
            this.rigidbody.angularVelocity = Vector3.zero;
        }
        // Disabling the script stops the FixedUpdate pickup check while the object is held.
        this.enabled = false;
    }

    public virtual void Drop(Vector3 upForce, Vector3 forwardForce)
    {
        // Drop differs from Throw only by clearing owner first. Throw on its own keeps the owner
        // reference.
        this.owner = null;
        this.Throw(upForce, forwardForce);
    }

    public virtual void Throw(Vector3 upForce, Vector3 forwardForce)
    {
        this.beingHeld = false;
        this.myTransform.parent = null;
        this.swapLayerRecursive(this.gameObject, 15);
        if (this.throwable)
        {
            // An object still in its original level placement gets no physics on release. PickUp
            // clears isMapPlaced, so any object that has been picked up falls and takes the
            // forces.
            if (!this.isMapPlaced)
            {
                this.rigidbody.useGravity = true;
                this.outsideBoxCollider.enabled = true;
                this.rigidbody.AddForce(upForce);
                this.rigidbody.AddForce(forwardForce);
            }
        }
        this.enabled = true;
    }

    public virtual void FixedUpdate()
    {
        if (!this.beingHeld)
        {
            // boxAngle is the half-angle the box covers on screen, measured toward a point offset
            // along camera-right by the box's scale magnitude. For example, a box 2 units ahead
            // with scale magnitude 2 gives an offset point at (2,0,2) against (0,0,2), which is 45
            // degrees.
            var boxAngle = Vector3.Angle(this.outsideBoxTransform.position - this.cameraTransform.position, this.outsideBoxTransform.position + this.cameraTransform.right * this.outsideBoxTransform.localScale.magnitude - this.cameraTransform.position);
            // The object counts as looked at when the camera's forward direction lies within that
            // cone.
            if (Vector3.Angle(this.outsideBoxTransform.position - this.cameraTransform.position, this.cameraTransform.forward) <= boxAngle)
            {
                if (Vector3.Distance(this.myTransform.position, this.playerTransform.position) < this.playerMovementScript.distToPickUpGun)
                {
                    if (this.playerMovementScript.waitFrameForSwitchGuns <= 0)
                    {
                        this.myHud.isLookingUse = true;
                        // The Use Key button counts on its own. Otherwise the HUD supplies the
                        // press: use_pressed when not near a use point, use2_pressed when near
                        // one.
                        if (Input.GetButton("Use Key") || (!this.myHud.isNearUse && this.myHud.use_pressed || this.myHud.isNearUse && this.myHud.use2_pressed))
                        {
                            this.isMapPlaced = false;
                            // Types 0 and 3 both call pickupItem. Any other value sets isMapPlaced
                            // false but picks nothing up.
                            switch (this.type)
                            {
                                case 0:
                                    this.playerMovementScript.pickupItem(this.gameObject);
                                    break;
                                case 1:
                                    this.playerMovementScript.pickupWeapon(this.gameObject);
                                    break;
                                case 2:
                                    this.playerMovementScript.pickupFlash(this.gameObject);
                                    break;
                                case 3:
                                    this.playerMovementScript.pickupItem(this.gameObject);
                                    break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // A held object switches itself off, so the check stops until Throw enables it again.
            this.enabled = false;
        }
    }

    public virtual void Main()
    {
    }
}
