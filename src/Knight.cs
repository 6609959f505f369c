using UnityEngine;

public class Knight : Unit
{
    public bool Selected = false;
    public GameObject target;
    public bool goingToAttack;

    void Update()
    {
        if (target == null)
        {
            goingToAttack = false;
        }
        Act(Selected, target, goingToAttack);
    }

    public void TriggerAttack()
    {
        Hit(target);
    }

    public void MultipleSelect()
    {
        Selected = true;
        Select("Knight", "A knight is strong in close combat.");
    }
}
