/*
 * Runs an enemy soldier as a state machine. FixedUpdate moves it between hunting player units,
 * attacking walls or town centers, and walking to and holding capture points. Update keeps the
 * animator flags, the death latch and the chosen capture point current. Trigger callbacks feed
 * damage and building contacts into the same fields, so a state set by a collision can change
 * again in the next physics tick. Every target lookup rescans tagged scene objects and picks the
 * closest by squared distance.
 */
using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    public NavMeshAgent agent;
    public EnemyState state;

    public GameObject buildingToDestroy;
    public GameObject UnitToAttack;

    public float maxHealth;
    public float health;

    public int UnitsInScene;

    public bool isCapping;
    GameObject[] capPoints;
    public GameObject pointToCap;

    public Animator anim;

    public float curSpeed;
    public float speed;
    Vector3 previousPos;

    bool death;
    public bool attack;

    WaveManagerScript wm;

    void Start()
    {
        wm = GameObject.Find("CameraMount").GetComponent<WaveManagerScript>();

        // The count includes this enemy, so with maxEnemies 10 the eleventh enemy to start removes
        // itself.
        if (GameObject.FindGameObjectsWithTag("Enemy").Length > wm.maxEnemies)
        {
            Destroy(gameObject);
        }

        agent = GetComponent<NavMeshAgent>();
        state = EnemyState.GoingToUnit;
        health = maxHealth;

        Debug.Log(gameObject.name);
        death = false;
        capPoints = GameObject.FindGameObjectsWithTag("CaptureObject");

        // The loop keeps the last capture point that is not enemy territory in array order, not
        // the nearest one. Update repeats the same scan every frame.
        for(int i = 0; i < capPoints.Length; i++)
        {
            if(capPoints[i].GetComponent<CaptureScript>().isEnemyTerretory == false)
            {
                pointToCap = capPoints[i];
            }
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Z))
        {
            agent.speed = 4;
        }

        // death is a latch that nothing resets, so raising health afterwards does not revive the
        // enemy.
        if(health <= 0)
        {
            death = true;
        }

        if (!death)
        {
            Vector3 curMove = transform.position - previousPos;
            curSpeed = curMove.magnitude / Time.deltaTime;
            previousPos = transform.position;

            if (attack == false)
            {
                anim.SetBool("Attack", false);
                if (curSpeed > 0.0f)
                {
                    anim.SetBool("Idle", false);
                }
                else
                {
                    anim.SetBool("Idle", true);
                }
            }
            else
            {
                anim.SetBool("Attack", true);
                anim.SetBool("Idle", false);
            }

            capPoints = GameObject.FindGameObjectsWithTag("CaptureObject");

            for (int i = 0; i < capPoints.Length; i++)
            {
                if (capPoints[i].GetComponent<CaptureScript>().isEnemyTerretory == false)
                {
                    pointToCap = capPoints[i];
                }
            }
        }
        else
        {
            // Setting the destination to the current position holds the enemy in place while the
            // death animation plays and the delayed destroy counts down.
            anim.SetBool("Death", true);
            agent.SetDestination(transform.position);
            Destroy(gameObject, 5);
        }
    }

    /// <summary>
    /// When the enemy goes away within 9 units of its nearest capture point, this removes it from
    /// that point's enemy count, never lowering the count below zero.
    /// </summary>
    void OnDestroy()
    {
        if(NearestTag("CaptureObject") != null)
        {
            float d = Vector3.Distance(transform.position, NearestTag("CaptureObject").transform.position);

            if (d <= 9.0f && NearestTag("CaptureObject").GetComponent<CaptureScript>().enemies > 0)
            {
                NearestTag("CaptureObject").GetComponent<CaptureScript>().enemies -= 1;
            }
        }
    }

    void FixedUpdate()
    {
        UnitsInScene = GetMousePos.MousePos.CountAllUnits();

        if (death)
        {
            return;
        }

        switch (state)
        {
            // When the town center is 5 units or more away, the state falls back to GoingToUnit in
            // the same tick. GoingToUnit returns here only when no units exist, so the enemy
            // alternates between the two states while walking.
            case EnemyState.GoingToTownCenter:
                if (NearestTownCenter() != null)
                {
                    agent.SetDestination(NearestTownCenter().transform.position);
                }
                else
                {
                    Debug.Log("You Lost");
                }
                float dist = NearestTownCenter() != null ? Vector3.Distance(transform.position, NearestTownCenter().transform.position) : Mathf.Infinity;
                if (dist < 5f)
                {
                    state = EnemyState.AttackingBuilding;
                }
                else
                {
                    state = EnemyState.GoingToUnit;
                }
                break;
            case EnemyState.GoingToUnit:
                attack = false;
                // IsAllMine is true when every capture point already belongs to the enemy side.
                // The only goal left is then the nearest living player unit, and closing within
                // 1.5 units starts the melee.
                if (IsAllMine() == true)
                {
                    if (UnitsInScene > 0)
                    {
                        UnitToAttack = NearestKillableUnit();

                        agent.SetDestination(NearestKillableUnit().transform.position);
                        float distance = Vector3.Distance(transform.position, NearestKillableUnit().transform.position);

                        if (distance < 1.5f)
                        {
                            UnitToAttack = NearestKillableUnit();
                            state = EnemyState.AttackingUnit;
                        }
                    }
                    else
                    {
                        Debug.Log("No Units Found");
                        state = EnemyState.GoingToTownCenter;
                    }
                }
                else if (NearestTag("CaptureObject").GetComponent<CaptureScript>().players >= NearestTag("CaptureObject").GetComponent<CaptureScript>().enemies && NearestTag("CaptureObject").GetComponent<CaptureScript>().players != 0)
                {
                    // Reached when the nearest capture point has at least as many players as
                    // enemies and some players. For example, 2 players against 2 enemies makes the
                    // enemy fight, while 0 against 0 sends it on to capture.
                    UnitToAttack = NearestKillableUnit();
                    if (NearestKillableUnit() != null)
                    {
                        agent.SetDestination(NearestKillableUnit().transform.position);
                        float distance = Vector3.Distance(transform.position, NearestKillableUnit().transform.position);

                        if (distance < 1.5f)
                        {
                            UnitToAttack = NearestKillableUnit();
                            state = EnemyState.AttackingUnit;
                        }
                    }
                }
                else
                {
                    state = EnemyState.GoingToCapture;
                }
                break;
            // Entered from OnTriggerEnter on touching a building. Switching to AttackingBuilding
            // needs the nearest Building within 5 units.
            case EnemyState.GoingToBuilding:
                agent.SetDestination(NearestTag("Building").transform.position);
                float distance5 = Vector3.Distance(transform.position, NearestTag("Building").transform.position);
                if (distance5 < 5f)
                {
                    state = EnemyState.AttackingBuilding;
                }
                break;
            case EnemyState.AttackingBuilding:
                agent.SetDestination(transform.position);
                float distance2 = NearestTag("Building") != null ? Vector3.Distance(transform.position, NearestTag("Building").transform.position) : Mathf.Infinity;
                attack = true;
                // Damage is applied per physics tick. At a 0.02 second fixed step, 0.05 per tick
                // removes 2.5 wall hp per second.
                if (buildingToDestroy != null && distance2 < 5)
                {
                    buildingToDestroy.GetComponent<WallHealth>().hp -= 0.05f;
                }
                else
                {
                    state = EnemyState.GoingToUnit;
                }
                break;
            case EnemyState.AttackingUnit:
                Attack();

                break;
            // The checks run in order and each can overwrite the state set before it, so the last
            // true condition wins. For instance, reaching pointToCap but finding every point
            // already taken still ends in GoingToUnit.
            case EnemyState.GoingToCapture:
                if (NearestTag("CaptureObject").GetComponent<CaptureScript>().isEnemyTerretory == true)
                {
                    state = EnemyState.GoingToUnit;
                }

                if (NearestTag("CaptureObject").GetComponent<CaptureScript>().players >= NearestTag("CaptureObject").GetComponent<CaptureScript>().enemies)
                {
                    state = EnemyState.GoingToUnit;
                }

                if (pointToCap != null)
                {
                    agent.SetDestination(pointToCap.transform.position);
                }

                float distance3 = Vector3.Distance(transform.position, pointToCap.transform.position);

                if (distance3 < 5f)
                {
                    state = EnemyState.IsCapturing;
                }

                if (IsAllMine() == true)
                {
                    state = EnemyState.GoingToUnit;
                }
                break;
            // Holds position until the nearest capture point turns into enemy territory.
            case EnemyState.IsCapturing:
                agent.SetDestination(transform.position);

                if (NearestTag("CaptureObject").GetComponent<CaptureScript>().isEnemyTerretory == true)
                {
                    state = EnemyState.GoingToUnit;
                }
                break;
            // Chases the nearest living unit and switches to AttackingUnit within 1.5 units. With
            // no units in the scene, it goes back to GoingToUnit.
            case EnemyState.IsBeingAttacked:
                if (UnitsInScene > 0)
                {
                    agent.SetDestination(NearestKillableUnit().transform.position);
                    float distance4 = Vector3.Distance(transform.position, NearestKillableUnit().transform.position);

                    if (distance4 < 1.5f)
                    {
                        UnitToAttack = NearestKillableUnit();
                        state = EnemyState.AttackingUnit;
                    }
                }
                else
                {
                    Debug.Log("No Units Found");
                    state = EnemyState.GoingToUnit;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// With no capture points in the scene the loop never runs, and the method returns true.
    /// </summary>
    bool IsAllMine()
    {
        GameObject[] capPoints = GameObject.FindGameObjectsWithTag("CaptureObject");

        foreach (GameObject p in capPoints)
        {
            if (p.GetComponent<CaptureScript>().isEnemyTerretory == false)
            {
                return false;
            }
        }

        return true;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Building")
        {
            state = EnemyState.GoingToBuilding;
            buildingToDestroy = col.gameObject;
        }

        // "Ball" contact costs 20 health and a ready trap costs 15. A trap counts as ready only
        // when its state is at least 100.
        if (col.gameObject.tag == "Ball")
        {
            health -= 20;
        }

        if (col.gameObject.tag == "Trap")
        {
            if (col.gameObject.GetComponent<TrapScript>().state >= 100f)
            {
                health -= 15;
                // Setting Play to false and then to true restarts the trap's animation.
                col.gameObject.GetComponent<TrapScript>().anim.SetBool("Play", false);
                col.gameObject.GetComponent<TrapScript>().anim.SetBool("Play", true);
            }
        }
    }

    /// <summary>
    /// Forces AttackingBuilding for as long as the enemy stays inside a building's trigger,
    /// overriding whatever FixedUpdate chose.
    /// </summary>
    void OnTriggerStay(Collider col)
    {
        if (col.gameObject.tag == "Building")
        {
            if (state != EnemyState.AttackingBuilding)
            {
                state = EnemyState.AttackingBuilding;
            }

            buildingToDestroy = col.gameObject;
        }
    }

    void RotateTowardsUnit()
    {
        if (UnitToAttack != null)
        {
            Vector3 targetDir = UnitToAttack.transform.position - transform.position;

            // RotateTowards takes this step in radians, so speed works here as a turn rate in
            // radians per second.
            float step = speed * Time.deltaTime;

            Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);

            Debug.DrawRay(transform.position, newDir, Color.red);

            transform.rotation = Quaternion.LookRotation(newDir);
            transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, transform.localEulerAngles.z);
        }
    }

    /// <summary>
    /// Leaves AttackingUnit as soon as the target is gone or its health is zero or less. When the
    /// target is out of reach, the enemy follows it without attacking.
    /// </summary>
    void Attack()
    {
        if (UnitToAttack != null && UnitToAttack.GetComponent<Unit>().health > 0)
        {
            float distance = Vector3.Distance(transform.position, UnitToAttack.transform.position);

            if (distance < 1.5f)
            {
                RotateTowardsUnit();

                attack = true;

                agent.SetDestination(transform.position);
                //Make the attacked unit fight back
                if (UnitToAttack.GetComponent<Knight>() != null)
                {
                    // Knights and villagers are turned on this enemy and told to attack. Archers
                    // get only the target and the attack flag, and catapults get only the target.
                    UnitToAttack.GetComponent<Knight>().target = gameObject;
                    UnitToAttack.GetComponent<Knight>().goingToAttack = true;
                    UnitToAttack.GetComponent<Knight>().TriggerAttack();
                }
                if (UnitToAttack.GetComponent<Villager>() != null)
                {
                    UnitToAttack.GetComponent<Villager>().target = gameObject;
                    UnitToAttack.GetComponent<Villager>().goingToAttack = true;
                    UnitToAttack.GetComponent<Villager>().TriggerAttack();
                }
                if (UnitToAttack.GetComponent<Archer>() != null)
                {
                    UnitToAttack.GetComponent<Archer>().target = gameObject;
                    UnitToAttack.GetComponent<Archer>().goingToAttack = true;
                }
                if (UnitToAttack.GetComponent<CatapultScript>() != null)
                {
                    UnitToAttack.GetComponent<CatapultScript>().target = gameObject;
                }
            }
            else
            {
                agent.SetDestination(UnitToAttack.transform.position);
                attack = false;
            }
        }
        else
        {
            state = EnemyState.GoingToUnit;
            attack = false;
        }
    }

    GameObject NearestTownCenter()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Building");
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos)
        {
            if (go.name.Contains("Town"))
            {
                Vector3 diff = go.transform.position - position;
                // Squared distances keep the same order as real distances without a square root.
                // Only buildings whose name contains "Town" count, and null comes back when there
                // are none.
                float curDistance = diff.sqrMagnitude;
                if (curDistance < distance)
                {
                    closest = go;
                    distance = curDistance;
                }
            }
        }
        return closest;
    }

    GameObject NearestTag(string tag)
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag(tag);
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos)
        {
            Vector3 diff = go.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = go;
                distance = curDistance;
            }
        }
        return closest;
    }

    /// <summary>
    /// Like NearestTag, but skips capture points that already belong to the enemy side.
    /// </summary>
    GameObject NearestCap()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("CaptureObject");
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos)
        {
            if (go.GetComponent<CaptureScript>().isEnemyTerretory == false)
            {
                Vector3 diff = go.transform.position - position;
                float curDistance = diff.sqrMagnitude;
                if (curDistance < distance)
                {
                    closest = go;
                    distance = curDistance;
                }
            }
        }
        return closest;
    }

    /// <summary>
    /// Skips units whose health is zero or less, and returns null when no living unit exists.
    /// </summary>
    GameObject NearestKillableUnit()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Unit");
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos)
        {
            if(go.GetComponent<Unit>().health > 0)
            {
                Vector3 diff = go.transform.position - position;
                float curDistance = diff.sqrMagnitude;
                if (curDistance < distance)
                {
                    closest = go;
                    distance = curDistance;
                }
            }
        }
        return closest;
    }
}
