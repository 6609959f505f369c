using UnityEngine;

public class LoadingScript : MonoBehaviour
{
    // The scene that the loading screen goes on to.
    public static int scene;
}
