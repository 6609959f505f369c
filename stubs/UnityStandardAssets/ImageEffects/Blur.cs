// Stand-in for the Standard Assets' Blur screen effect: there is no renderer, its enabled flag is all there is.
namespace UnityStandardAssets.ImageEffects
{
    public class Blur : UnityEngine.MonoBehaviour
    {
    }
}
