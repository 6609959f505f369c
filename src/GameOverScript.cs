using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverScript : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if(Input.anyKeyDown)
        {
            LoadingScript.scene = 0;
            SceneManager.LoadScene(2);
        }
    }
}
