/*
 * A box-selection tool uses this contract to flag objects as selected or pre-selected and to find
 * where they are.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions {
    public interface IBoxSelectable {
        bool selected
        {
            get;
            set;
        }

        bool preSelected
        {
            get;
            set;
        }

        Transform transform
        {
            get;
        }
    }
}
