using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public static UIController controller;

    public GameObject[] Panels;
    public Text InfoTitle;
    public Text InfoText;
    // Food, stone, wood.
    public int[] Resources = new int[3];

    void Awake()
    {
        controller = this;
    }

    // The panels may begin active, so that their scripts wake.
    void Start()
    {
        DisableAll();
    }

    public void DisableAll()
    {
        foreach (GameObject panel in Panels)
        {
            panel.SetActive(false);
        }
    }

    public void Enable(string name)
    {
        ReturnUIObject(name).SetActive(true);
    }

    public GameObject ReturnUIObject(string name)
    {
        foreach (GameObject panel in Panels)
        {
            if (panel.name == name)
            {
                return panel;
            }
        }
        return null;
    }
}
