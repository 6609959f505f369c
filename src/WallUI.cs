using UnityEngine;

public class WallUI : MonoBehaviour
{
    public GameObject building;

    //Interacts with UI button
    public void SpawnArcher()
    {
        Debug.Log("Click");
        //Spawns the Archer at the Wall
        if (building.GetComponent<WallController>().archerIsInside)
        {
            building.GetComponent<WallController>().archerIsInside = false;
            building.GetComponent<WallController>().Respawn();
        }
    }
}
