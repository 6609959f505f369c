/*
 * Adds gathered resources to the shared resource counts once per second, based on the number of
 * villagers assigned to this building. Clicking the building opens the matching villager panel.
 * Villagers inside the building are found by scanning units, and minusVillager sends the closest
 * one back out and lowers the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GatherBuilding : MonoBehaviour
{
    public enum ResourceType
    {
        Food,
        Stone,
        Wood
    }

    public ResourceType ResourceToGather;
    public BuildingType Building;

    public int villagers;
    public float Rpm;
    public float gatherRate;
    public float respersecf;

    public GameObject myUI;

    // Start is called before the first frame update
    IEnumerator Start()
    {
        // Each pass recomputes the rate from the current villagers, waits a second, adds the
        // amount and starts a new coroutine, so a change to villagers takes effect on the next
        // second. For example, 3 villagers give 200 * 3 * 0.1 = 60 per minute, which is 1 per
        // second.
        gatherRate = 0.1f;
        Rpm = 200 * villagers * gatherRate; //Resources gathered every minute, we need this value every second
        respersecf = Rpm / 60; //here is where the conversion takes place
        yield return new WaitForSeconds(1f);
        AddResource(respersecf); //add resources every 1 second
        StartCoroutine(Start());
    }

    void OnMouseDown()
    {
        gameObject.layer = LayerMask.NameToLayer("Default");
        Debug.Log("Click");

        // Building types other than Mine, Lumbercamp and Mill get only the layer change and the
        // log line.
        switch(Building)
        {
            case BuildingType.Mine:
                // Both the shared SpawnVillager.core and the SpawnVillager inside the opened panel
                // are pointed at this building.
                SpawnVillager.core.building = gameObject;
                UIController.controller.DisableAll();
                UIController.controller.Enable("Mine");
                myUI = UIController.controller.ReturnUIObject("Mine");
                myUI.GetComponentInChildren<SpawnVillager>().building = gameObject;
                break;

            case BuildingType.Lumbercamp:
                SpawnVillager.core.building = gameObject;
                UIController.controller.DisableAll();
                UIController.controller.Enable("Lumber");
                myUI = UIController.controller.ReturnUIObject("Lumber");
                myUI.GetComponentInChildren<SpawnVillager>().building = gameObject;
                break;

            case BuildingType.Mill:
                SpawnVillager.core.building = gameObject;
                UIController.controller.DisableAll();
                UIController.controller.Enable("Mill");
                myUI = UIController.controller.ReturnUIObject("Mill");
                myUI.GetComponentInChildren<SpawnVillager>().building = gameObject;
                break;
        }
    }

    public void Test()
    {
        Debug.Log("Test");
        if (FindClosestWorking() == null)
        {
            return;
        }
        villagers -= 1;

        FindClosestWorking().GetComponent<Renderer>().enabled = true;
        FindClosestWorking().GetComponent<Collider>().enabled = true;
        FindClosestWorking().GetComponent<Villager>().gathering = false;
    }

    void AddResource(float f)
    {
        int cast = Mathf.RoundToInt(f);
        // Rounding alone would drop small rates to nothing. With 1 villager the rate is 20 per
        // minute, about 0.33 per second, which rounds to 0 and is raised to 1. With no villagers,
        // nothing is added.
        if(cast == 0 && villagers >= 1)
        {
            cast = 1;
        }
        // Resources slot 0 holds food, slot 1 stone and slot 2 wood.
        switch (ResourceToGather)
        {
            case ResourceType.Food:
                UIController.controller.Resources[0] += cast;
                break;

            case ResourceType.Stone:
                UIController.controller.Resources[1] += cast;
                break;

            case ResourceType.Wood:
                UIController.controller.Resources[2] += cast;
                break;
        }
    }

    public void minusVillager()
    {
        GameObject g = FindClosestWorking();

        // Only a villager whose isInGatherBuilding flag is set is released, so the count is not
        // lowered when no villager is inside.
        if (g != null && g.GetComponent<Villager>() != null && g.GetComponent<Villager>().isInGatherBuilding == true)
        {
            villagers -= 1;

            g.GetComponent<Villager>().isInGatherBuilding = false;

            g.GetComponent<Villager>().ToggleRender(true);
            g.GetComponent<Collider>().enabled = true;
        }
    }

    GameObject FindClosestWorking()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Unit");
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos)
        {
            if(go.GetComponent<Villager>() != null)
            {
                // Only villagers that are inside a gather building and assigned to this one are
                // considered. The closest is picked by squared distance, or null comes back when
                // none match.
                if (go.GetComponent<Villager>().isInGatherBuilding && go.GetComponent<Villager>().building == gameObject)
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
        }
        return closest;
    }
}
