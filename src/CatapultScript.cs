/*
 * Drives a player-controlled catapult unit each frame. While selected, it picks an enemy target
 * from a right-click, turns toward that target, chases it until within range and then fires rocks
 * on a timed cycle. Fire locks shooting and starts the shoot animation, and Invoke calls later
 * spawn the rock and unlock shooting, so only one shot goes out per animation cycle. A tagged
 * "Marker" object acts as a move order: while one exists and the catapult is selected, any target
 * is dropped, and clicking an enemy removes the marker so the attack branch can run.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatapultScript : Unit
{
    private GetMousePos pos;

    public bool Selected = false;

    public float curSpeed;
    public float speed;
    Vector3 previousPos;

    public Animation anim;

    bool attacking;
    float rotation;

    public GameObject Rock;
    public Transform RockSpawn;

    bool canShoot = true;

    public float rotationSpeed;

    public GameObject rangeVis;

    public GameObject target;
    Camera Cam;

    RaycastHit hit;

    public float range;
    public bool enemyAttack;

    GameObject SelectedImage;

    public AudioClip cata;

    public override void Start()
    {
        base.Start();
        // GetMousePos on the main camera is refreshed here and again in OnDestroy, so it is told
        // whenever a catapult appears or goes away.
        pos = Camera.main.GetComponent<GetMousePos>();
        pos.Refresh();
        Selected = false;
        canShoot = true;
        Cam = Camera.main;
        health = maximumHealth;
        // The first Image among the children serves as the selection indicator and stays hidden
        // until the unit is selected.
        SelectedImage = GetComponentInChildren<Image>().gameObject;
        SelectedImage.active = false;
    }

    void OnDestroy()
    {
        pos.Refresh();
    }

    /// <summary>
    /// Acts only while the right mouse button is held over a collider tagged "Enemy". The marker is
    /// destroyed so that Update treats the new target as an attack order instead of a move order.
    /// </summary>
    void DetectEnemies()
    {
        Ray ray = Cam.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit, 1000))
        {
            if (hit.collider.tag == "Enemy" && Input.GetMouseButton(1))
            {
                MarkerPos = hit.point;
                agent.destination = hit.collider.transform.position;
                target = hit.collider.gameObject;

                if (GameObject.FindWithTag("Marker") != null)
                {
                    Destroy(GameObject.FindWithTag("Marker").gameObject);
                }
            }
        }
    }

    void RotateTowardsEnemy()
    {
        if (target != null)
        {
            Vector3 targetDir = target.transform.position - transform.position;

            // Vector3.RotateTowards takes this step in radians, so rotationSpeed is a turn rate in
            // radians per second. Zeroing the X angle afterwards keeps the catapult level when the
            // target sits higher or lower.
            float step = rotationSpeed * Time.deltaTime;

            Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);

            Debug.DrawRay(transform.position, newDir, Color.red);

            transform.rotation = Quaternion.LookRotation(newDir);
            transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, transform.localEulerAngles.z);
        }
    }

    void Update()
    {
        CheckIfHasSameDes(agent.destination, this.gameObject.name);

        if (health <= 0)
        {
            Destroy(gameObject);
        }

        // enemyAttack is true only while the targeted enemy is itself attacking this catapult and
        // stands closer than 3 units. Fire reads it to decide whether to schedule Damage.
        if (target != null && target.GetComponent<EnemyScript>()?.UnitToAttack == this.gameObject)
        {
            float dist = Vector3.Distance(transform.position, target.transform.position);
            if (dist < 3f)
            {
                enemyAttack = true;
            }
            else
            {
                enemyAttack = false;
            }
        }

        // Launch pitch falls as the target gets farther away. At distance 10 the X angle is 13 - 8
        // = 5 degrees, and with no target DistanceToTarget returns 0, so the angle rests at 13.
        RockSpawn.transform.localEulerAngles = new Vector3(13 - 0.8f * DistanceToTarget(), RockSpawn.transform.localEulerAngles.y, RockSpawn.transform.localEulerAngles.z);

        Vector3 curMove = transform.position - previousPos;
        curSpeed = curMove.magnitude / Time.deltaTime;
        previousPos = transform.position;

        if (!attacking)
        {
            anim.Stop();
        }
        else
        {
            anim.clip = anim.GetClip("Shoot");
            anim.Play();
        }

        if (Input.GetKeyDown(KeyCode.Space) && canShoot == true)
        {
            Fire();
        }

        if (target != null)
        {
            RotateTowardsEnemy();
        }

        if (Selected)
        {
            SelectedImage.active = true;
            if (health > 0)
            {
                MoveToMarker();
            }
            DetectEnemies();       
        }
        else
        {
            SelectedImage.active = false;
        }
    

        // There are three cases. With no marker, the catapult fires when within range or else
        // drives toward the target. With a marker while selected, the target is cleared. With a
        // marker while unselected, it keeps chasing the target.
        if(target != null)
        {
            Debug.DrawLine(RockSpawn.transform.position, target.transform.position, Color.blue);
            if(GameObject.FindWithTag("Marker") == null)
            {
                float dist = Vector3.Distance(transform.position, target.transform.position);

                if (dist <= range)
                {
                    TriggerFire();
                }
                else
                {
                    agent.destination = target.transform.position;
                }
            }
            else if(GameObject.FindWithTag("Marker") != null && Selected)
            {
                Debug.Log("Stop Attack");
                target = null;
            }
            else
            {
                agent.destination = target.transform.position;
            }
        }
    }

    float DistanceToTarget()
    {
        if(target != null)
        {
            return Vector3.Distance(transform.position, target.transform.position);
        }
        return 0;
    }

    public void TriggerFire()
    {
        if (canShoot == true)
        {
            Fire();
        }
    }

    void stopAttack()
    {
        attacking = false;
        canShoot = true;
    }

    /// <summary>
    /// canShoot stays false until stopAttack runs at the animation clip length minus 0.1 seconds,
    /// so TriggerFire and the Space key are ignored until then. The rock itself leaves 0.1 seconds
    /// after the call.
    /// </summary>
    void Fire()
    {
        canShoot = false;
        attacking = true; 
        src.clip = cata;
        src.Play();

        Invoke("FireRock", 0.1f);
        Invoke("stopAttack", anim.clip.length - 0.1f);

        if (enemyAttack)
        {
            Invoke("Damage", 1f);
        }
    }

    void FireRock()
    {
        Instantiate(Rock, RockSpawn.transform.position, RockSpawn.transform.rotation);       
    }

    void OnMouseDown()
    {
        GetMousePos.MousePos.DeselectAllUnits();
        if (GameObject.FindWithTag("Marker") != null)
        {
            Destroy(GameObject.FindWithTag("Marker"));
        }
        GetMousePos.MousePos.CanPlaceMarker = true;
        UIController.controller.DisableAll();
        UIController.controller.Enable("Cata");
        UIController.controller.ReturnUIObject("Cata").GetComponent<CatapultControls>().myPult = GetComponent<CatapultScript>();
        // Selected is set 0.1 seconds later, so the Update calls right after this click still run
        // with the catapult unselected.
        Invoke("SetSelected", 0.1f);
        UIController.controller.InfoTitle.text = "Catapult";
        UIController.controller.InfoText.text = "A catapult is very effective at medium range. Deals 20 damage.";
    }

    /// <summary>
    /// Unlike OnMouseDown, this selects at once, does not deselect other units or remove the
    /// marker, and does not link the catapult panel to this unit.
    /// </summary>
    public void MultipleSelect()
    {
        Selected = true;
        GetMousePos.MousePos.CanPlaceMarker = true;
        UIController.controller.DisableAll();
        UIController.controller.Enable("Cata");
        UIController.controller.InfoTitle.text = "Catapult";
        UIController.controller.InfoText.text = "A catapult is very effective at medium range. Deals 20 damage.";
    }

    void SetSelected()
    {
        Selected = true;
    }
}
