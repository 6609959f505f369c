// Stand-in for Unity's SceneManager: there are no scene files, so loading a scene ends the open one
// and records the build index asked for; the host reads it.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static int loadedScene = -1;

        public static void LoadScene(int sceneBuildIndex)
        {
            loadedScene = sceneBuildIndex;
            foreach (GameObject g in Host.roots.ToArray())
            {
                Object.Destroy(g);
            }
        }
    }
}
