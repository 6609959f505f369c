using RenriNia;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class GetMousePos : MonoBehaviour
{
    public static GetMousePos MousePos;

    public GameObject[] Units;
    public bool CanPlaceMarker;
    public GameObject Marker;

    void Awake()
    {
        MousePos = this;
    }

    void Start()
    {
        Refresh();
    }

    // A right click on anything but an enemy moves the marker there.
    void Update()
    {
        RaycastHit hit;
        if (CanPlaceMarker && Input.GetMouseButton((int)MouseButtonDown.MBD_RIGHT)
            && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000) && hit.collider.tag != "Enemy")
        {
            if (GameObject.FindWithTag("Marker") != null)
            {
                Destroy(GameObject.FindWithTag("Marker"));
            }
            Instantiate(Marker, hit.point, Quaternion.identity).tag = "Marker";
        }
    }

    public void Refresh()
    {
        Units = GameObject.FindGameObjectsWithTag("Unit");
    }

    public int CountAllUnits()
    {
        int count = 0;
        foreach (GameObject g in Units)
        {
            if (g != null && g.activeInHierarchy && g.GetComponent<Unit>().health > 0)
            {
                count++;
            }
        }
        return count;
    }

    public void DeselectAllUnits()
    {
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Unit"))
        {
            if (g.GetComponent<CatapultScript>() != null)
            {
                g.GetComponent<CatapultScript>().Selected = false;
            }
            if (g.GetComponent<Knight>() != null)
            {
                g.GetComponent<Knight>().Selected = false;
            }
            if (g.GetComponent<Archer>() != null)
            {
                g.GetComponent<Archer>().Selected = false;
            }
            if (g.GetComponent<Villager>() != null)
            {
                g.GetComponent<Villager>().Selected = false;
            }
            if (g.GetComponent<IBoxSelectable>() != null)
            {
                g.GetComponent<IBoxSelectable>().selected = false;
            }
        }
    }
}
