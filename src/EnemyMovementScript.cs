/*
 * Drives an enemy on each physics step. After a short startup delay, the selected behaviour
 * decides whether to chase, attack, wander inside the current cell or idle, and a running special
 * attack replaces that choice until it ends. Behaviours hand a target to takeAction, which may
 * start a charge, attack in range, or call moveTo. moveTo steers straight at the destination or
 * through the cheapest door picked by calcGoalDoor, and raises or lowers speed by awareness.
 * Fields such as focusedTarget, arrivedLastDestination, randomizeCourseVector and goalDoor carry
 * state between steps. When hp reaches zero the enemy plays its death feedback, drops one
 * inventory item and later destroys its parent object.
 */
using UnityEngine;

[System.Serializable]
public class EnemyMovementScript: MonoBehaviour
{
    public char_data_script myData;
    public char_data_script mainPlayer;
    public char_data_script focusedTarget;
    /// <summary>
    /// Destination cell that goalDoor was last worked out for; calcGoalDoor skips the door search
    /// while this matches and goalDoor is set.
    /// </summary>
    public GameObject lastPathCalcDestCell;
    /// <summary>
    /// Seconds after death before the parent object is destroyed; the destroy branch in FixedUpdate
    /// runs only while this is at least -1.
    /// </summary>
    public float destroyTimer = -1;
    [HideInInspector]
    public float timeToDestroy;
    public behaviourType myType = behaviourType.Undefined;
    public specialAttackList specialAttack = specialAttackList.Undefined;
    /// <summary>
    /// When true, a charge heads for the vision's last seen position each step instead of the point
    /// stored when the charge began.
    /// </summary>
    public bool directToPlayer;
    /// <summary>
    /// Seconds specialAttackTimer must reach before takeAction may start the special attack;
    /// resetSpecialAttack sets the timer back to 0.
    /// </summary>
    public float specialAttackColdown;
    [HideInInspector]
    public float specialAttackTimer;
    /// <summary>
    /// While true, FixedUpdate runs specialAttackController instead of the behaviour.
    /// </summary>
    public bool specialAttackInUse;
    /// <summary>
    /// moveTo reads isBlocked from this to stop and count toward giving up on the destination.
    /// </summary>
    public EnemyBlockedPathDetector myWalkVision;
    public GameObject VisionPrefab;
    public Transform eyeSpotTransform;
    [HideInInspector]
    public AI_sight_script myVision;
    public Animator anim;
    public NPC_HashIDs hash;
    public bool isDead;
    [HideInInspector]
    public bool attacking;
    public GameObject hitBox;
    public GameObject goalDoor;
    [HideInInspector]
    public int waitToStart = 5;
    public float maxMoveSpeed = 5;
    public float minMoveSpeed = 1;
    /// <summary>
    /// Subtracted from the current speed by Alert; speedRecover is the per-second rate at which
    /// moveTo brings speed back up.
    /// </summary>
    public float speedDamage = 0.5f;
    public float speedRecover = 1;
    public float currentMoveSpeed = 5;
    /// <summary>
    /// Wander point inside the current cell, also reused as the stored destination of a charge.
    /// </summary>
    public Vector3 randomizeCourseVector;
    /// <summary>
    /// Set by moveTo on arrival or after being blocked for timeToGoRandom seconds, and by
    /// resetSpecialAttack; behaviours read it to pick a new wander point or drop a chase.
    /// </summary>
    public bool arrivedLastDestination;
    public Vector3 lastPos;
    public float viewAngle = 60;
    public bool aware;
    /// <summary>
    /// Speed that moveTo raises or clamps the enemy to while it is not aware.
    /// </summary>
    public float unawareSpeed = 1;
    public float timeToGoRandom = 3f;
    [HideInInspector]
    public float waitToGoRandom;
    /// <summary>
    /// When true, AudioController does not start the loop until the enemy is aware.
    /// </summary>
    public bool silenceUntilAware;
    public AudioClip unawareSound;
    public AudioClip awareSound;
    public AudioClip attackSound;
    public AudioClip deadSound;
    [HideInInspector]
    public Transform myTransform;
    public virtual void  Awake()

