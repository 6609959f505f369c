// Stand-in for the UI Extensions package's SelectionBox: a rectangle dragged on the screen selects
// each IBoxSelectable behaviour whose position lies inside it and deselects the others.
using System.Linq;

namespace UnityEngine.UI.Extensions
{
    public class SelectionBox : MonoBehaviour
    {
        public void Drag(Vector3 from, Vector3 to)
        {
            foreach (IBoxSelectable s in Host.Objects().SelectMany(g => g.GetComponents<IBoxSelectable>()))
            {
                Vector3 p = s.transform.position;
                s.selected = p.x >= System.Math.Min(from.x, to.x) && p.x <= System.Math.Max(from.x, to.x)
                    && p.z >= System.Math.Min(from.y, to.y) && p.z <= System.Math.Max(from.y, to.y);
            }
        }
    }
}
