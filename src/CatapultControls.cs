using UnityEngine;

public class CatapultControls : MonoBehaviour
{
    public CatapultScript myPult;
}