    {
        // Cached so the per-step code does not fetch the transform again.
        myTransform = this.transform;
        myData = ((char_data_script)(gameObject.GetComponent(typeof(char_data_script))));
        // Needs an object tagged Player that carries char_data_script; FindWithTag returns null
        // otherwise and this line throws.
        mainPlayer = ((char_data_script)(GameObject.FindWithTag("Player").GetComponent(typeof(char_data_script))));
        // The vision object is instantiated separately at the eye spot and configured with this
        // character's view ranges.
        myVision = ((AI_sight_script)(((GameObject)Instantiate(VisionPrefab,eyeSpotTransform.position,eyeSpotTransform.rotation)).GetComponent(typeof(AI_sight_script))));
        myVision.changeView(myData.type,eyeSpotTransform,false,myData.viewRangeX,myData.viewRangeY,myData.viewRangeZ);
        waitToStart = 5;
        // Both start at the spawn position, so the first wander call targets the spot already
        // occupied and arrives at once.
        randomizeCourseVector = myTransform.position;
        lastPos = myTransform.position;
    }
    public virtual void  FixedUpdate()

    {
        // The first five physics steps do nothing, giving other components time to set fields such
        // as currentCell.
        if(waitToStart > 0)
        {
            waitToStart--;
        }
        else
        {
            int startIndex;
            int i;
            GameObject item;
            if(myData.hp > 0)
            {
                // The cooldown grows on every living step, whatever the behaviour.
                specialAttackTimer += Time.fixedDeltaTime;
                // Cleared each step; moveTo sets it again only on a step where it reaches its
                // waypoint.
                myData.swapDestinCell = false;
                if(myData.currentCell != null)
                {
                    // Keeps the enemy at the current cell's floor height, so all movement stays in
                    // that plane.
                    Vector3 pos = myTransform.position;
                    pos.y = myData.currentCell.transform.position.y;
                    myTransform.position = pos;
                }

                // A running special attack takes the whole step, so no behaviour logic runs until
                // resetSpecialAttack clears the flag.
                if(specialAttackInUse)
                {
                    specialAttackController();
                }
                else
                {
                    // A type without a case here, such as Undefined, leaves the enemy standing
                    // while audio and the animator still update.
                    switch(myType)
                    {
                        case behaviourType.searcherBehaviour:
                        {
                            searcherBehaviour();
                            break;
                        }

                        case behaviourType.stationaryBehaviour:
                        {
                            stationaryBehaviour();
                            break;
                        }

                        case behaviourType.searcherTillFirstTargetBehaviour:
                        {
                            searcherTillFirstTargetBehaviour();
                            break;
                        }

                        case behaviourType.stationaryTillFirstTargetBehaviour:
                        {
                            stationaryTillFirstTargetBehaviour();
                            break;
                        }

                        case behaviourType.autoFollowBehaviour:
                        {
                            autoFollowBehaviour();
                            break;
                        }

                        case behaviourType.checkPointsBehaviour:
                        {
                            checkPointsBehaviour();
                            break;
                        }
                    }

                }

                AudioController();
                anim.SetBool(hash.awareBool,aware);
            }
            else
            {
                if(!isDead)
                {
                    // This block runs once, on the first dead step; isDead turns later steps into
                    // the destroy countdown.
                    anim.SetTrigger("Die");
                    hitBox.SetActive(false);
                    isDead = true;
                    audio.Stop();
                    audio.PlayOneShot(deadSound);
                    // The scan starts at a random index and wraps, so the first non-null item from
                    // that point is dropped: with 4 slots and startIndex 2 it checks 2, 3, 0, 1.
                    // With an empty inventory the loop does not run.
                    startIndex = Random.Range(0,myData.inventory.Length);
                    for(i = 0; i < myData.inventory.Length; i++)
                    {
                        item = myData.inventory[(i + startIndex) % myData.inventory.Length];
                        if(item != null)
                        {
                            item.transform.position = myTransform.position;
                            item.transform.rotation = myTransform.rotation;
                            item.SetActive(true);
                            break;
                        }

                    }

                    timeToDestroy = 0;
                }
                else
                {
                    // With destroyTimer -1, timeToDestroy 0 already passes the check on the next
                    // step, so the parent goes at once; with 2 it waits about two seconds; below
                    // -1 the body is never removed.
                    if(destroyTimer >= -1)
                    {
                        hitBox.SetActive(false);
                        if(timeToDestroy >= destroyTimer)
                        {
                            // Destroys the parent, so this object must sit under a parent in the
                            // hierarchy.
                            UnityEngine.Object.Destroy(myTransform.parent.gameObject);
                        }
                        else
                        {
                            timeToDestroy += Time.fixedDeltaTime;
                        }

                    }

                }

            }

        }

    }
    /// <summary>
    /// Keeps the looping audio clip matched to awareness and starts it again whenever it has
    /// stopped; nothing plays once the enemy is dead.
    /// </summary>
    public virtual void  AudioController()
    {
        if(!isDead)
        {
            if(aware)
            {
                if(audio.clip != awareSound)
                {
                    audio.clip = awareSound;
                }

            }
            else
            {
                if(audio.clip != unawareSound)
                {
                    audio.clip = unawareSound;
                }

            }

            if(!audio.isPlaying)
            {
                if(!silenceUntilAware || aware)
                {
                    audio.Play();
                }

            }

        }

    }
    /// <summary>
    /// Locks onto the first target it sees and keeps it until that target's hp drops to zero,
    /// ignoring later sightings; with no target it wanders random points in its cell.
    /// </summary>
    public virtual void  searcherTillFirstTargetBehaviour()
    {
        if(focusedTarget == null && myVision.inSight)
        {
            focusedTarget = myVision.target;
            aware = true;
        }
        else
        {
            if(focusedTarget == null)
            {
                // On arrival a new wander point is drawn and the flag cleared, so the next step
                // walks toward it.
                if(arrivedLastDestination)
                {
                    aware = false;
                    focusedTarget = null;
                    myVision.resetView();
                    randomizeCourseVector = FindRandomSpotInCurrentCell();
                    arrivedLastDestination = false;
                }
                else
                {
                    moveTo(null,randomizeCourseVector);
                }

            }
            else
            {
                // Dead target: the animator speed eases to 0 and the enemy returns to wandering on
                // later steps.
                if(focusedTarget.hp <= 0)
                {
                    anim.SetFloat(hash.speedFloat,0f,0.1f,Time.fixedDeltaTime);
                    focusedTarget = null;
                    aware = false;
                }
                else
                {
                    takeAction(focusedTarget);
                }

            }

        }

    }
    /// <summary>
    /// Engages whatever its vision sees now; after losing sight it walks to the last seen position
    /// at cell height, then goes back to wandering once it arrives or gives up.
    /// </summary>
    public virtual void  searcherBehaviour()
    {
        if(myVision.inSight)
        {
            focusedTarget = myVision.target;
            takeAction(focusedTarget);
            aware = true;
        }
        else
        {
            // A non-null focusedTarget without sight means a chase toward the last seen point is
            // still under way.
            if(focusedTarget != null && !arrivedLastDestination)
            {
                Vector3 lastSeenPos = new Vector3(myVision.lastSeen.x,myData.currentCell.transform.position.y,myVision.lastSeen.z);
                moveTo(null,lastSeenPos);
            }
            else
            {
                if(arrivedLastDestination)
                {
                    aware = false;
                    focusedTarget = null;
                    myVision.resetView();
                    randomizeCourseVector = FindRandomSpotInCurrentCell();
                    arrivedLastDestination = false;
                }
                else
                {
                    moveTo(null,randomizeCourseVector);
                }

            }

        }

    }
    /// <summary>
    /// Like searcherBehaviour, except that after the chase ends it stops instead of wandering.
    /// </summary>
    public virtual void  stationaryBehaviour()
    {
        if(myVision.inSight)
        {
            focusedTarget = myVision.target;
            takeAction(focusedTarget);
            aware = true;
        }
        else
        {
            if(focusedTarget != null && !arrivedLastDestination)
            {
                Vector3 lastSeenPos = new Vector3(myVision.lastSeen.x,myData.currentCell.transform.position.y,myVision.lastSeen.z);
                moveTo(null,lastSeenPos);
            }
            else
            {
                if(arrivedLastDestination)
                {
                    aware = false;
                    focusedTarget = null;
                    myVision.resetView();
                    // No new wander point is drawn and arrivedLastDestination stays true, so it
                    // idles until it sees something again.
                    anim.SetFloat(hash.speedFloat,0f,0.1f,Time.fixedDeltaTime);
                }

            }

        }

    }
    /// <summary>
    /// Keeps the first seen target until its hp drops to zero and calls takeAction every step,
    /// which does nothing for a null target.
    /// </summary>
    public virtual void  stationaryTillFirstTargetBehaviour()
    {
        if(focusedTarget == null && myVision.inSight)
        {
            focusedTarget = ((char_data_script)(myVision.target.GetComponent(typeof(char_data_script))));
            aware = true;
        }
        else
        {
            if(focusedTarget != null && focusedTarget.hp <= 0)
            {
                focusedTarget = null;
                aware = false;
            }
            else
            {
                anim.SetFloat(hash.speedFloat,0f,0.1f,Time.fixedDeltaTime);
            }

        }

        takeAction(focusedTarget);
    }
    /// <summary>
    /// Always pursues the main player, stays aware, and never consults vision to pick a target.
    /// </summary>
    public virtual void  autoFollowBehaviour()
    {
        if(focusedTarget != mainPlayer)
        {
            focusedTarget = mainPlayer;
        }

        aware = true;
        takeAction(focusedTarget);
    }
    /// <summary>
    /// Only clears awareness; the enemy does not move.
    /// </summary>
    public virtual void  checkPointsBehaviour()
    {
        aware = false;
    }
    /// <summary>
    /// A charge moves straight at its point, with no door routing or blocking check, at twice
    /// maxMoveSpeed, and ends within twice localScale.x of it: at maxMoveSpeed 5 and fixedDeltaTime
    /// 0.02 it covers 0.2 units a step, and with scale 1 it stops 2 units short.
    /// </summary>
    public virtual void  specialAttackController()
    {
        if(specialAttackInUse)
        {
            switch(specialAttack)
            {
                case specialAttackList.charge:
                {
                    Vector3 chargeTarget;
                    if(directToPlayer)
                    {
                        chargeTarget = myVision.lastSeen;
                    }
                    else
                    {
                        chargeTarget = randomizeCourseVector;
                    }

                    myTransform.position = Vector3.MoveTowards(myTransform.position,chargeTarget,maxMoveSpeed * 2 * Time.fixedDeltaTime);
                    if(Vector3.Distance(myTransform.position,chargeTarget) <= myTransform.localScale.x * 2)
                    {
                        resetSpecialAttack();
                    }

                    break;
                }

            }

        }

    }
    /// <summary>
    /// Marking the destination as reached makes the behaviour on the next step start over, drawing
    /// a new wander point or dropping the chase.
    /// </summary>
    public virtual void  resetSpecialAttack()
    {
        specialAttackInUse = false;
        specialAttackTimer = 0;
        arrivedLastDestination = true;
        anim.SetBool(hash.chargingBool,false);
        hitBox.SetActive(false);
    }
    public virtual void  takeAction(char_data_script target_data)
    {
        if(target_data != null)
        {
            Transform targetTransform = target_data.transform;
            float distance = Vector3.Distance(myTransform.position,targetTransform.position);
            // A special attack is tried only after the cooldown has passed and only if one is
            // configured.
            if(specialAttackTimer >= specialAttackColdown && specialAttack != specialAttackList.Undefined)
            {
                switch(specialAttack)
                {
                    case specialAttackList.charge:
                    {
                        // A charge starts only at or beyond attack range, so close targets get the
                        // normal attack.
                        if(!specialAttackInUse && distance >= myData.atkRange)
                        {
                            RaycastHit hit;
                            // The ray runs toward the target and stops at it, using the same mask
                            // as moveTo; if it hits something, a charge starts only when that
                            // object is tagged Destroyable.
                            if(Physics.Raycast(myTransform.position,targetTransform.position - myTransform.position,out hit,distance,512))
                            {
                                if(hit.transform.tag == "Destroyable")
                                {
                                    specialAttackInUse = true;
                                    randomizeCourseVector = target_data.transform.position;
                                    // This branch flattens the charge point to cell height; the
                                    // clear-line branch keeps the target's own height.
                                    randomizeCourseVector.y = myData.currentCell.transform.position.y;
                                    arrivedLastDestination = false;
                                    anim.SetBool(hash.chargingBool,true);
                                    anim.SetTrigger(hash.specialAttackTrigger);
                                    hitBox.SetActive(true);
                                }

                            }
                            else
                            {
                                specialAttackInUse = true;
                                randomizeCourseVector = target_data.transform.position;
                                arrivedLastDestination = false;
                                anim.SetBool(hash.chargingBool,true);
                                anim.SetTrigger(hash.specialAttackTrigger);
                                hitBox.SetActive(true);
                            }

                        }

                        break;
                    }

                }

            }

            // If a charge started on this step, the normal attack or move is skipped.
            if(!specialAttackInUse)
            {
                if(distance < myData.atkRange)
                {
                    // A target in range but in another cell and unseen is walked toward through
                    // doors, not attacked through a wall.
                    if(target_data.currentCell == myData.currentCell || myVision.inSight)
                    {
                        anim.SetBool(hash.attackingBool,true);
                        // Attacking drops speed to the minimum, and moveTo raises it again
                        // afterwards.
                        currentMoveSpeed = minMoveSpeed;
                        attack();
                    }
                    else
                    {
                        anim.SetBool(hash.attackingBool,false);
                        arrivedLastDestination = false;
                        moveTo(target_data.currentCell,targetTransform.position);
                    }

                }
                else
                {
                    anim.SetBool(hash.attackingBool,false);
                    arrivedLastDestination = false;
                    moveTo(target_data.currentCell,targetTransform.position);
                }

                // The hitbox is active only while animator layer 0 is in the attacking state.
                hitBox.SetActive(anim.GetCurrentAnimatorStateInfo(0).nameHash == hash.attackingState);
            }

        }

    }
    /// <summary>
    /// Among the current cell's doors, picks the one whose stored distance to destinationCell is
    /// smallest, reading each door's parallel cells and doorsToCells arrays at the same index: door
    /// A at 8 and door B at 3 gives B. The result is reused while the destination cell stays the
    /// same and goalDoor is set.
    /// </summary>
    public virtual void  calcGoalDoor(GameObject destinationCell)
    {
        float currentBestDist;
        if(destinationCell != null)
        {
            if(lastPathCalcDestCell != destinationCell || goalDoor == null)
            {
                if(waitToStart <= 0)
                {
                    if(destinationCell != myData.currentCell)
                    {
                        currentBestDist = float.PositiveInfinity;
                        GameObject[] doors = ((AIpathCellScript)myData.currentCell.GetComponent(typeof(AIpathCellScript))).doors;
                        for(int doorIndex = 0; doorIndex < doors.Length; doorIndex++)
                        {
                            AIpathDoorScript doorScript = (AIpathDoorScript)doors[doorIndex].GetComponent(typeof(AIpathDoorScript));
                            for(int cellIndex = 0; cellIndex <= doorScript.cells.Length - 1; cellIndex++)
                            {
                                if(doorScript.cells[cellIndex] == destinationCell)
                                {
                                    if(doorScript.doorsToCells[cellIndex] < currentBestDist)
                                    {
                                        goalDoor = doors[doorIndex];
                                        currentBestDist = doorScript.doorsToCells[cellIndex];
                                    }

                                }

                            }

                        }

                    }
                    else
                    {
                        goalDoor = null;
                    }

                }

                lastPathCalcDestCell = destinationCell;
            }

        }
        else
        {
            // A null destination clears routing, so moveTo heads straight for the point.
            goalDoor = null;
            lastPathCalcDestCell = null;
        }

    }
    /// <summary>
    /// The attack sound plays only when attacking changes to true; moveTo clears the flag, so the
    /// next attack sounds again.
    /// </summary>
    public virtual void  attack()
    {
        if(!attacking)
        {
            audio.PlayOneShot(attackSound);
        }

        attacking = true;
    }
    public virtual void  moveTo(GameObject destinationCell,Vector3 destination)
    {
        // Any movement cancels the attack state.
        anim.SetBool(hash.attackingBool,false);
        attacking = false;
        hitBox.SetActive(anim.GetCurrentAnimatorStateInfo(0).nameHash == hash.attackingState);
        // Routing is worked out only when the target is out of sight and no door is pending; while
        // a door is pending the enemy keeps heading for it.
        if(!myVision.inSight && goalDoor == null)
        {
            bool directPath = false;
            // Only a known, different cell is tested for a direct path: any LevelParts or Door hit
            // along the segment means a door is needed. For null or the current cell, calcGoalDoor
            // sets goalDoor to null, so the enemy goes straight.
            if(destinationCell != myData.currentCell && destinationCell != null)
            {
                directPath = true;
                RaycastHit[] hits = Physics.RaycastAll(myTransform.position,destination - myTransform.position,Vector3.Distance(myTransform.position,destination),512);
                for(int i = 0; i < hits.Length; i++)
                {
                    if(hits[i].transform.tag == "LevelParts" || hits[i].transform.tag == "Door")
                    {
                        directPath = false;
                        break;
                    }

                }

            }

            if(!directPath)
            {
                calcGoalDoor(destinationCell);
            }

        }

        Vector3 moveTarget;
        if(goalDoor != null)
        {
            moveTarget = goalDoor.transform.position;
        }
        else
        {
            moveTarget = destination;
        }

        if(myData.currentCell != null)
        {
            moveTarget.y = myData.currentCell.transform.position.y;
        }

        Vector3 direction = moveTarget - myTransform.position;
        // Rotation snaps to face the target only when it is more than 5 degrees off.
        if(Vector3.Angle(direction,myTransform.forward) > 5f)
        {
            myTransform.rotation = Quaternion.LookRotation(direction);
        }

        bool moved = false;
        // Arrival is measured against the final destination, not the door, with localScale.x as
        // the radius.
        if(Vector3.Distance(myTransform.position,destination) <= myTransform.localScale.x)
        {
            arrivedLastDestination = true;
        }
        else
        {
            arrivedLastDestination = false;
            // While blocked the enemy stands still; after timeToGoRandom seconds blocked without a
            // break (150 steps for 3 s at 0.02) it reports arrival, so the behaviour picks
            // something else.
            if(myWalkVision.isBlocked)
            {
                if(waitToGoRandom >= timeToGoRandom)
                {
                    arrivedLastDestination = true;
                    waitToGoRandom = 0;
                }
                else
                {
                    waitToGoRandom += Time.fixedDeltaTime;
                }

            }
            else
            {
                waitToGoRandom = 0;
                // A straight step of currentMoveSpeed times the step time toward moveTarget; no
                // collision is handled here.
                myTransform.position = myTransform.position + (moveTarget - myTransform.position).normalized * currentMoveSpeed * Time.fixedDeltaTime;
                moved = true;
            }

        }

        // Reaching the door clears it, so the next call routes again from the new cell, and
        // swapDestinCell is raised for this step.
        if(Vector3.Distance(myTransform.position,moveTarget) <= myTransform.localScale.x)
        {
            goalDoor = null;
            myData.swapDestinCell = true;
        }

        // When aware, speed climbs by speedRecover per second but is clamped to maxMoveSpeed only
        // while the target is in sight; when unaware it is pushed to unawareSpeed from either
        // side.
        if(currentMoveSpeed < maxMoveSpeed && aware)
        {
            currentMoveSpeed += speedRecover * Time.fixedDeltaTime;
        }

        if(currentMoveSpeed > maxMoveSpeed && myVision.inSight)
        {
            currentMoveSpeed = maxMoveSpeed;
        }

        if(currentMoveSpeed < unawareSpeed && !aware)
        {
            currentMoveSpeed += speedRecover * Time.fixedDeltaTime;
        }

        if(currentMoveSpeed > unawareSpeed && !aware)
        {
            currentMoveSpeed = unawareSpeed;
        }

        // The animator gets speed 0 on steps where the enemy did not actually move.
        if(moved)
        {
            anim.SetFloat(hash.speedFloat,currentMoveSpeed,0.1f,Time.fixedDeltaTime);
        }
        else
        {
            anim.SetFloat(hash.speedFloat,0f,0.1f,Time.fixedDeltaTime);
        }

        lastPos = myTransform.position;
    }
    /// <summary>
    /// Makes the enemy aware of a position, defaults its target to the main player, and slows it by
    /// speedDamage but not below minMoveSpeed: speed 1.2, damage 0.5 and minimum 1 give 1.
    /// </summary>
    public virtual void  Alert(Vector3 pos)
    {
        aware = true;
        if(focusedTarget == null)
        {
            focusedTarget = mainPlayer;
        }

        myVision.lastSeen = pos;
        arrivedLastDestination = false;
        currentMoveSpeed = Mathf.Max(currentMoveSpeed - speedDamage,minMoveSpeed);
    }
    /// <summary>
    /// Returns a uniform point in the cell's local x/z rectangle sized by its scale and turned by
    /// its rotation, at the cell centre's height: scale x 10 gives an x offset in [-5, 5]. Needs
    /// currentCell to be set.
    /// </summary>
    public virtual Vector3 FindRandomSpotInCurrentCell()
    {
        return myData.currentCell.transform.position + myData.currentCell.transform.rotation * (new Vector3(Random.Range(myData.currentCell.transform.localScale.x * -0.5f,myData.currentCell.transform.localScale.x * 0.5f),0,Random.Range(myData.currentCell.transform.localScale.z * -0.5f,myData.currentCell.transform.localScale.z * 0.5f)));
    }
}
