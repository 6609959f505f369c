/*
 * Drives a UI button that fires every catapult listed in GetMousePos.MousePos.Units. Each frame
 * the Button component is enabled only if that list holds at least one catapult. Fire calls
 * TriggerFire on each one, and those still cooling down ignore the call.
 */
using UnityEngine;
using UnityEngine.UI;

public class FireCataplults : MonoBehaviour
{
    public bool catapult;

    // Start is called before the first frame update
    void Start()
    {
        catapult = false;
    }

    // Update is called once per frame
    void Update()
    {
        catapult = false;
        foreach (GameObject g in GetMousePos.MousePos.Units)
        {
            if (g.GetComponent<CatapultScript>() != null)
            {
                catapult = true;
            }
        }

        GetComponent<Button>().enabled = catapult;
    }

    public void Fire()
    {
        foreach (GameObject g in GetMousePos.MousePos.Units)
        {
            if (g.GetComponent<CatapultScript>() != null)
            {
                g.GetComponent<CatapultScript>().TriggerFire();
            }
        }
    }
}
