/*
 * Enemy controller that leaves animation and attack timing to AI_npc_anim_script. After a startup
 * delay, the behaviour chosen by the integer myType chases, attacks or idles. moveTo routes
 * through doors from calcGoalDoor, checks for obstacles with a short forward raycast and passes
 * its speed to the animation controller. On death it only calls die once and keeps the body.
 */
using UnityEngine;

[System.Serializable]
public class EnemyMovementWOMecaScript: MonoBehaviour
{
    public char_data_script myData;
    public char_data_script mainPlayer;
    public char_data_script focusedTarget;
    public GameObject lastPathCalcDestCell;
    /// <summary>
    /// Compared with behaviourType values cast to int; values without a case, such as
    /// searcherTillFirstTargetBehaviour, leave the enemy idle.
    /// </summary>
    public int myType;
    public GameObject VisionPrefab;
    public GameObject eyeSpot;
    [HideInInspector]
    public AI_sight_script myVision;
    /// <summary>
    /// Plays attacks and locomotion; its isAttacking flag drives the hitbox and stops movement
    /// during an attack.
    /// </summary>
    public AI_npc_anim_script myAnimController;
    public bool isDead;
    [HideInInspector]
    public bool attacking;
    public GameObject hitBox;
    public GameObject goalDoor;
    [HideInInspector]
    public int waitToStart = 5;
    public float maxMoveSpeed = 5;
    public float minMoveSpeed = 1;
    public float speedDamage = 0.5f;
    public float speedRecover = 1;
    public float currentMoveSpeed = 5;
    public Vector3 randomizeCourseVector;
    public bool arrivedLastDestination;
    public Vector3 lastPos;
    public float viewAngle = 60;
    public bool aware;
    public float unawareSpeed = 1;
    /// <summary>
    /// Seconds of being blocked by a wall-like object before moveTo reports arrival.
    /// </summary>
    public float timeToGoRandom = 3f;
    [HideInInspector]
    public float waitToGoRandom;
    public virtual void  Awake()
    {
        myData = ((char_data_script)(gameObject.GetComponent(typeof(char_data_script))));
        mainPlayer = ((char_data_script)(GameObject.FindWithTag("Player").GetComponent(typeof(char_data_script))));
        // Vision is a separately instantiated object at the eye spot, configured with this
        // character's view ranges.
        myVision = ((AI_sight_script)(((GameObject)Instantiate(VisionPrefab,eyeSpot.transform.position,eyeSpot.transform.rotation)).GetComponent(typeof(AI_sight_script))));
        myVision.changeView(myData.type,eyeSpot.transform,false,myData.viewRangeX,myData.viewRangeY,myData.viewRangeZ);
        waitToStart = 5;
        randomizeCourseVector = transform.position;
        lastPos = transform.position;
    }
    public virtual void  FixedUpdate()
    {
        if(waitToStart > 0)
        {
            waitToStart--;
        }
        else
        {
            if(myData.hp > 0)
            {
                // Cleared each step; moveTo sets it only when it reaches its waypoint.
                myData.swapDestinCell = false;

                // Unlike the mecanim version there is no height snapping, special attack or audio;
                // only the behaviour runs.
                switch(myType)
                {
                    case (int)behaviourType.searcherBehaviour:
                    {
                        searcherBehaviour();
                        break;
                    }

                    case (int)behaviourType.stationaryBehaviour:
                    {
                        stationaryBehaviour();
                        break;
                    }

                    case (int)behaviourType.stationaryTillFirstTargetBehaviour:
                    {
                        stationaryTillFirstTargetBehaviour();
                        break;
                    }

                    case (int)behaviourType.autoFollowBehaviour:
                    {
                        autoFollowBehaviour();
                        break;
                    }

                    case (int)behaviourType.checkPointsBehaviour:
                    {
                        checkPointsBehaviour();
                        break;
                    }
                }

            }
            else
            {
                // die is called once; afterwards each step does nothing and the object stays.
                if(!isDead)
                {
                    myAnimController.die();
                    isDead = true;
                }

            }

        }

    }
    /// <summary>
    /// Engages the target while seen, then walks to the last seen point at cell height, then
    /// wanders random points in the cell; there is no awareness flag, so speed rules follow sight
    /// instead.
    /// </summary>
    public virtual void  searcherBehaviour()
    {
        if(myVision.inSight)
        {
            focusedTarget = myVision.target;
            takeAction(focusedTarget);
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
    public virtual void  stationaryBehaviour()
    {
        if(myVision.inSight)
        {
            // The character data is read from the vision target's components, not used as the
            // target directly.
            focusedTarget = (char_data_script)(myVision.target.GetComponent(typeof(char_data_script)));
            takeAction(focusedTarget);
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
                // After the chase ends it stops and stays put; no wander point is drawn.
                if(arrivedLastDestination)
                {
                    focusedTarget = null;
                    myVision.resetView();
                }

            }

        }

    }
    /// <summary>
    /// Keeps the first seen target until its hp drops to zero; takeAction runs every step, even
    /// with no target.
    /// </summary>
    public virtual void  stationaryTillFirstTargetBehaviour()
    {
        if(focusedTarget == null && myVision.inSight)
        {
            focusedTarget = ((char_data_script)(myVision.target.GetComponent(typeof(char_data_script))));
        }
        else
        {
            if(focusedTarget != null)
            {
                if(focusedTarget.hp <= 0)
                {
                    focusedTarget = null;
                }

            }

        }

        takeAction(focusedTarget);
    }
    /// <summary>
    /// Always pursues the main player without consulting vision.
    /// </summary>
    public virtual void  autoFollowBehaviour()
    {
        if(focusedTarget != mainPlayer)
        {
            focusedTarget = mainPlayer;
        }

        takeAction(focusedTarget);
    }
    public virtual void  checkPointsBehaviour()
    {
    }
    /// <summary>
    /// Attacks a target within attack range that shares its cell or is in sight, and otherwise
    /// moves toward it; movement is skipped while an attack animation is running, so the attack
    /// finishes first.
    /// </summary>
    public virtual void  takeAction(char_data_script target_data)
    {
        if(target_data != null)
        {
            if(Vector3.Distance(transform.position,target_data.gameObject.transform.position) < myData.atkRange)
            {
                if(target_data.currentCell == myData.currentCell || myVision.inSight)
                {
                    attack();
                }
                else
                {
                    if(!myAnimController.isAttacking)
                    {
                        arrivedLastDestination = false;
                        moveTo(target_data.currentCell,target_data.gameObject.transform.position);
                    }

                }

            }
            else
            {
                if(!myAnimController.isAttacking)
                {
                    arrivedLastDestination = false;
                    moveTo(target_data.currentCell,target_data.gameObject.transform.position);
                }

            }

        }

        // Runs even for a null target, so the hitbox always follows the attack animation state.
        hitBox.SetActive(myAnimController.isAttacking);
    }
    public virtual void  calcGoalDoor(GameObject destinationCell)
    {
        float currentBestDist;
        if(destinationCell != null)
        {
            // Same as searching again when the destination cell changed or no door is cached.
            if(lastPathCalcDestCell != destinationCell || lastPathCalcDestCell == destinationCell && goalDoor == null)
            {
                if(waitToStart <= 0)
                {
                    if(destinationCell != myData.currentCell)
                    {
                        currentBestDist = float.PositiveInfinity;
                        // Chooses the door with the smallest doorsToCells entry for
                        // destinationCell, reading each door's parallel cells and doorsToCells
                        // arrays at the same index.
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
            goalDoor = null;
            lastPathCalcDestCell = null;
        }

    }
    /// <summary>
    /// Starts an attack at the character's attack speed and drops movement speed to the minimum,
    /// from which moveTo raises it again.
    /// </summary>
    public virtual void  attack()
    {
        myAnimController.attack(myData.atkSpeed);
        currentMoveSpeed = minMoveSpeed;
    }
    public virtual void  moveTo(GameObject destinationCell,Vector3 destination)
    {
        // Routing runs on every call while the target is out of sight; in sight any door is
        // dropped and the enemy heads straight for the destination.
        if(!myVision.inSight)
        {
            calcGoalDoor(destinationCell);
        }
        else
        {
            goalDoor = null;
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

        Vector3 direction = moveTarget - transform.position;
        if(Vector3.Angle(direction,transform.forward) > 5f)
        {
            transform.rotation = Quaternion.LookRotation(moveTarget - transform.position);
        }

        // Arrival is measured against the final destination with localScale.x as the radius, not
        // against the door.
        if(Vector3.Distance(transform.position,destination) <= transform.localScale.x)
        {
            arrivedLastDestination = true;
        }
        else
        {
            arrivedLastDestination = false;
            RaycastHit hit;
            // A forward ray one scale-length long, using the mask also used in the mecanim
            // version: a Destroyable hit is attacked instead of moving, a Door, LevelParts or
            // Static Object hit stops the enemy and counts toward giving up, and any other hit
            // does not block.
            if(Physics.Raycast(transform.position,transform.forward,out hit,transform.localScale.x,512))
            {
                if(hit.transform.tag == "Destroyable")
                {
                    attack();
                }
                else
                {
                    if(hit.transform.tag == "Door" || hit.transform.tag == "LevelParts" || hit.transform.tag == "Static Object")
                    {
                        myAnimController.currentSpeed = 0;
                        if(waitToGoRandom >= timeToGoRandom)
                        {
                            arrivedLastDestination = true;
                            waitToGoRandom = 0;
                        }
                        else
                        {
                            // Time.deltaTime read inside FixedUpdate gives the fixed step, so this
                            // counts physics time.
                            waitToGoRandom += Time.deltaTime;
                        }

                    }
                    else
                    {
                        transform.position = transform.position + (moveTarget - transform.position).normalized * currentMoveSpeed * Time.deltaTime;
                        myAnimController.currentSpeed = currentMoveSpeed;
                    }

                }

            }
            else
            {
                transform.position = transform.position + (moveTarget - transform.position).normalized * currentMoveSpeed * Time.deltaTime;
                myAnimController.currentSpeed = currentMoveSpeed;
            }

        }

        // Reaching the door clears it, so the next call routes again from the new cell, and
        // swapDestinCell is raised.
        if(Vector3.Distance(transform.position,moveTarget) <= transform.localScale.x)
        {
            goalDoor = null;
            myData.swapDestinCell = true;
        }

        // Speed climbs toward maxMoveSpeed by speedRecover per second while the target is in
        // sight, and otherwise is pushed to unawareSpeed from either side.
        if(currentMoveSpeed < maxMoveSpeed && myVision.inSight)
        {
            currentMoveSpeed += speedRecover * Time.deltaTime;
        }

        if(currentMoveSpeed > maxMoveSpeed && myVision.inSight)
        {
            currentMoveSpeed = maxMoveSpeed;
        }

        if(currentMoveSpeed < unawareSpeed && !myVision.inSight)
        {
            currentMoveSpeed += speedRecover * Time.deltaTime;
        }

        if(currentMoveSpeed > unawareSpeed && !myVision.inSight)
        {
            currentMoveSpeed = unawareSpeed;
        }

        // The animation controller reads the currentSpeed set above; on steps that hit a
        // Destroyable it keeps the previous value.
        myAnimController.locomotion();
        lastPos = transform.position;
    }
    /// <summary>
    /// Uniform point in the current cell's local x/z rectangle, sized by its scale and turned by
    /// its rotation; needs currentCell to be set.
    /// </summary>
    public virtual Vector3 FindRandomSpotInCurrentCell()
    {
        return myData.currentCell.transform.position + myData.currentCell.transform.rotation * (new Vector3(Random.Range(myData.currentCell.transform.localScale.x * -0.5f,myData.currentCell.transform.localScale.x * 0.5f),0,Random.Range(myData.currentCell.transform.localScale.z * -0.5f,myData.currentCell.transform.localScale.z * 0.5f)));
    }
}
