using UnityEngine;

public class TrapScript : MonoBehaviour
{
    // 100 when the trap is ready.
    public float state;
    public Animator anim;
}
