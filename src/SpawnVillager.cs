using UnityEngine;

public class SpawnVillager : MonoBehaviour
{
    public static SpawnVillager core;

    public GameObject building;

    void Awake()
    {
        core = this;
    }

    // Button: the closest villager that is not inside yet goes into the building.
    public void Spawn()
    {
        GameObject closest = null;
        float distance = Mathf.Infinity;
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Unit"))
        {
            float d = (go.transform.position - building.transform.position).sqrMagnitude;
            if (d < distance && go.GetComponent<Villager>() != null && !go.GetComponent<Villager>().isInGatherBuilding)
            {
                closest = go;
                distance = d;
            }
        }

        if (closest != null)
        {
            Villager villager = closest.GetComponent<Villager>();
            villager.isInGatherBuilding = true;
            villager.building = building;
            villager.ToggleRender(false);
            closest.GetComponent<Collider>().enabled = false;
            closest.transform.position = building.transform.position;
            villager.agent.SetDestination(building.transform.position);
            building.GetComponent<GatherBuilding>().villagers += 1;
        }
    }

    // Button: a villager comes out.
    public void Remove()
    {
        building.GetComponent<GatherBuilding>().minusVillager();
    }
}
