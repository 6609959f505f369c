using UnityEngine;

public class WallHealth : MonoBehaviour
{
    public float hp;
    public GameObject parent;

    // Start is called before the first frame update
    void Start()
    {
        hp = 100;
    }

    // Update is called once per frame
    void Update()
    {
        if (hp <= 0)
        {
            if (transform.parent == null)
            {
                Destroy(gameObject);
            }
            else
            {
                // Destroys the parent when one exists, taking the whole wall object with it.
                Destroy(transform.parent.gameObject);
            }
        }
    }
}
