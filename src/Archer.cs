using UnityEngine;
using UnityEngine.UI.Extensions;

public class Archer : Unit
{
    public bool Selected = false;
    public GameObject target;
    public bool goingToAttack;
    public bool canAttack;

    void Update()
    {
        if (target == null)
        {
            goingToAttack = false;
        }
        if (!goingToAttack)
        {
            target = NearestEnemy();
        }
        Act(Selected, canAttack ? target : null, goingToAttack);
    }

    GameObject NearestEnemy()
    {
        GameObject closest = null;
        float distance = reach;
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            float d = Vector3.Distance(transform.position, go.transform.position);
            if (d <= distance && go.GetComponent<EnemyScript>() != null && go.GetComponent<EnemyScript>().health > 0)
            {
                closest = go;
                distance = d;
            }
        }
        return closest;
    }

    // A selected archer that reaches an empty wall goes inside; the wall's own archer shoots instead.
    void OnTriggerEnter(Collider col)
    {
        WallController wall = col.GetComponent<WallController>();
        if (Selected && wall != null && !wall.archerIsInside)
        {
            Selected = false;
            GetComponent<IBoxSelectable>().selected = false;
            canAttack = false;
            ToggleRender(false);
            GetComponent<Collider>().enabled = false;
            agent.SetDestination(transform.position);
            wall.archerIsInside = true;
            wall.me = gameObject;
            wall.EnableShooting();
        }
    }

    public void Reanable()
    {
        canAttack = true;
        ToggleRender(true);
        GetComponent<Collider>().enabled = true;
    }

    public void MultipleSelect()
    {
        Selected = true;
        Select("Archer", "An archer shoots the nearest enemy in range, and can man a wall.");
    }
}
