using UnityEngine;

public class CaptureScript : MonoBehaviour
{
    public bool isEnemyTerretory = true;
    public int players;
    public int enemies;

    void OnTriggerEnter(Collider col)
    {
        Count(col, 1);
    }

    void OnTriggerExit(Collider col)
    {
        Count(col, -1);
    }

    void Count(Collider col, int n)
    {
        if (col.tag == "Unit")
        {
            players += n;
        }
        if (col.tag == "Enemy")
        {
            enemies += n;
        }
    }

    // The point passes to the side that outnumbers the other inside it.
    void Update()
    {
        if (enemies > players)
        {
            isEnemyTerretory = true;
        }
        else if (players > enemies)
        {
            isEnemyTerretory = false;
        }
    }
}
