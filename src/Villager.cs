using UnityEngine;

public class Villager : Unit
{
    public bool Selected = false;
    public GameObject target;
    public bool goingToAttack;
    public bool isInGatherBuilding;
    public GameObject building;

    // The older name of isInGatherBuilding.
    public bool gathering
    {
        get { return isInGatherBuilding; }
        set { isInGatherBuilding = value; }
    }

    void Update()
    {
        if (target == null)
        {
            goingToAttack = false;
        }
        Act(Selected && !isInGatherBuilding, target, goingToAttack);
    }

    public void TriggerAttack()
    {
        Hit(target);
    }

    public void MultipleSelect()
    {
        Selected = true;
        Select("Villager", "A villager gathers resources in a mine, a lumber camp or a mill.");
    }
}
