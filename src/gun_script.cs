/*
 * Models a magazine-fed gun. Fire spawns bullet, sound and muzzle-flash prefabs at bulletSpawn and
 * kicks back a recoil offset, and Reload starts a reload. Each physics step clamps the ammo
 * counts, finishes a reload once reloadState reaches 2, eases recoil back to zero and counts down
 * the fire delay. A reloadState of -1 means idle, and Fire shoots in no other state.
 */
using System;
using UnityEngine;

[Serializable]
public class gun_script : MonoBehaviour
{
public float damage  = 1f;
public float force  = 1f;
public float reload_speed  = 1f;
public float aimRacio  = 0.4f;
public float zoomAngle  = 30f;
public float fireSpeed  = 15f;
/// <summary>
/// Fire sets this to 1 after each shot, and each step lowers it by fireSpeed times the step. With
/// fireSpeed 15 and a 0.02 s step it drops 0.3 per step, so the next shot is allowed after four
/// steps.
/// </summary>
[HideInInspector]
public float waitTilNextFire;
public GameObject bullet;
public GameObject bulletSpawn;
public float shootAngleRandomizationAiming  = 5f;
public float shootAngleRandomizationNotAiming  = 15f;
public float recoilAmount  = 0.5f;
public float recoilRecoverTime  = 0.2f;
public float currentRecoilZPos;
[HideInInspector]
public float currentRecoilZPosV;
public GameObject bulletSound;
public GameObject muzzelFlash;
public GameObject[] gunModelObjects;

public int reloadState  = (-1);
public GameObject reloadSound;

public int clipSize  = 25;
public int currentClip  = 25;
public int maxExtraAmmo  = 100;
public int currentExtraAmmo  = 100;

public int ammoType  = 0;
public Texture bulletHudTexture;
public Rect ammoCountRect  = new Rect (25, 25, 50, 25);
public int ammoStartX  = 100;
public int ammoY  = 25;
public Vector2 ammoSize = new Vector2 (10, 25);
public int ammoSpacing  = 4;
public Rect ammoDecorationHudRect  = new Rect (25, 50, 50, 25);
public Texture ammoDecorationTexture;

[HideInInspector]
public Transform myTransform;
[HideInInspector]
public Transform cameraTransform;

public virtual void Awake ()
{
    myTransform = transform;
    cameraTransform = GameObject.FindWithTag("MainCamera").transform;
}
public virtual void  FixedUpdate (){
    //limit ammo
    if(currentClip>clipSize) currentClip=clipSize;
    if(currentExtraAmmo>maxExtraAmmo) currentExtraAmmo=maxExtraAmmo;
    if(currentClip<0) currentClip=0;
    if(currentExtraAmmo<0) currentExtraAmmo=0;
    //reloading
    if(reloadState==2){
        // Refills from reserve. With clipSize 25, currentClip 10 and currentExtraAmmo 30, it takes
        // 15, leaving 25 and 15. With only 5 in reserve this branch is skipped and the next one
        // gives 15 and 0. After a full refill the second test compares against zero, so it never
        // runs.
        if(currentExtraAmmo>=(clipSize-currentClip)){
            currentExtraAmmo-=(clipSize-currentClip);
            currentClip=clipSize;}
        if(currentExtraAmmo<(clipSize-currentClip)){
            currentClip+=currentExtraAmmo;
            currentExtraAmmo=0;}
        reloadState=-1;
    }       
    //recoil
    currentRecoilZPos = Mathf.SmoothDamp(currentRecoilZPos, 0f, ref currentRecoilZPosV, recoilRecoverTime);
    if(waitTilNextFire >= 0)waitTilNextFire -= Time.fixedDeltaTime*fireSpeed;
}
public virtual void Fire (){
    // An empty clip or a reload in progress turns the trigger into a reload request.
    if(currentClip>0 && reloadState==-1){
        GameObject m = null;GameObject s = null;
        if(waitTilNextFire<=0){
            currentClip--;
            if(bullet){
                BulletScript bs = (BulletScript) (Instantiate(bullet, bulletSpawn.transform.position, bulletSpawn.transform.rotation) as GameObject).GetComponent(typeof(BulletScript)) ;
                // On layer 18 the bullet is told to use its culling mode and is given the main
                // camera's transform.
                if(gameObject.layer==18){
                    bs.cullMaskUsed = true;
                    bs.cameraTransform=cameraTransform;
                }
                bs.damage=damage;
                bs.force=force;
            }
            if(bulletSound){s = Instantiate(bulletSound, bulletSpawn.transform.position, bulletSpawn.transform.rotation) as GameObject;}
            if(muzzelFlash){
                m = Instantiate(muzzelFlash, bulletSpawn.transform.position, bulletSpawn.transform.rotation) as GameObject;
                if(gameObject.layer==18)m.layer=18; //let player see the muzzle flash
            }
            currentRecoilZPos -= recoilAmount;
            waitTilNextFire = 1f;
        }
        // Parenting the spawned sound and flash to the gun keeps them moving with it.
        if(s)s.transform.parent=myTransform;
        if(m)m.transform.parent=myTransform;
    }else Reload();
}
public virtual void Reload (){
    // Only an idle gun with a clip that is not full and some reserve starts reloading. This only
    // sets state 0, and ammo moves when FixedUpdate sees state 2.
    if(reloadState == -1 && currentClip<clipSize && currentExtraAmmo>0)
    {
        reloadState=0;
        if(reloadSound)
        {
            GameObject r = Instantiate(reloadSound, myTransform.position, myTransform.rotation) as GameObject;
            r.transform.parent = myTransform;
        }
    }
}
public virtual void Main (){}
}
