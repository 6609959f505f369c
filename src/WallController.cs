/*
 * Shows or hides the archer on this wall to match archerIsInside, and opens the wall UI when the
 * wall is clicked. The click hands this wall to that UI, which can later call Respawn. Respawn
 * re-enables the Archer on the stored me object and then clears it.
 */
using UnityEngine;

public class WallController :MonoBehaviour
{
    public bool archerIsActive;
    public bool archerIsInside;
    GameObject archerOnTop;
    public GameObject me;

    // Start is called before the first frame update
    void Start()
    {
        archerIsActive = false;
        // Uses the first Archer found on this object or its children.
        archerOnTop = GetComponentInChildren<Archer>().gameObject;

    }

    // Update is called once per frame
    void Update()
    {
        archerOnTop.active = archerIsActive;
        // The child's active state lags archerIsInside by one frame, because the flag is copied
        // only after it has been applied.
        archerIsActive = archerIsInside;
    }

    void OnMouseDown()
    {
        GetMousePos.MousePos.CanPlaceMarker = true;
        UIController.controller.Enable("Wall");
        // Stores this wall on the panel so its button acts on this wall.
        UIController.controller.ReturnUIObject("Wall").GetComponentInChildren<WallUI>().building = gameObject;
    }

    public void EnableShooting()
    {
        archerOnTop.GetComponent<Archer>().canAttack = true;
    }

    public void Respawn()
    {
        me.GetComponent<Archer>().Reanable();
        me = null;
    }

    GameObject FindClosestArcher()
    {
        var gos = GameObject.FindGameObjectsWithTag("Unit");
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos)
        {
            Vector3 diff = go.transform.position - position;
            // Squared distance keeps the same order without a square root, e.g. 9 < 16 just as 3 <
            // 4.
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = go;
                distance = curDistance;
            }
        }
        return closest;
    }
}
