// Stand-in for Unity's physics and camera: box colliders (a size around the object's position),
// Physics.Raycast, and a Camera that looks straight down, so screen point (x, y) is ground (x, z).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position, reach = (size + other.size) / 2;
            return System.Math.Abs(d.x) <= reach.x && System.Math.Abs(d.y) <= reach.y && System.Math.Abs(d.z) <= reach.z;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        // The nearest enabled collider of an active object that the ray meets.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit { distance = maxDistance };
            foreach (Collider c in Host.Colliders())
            {
                Vector3 low = c.transform.position - c.size / 2, high = c.transform.position + c.size / 2;
                // near starts at 0, so a box that holds the ray's origin is hit at distance 0;
                // Unity's Raycast does not report a collider the ray starts inside.
                float near = 0, far = hit.distance;
                for (int i = 0; i < 3; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (System.Math.Abs(d) < 1e-8f)
                    {
                        near = o < low[i] || o > high[i] ? far + 1 : near;
                    }
                    else
                    {
                        float t1 = (low[i] - o) / d, t2 = (high[i] - o) / d;
                        near = System.Math.Max(near, System.Math.Min(t1, t2));
                        far = System.Math.Min(far, System.Math.Max(t1, t2));
                    }
                }
                if (near <= far && (hit.collider is null || near < hit.distance))
                {
                    hit = new RaycastHit { point = ray.origin + ray.direction * near, collider = c, distance = near };
                }
            }
            return !(hit.collider is null);
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, 500, position.y), new Vector3(0, -1, 0));
    }
}
