/*
 * Sets this object's material render queue to queueOrder once, at Start.
 */
using UnityEngine;

public class SortingOrderScript : MonoBehaviour
{
    public int queueOrder;

    void Start()
    {
        // Reading renderer.material gives this renderer its own material instance, so other
        // renderers sharing the material are unaffected.
        renderer.material.renderQueue = queueOrder;

    }
}
