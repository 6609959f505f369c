/*
 * Turns this object toward target by at most speed radians per second. The X Euler angle is zeroed
 * so the object only yaws and never tilts.
 */
using UnityEngine;

public class CubeRotation : MonoBehaviour
{
    public Transform target;
    public float speed;

    void Update()
    {
        Vector3 targetDir = target.position - transform.position;

        float step = speed * Time.deltaTime;

        Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);

        Debug.DrawRay(transform.position, newDir, Color.red);

        transform.rotation = Quaternion.LookRotation(newDir);
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, transform.localEulerAngles.z);
    }
}
