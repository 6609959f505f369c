using UnityEngine;

public class Unit : MonoBehaviour
{
    public float health;
    public float maximumHealth;
    public NavMeshAgent agent;
    public Vector3 MarkerPos;
    public AudioSource src;
    public AudioClip[] clips;

    // Knights, archers and villagers: what one hit deals, how far it reaches, and the time between hits.
    public float damage;
    public float reach;
    public float reload;
    bool canHit = true;

    public virtual void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        src = GetComponent<AudioSource>();
        health = maximumHealth;
    }

    void OnDestroy()
    {
        GetMousePos.MousePos.Refresh();
    }

    // Units sent to one destination do not stand in one spot.
    public void CheckIfHasSameDes(Vector3 des, string name)
    {
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Unit"))
        {
            if (g.name != name && g.GetComponent<NavMeshAgent>().destination == des)
            {
                agent.destination = des + new Vector3(1.5f, 0, 0);
            }
        }
    }

    public void PlayRandomSound()
    {
        src.clip = clips[Random.Range(0, clips.Length)];
        src.Play();
    }

    public void ToggleRender(bool show)
    {
        GetComponent<Renderer>().enabled = show;
    }

    // A knight's, archer's or villager's frame: it dies at 0 health, drives to the marker while
    // selected, and fights its target, closing in on it while chase is on.
    protected void Act(bool selected, GameObject target, bool chase)
    {
        if (health <= 0)
        {
            Destroy(gameObject);
        }

        if (selected)
        {
            MoveToMarker();
        }

        CheckIfHasSameDes(agent.destination, gameObject.name);

        if (target != null)
        {
            transform.rotation = Quaternion.LookRotation(target.transform.position - transform.position);
            Hit(target);
            if (chase && Vector3.Distance(transform.position, target.transform.position) > reach)
            {
                agent.SetDestination(target.transform.position);
            }
        }
    }

    protected void MoveToMarker()
    {
        if (GameObject.FindWithTag("Marker") != null)
        {
            GameObject g = GameObject.FindWithTag("Marker");
            MarkerPos = g.transform.position;
            agent.SetDestination(MarkerPos);
        }
        else
        {
            agent.SetDestination(transform.position);
        }
    }

    // One hit when the reload allows; the enemy that strikes this unit from close by hits back.
    protected void Hit(GameObject target)
    {
        if (canHit && target != null && Vector3.Distance(transform.position, target.transform.position) <= reach)
        {
            canHit = false;
            EnemyScript enemy = target.GetComponent<EnemyScript>();
            enemy.health -= damage;
            if (enemy.health > 0 && enemy.UnitToAttack == gameObject && Vector3.Distance(transform.position, target.transform.position) < 3f)
            {
                Invoke("Damage", 1f);
            }
            Invoke("Reload", reload);
        }
    }

    void Reload()
    {
        canHit = true;
    }

    protected void Damage()
    {
        float damage = Random.Range(15, 26);
        health = health - damage;
        PlayRandomSound();
    }

    // The panel, title and text that selecting this unit opens.
    protected void Select(string panel, string text)
    {
        GetMousePos.MousePos.CanPlaceMarker = true;
        UIController.controller.DisableAll();
        UIController.controller.Enable(panel);
        UIController.controller.InfoTitle.text = panel;
        UIController.controller.InfoText.text = text;
    }
}
