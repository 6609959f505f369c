/*
 * Switches between scene cameras from the number keys. Keys 1–5 activate Cams[0]–Cams[4], and key
 * 6 activates followCam. DisableAll runs before each switch, turning off every entry in Cams and
 * followCam, so exactly one camera ends up active. Cams needs at least five entries for keys 1–5
 * to work.
 */
using UnityEngine;

public class CinematicControl : MonoBehaviour
{
    public GameObject[] Cams;
    public GameObject followCam;

    // Start is called before the first frame update
    void Start()
    {
        // Only the follow camera is forced off here; the entries in Cams keep their scene state
        // until a key is pressed.
        followCam.SetActive(false);
    }

    void DisableAll()
    {
        for(int i = 0; i < Cams.Length; i++)
        {
            Cams[i].active = false;
        }
        followCam.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            DisableAll();
            Cams[0].active = true;
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            DisableAll();
            Cams[1].active = true;
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            DisableAll();
            Cams[2].active = true;
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            DisableAll();
            Cams[3].active = true;
        }

        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            DisableAll();
            Cams[4].active = true;
        }

        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            DisableAll();
            followCam.SetActive(true);
        }
    }
}
