/*
 * Base for tap handlers that Unity calls on press and release over this object's collider.
 */
using UnityEngine;

namespace Gameplay.TapEvents
{
    public abstract class TapTo : MonoBehaviour
    {
        abstract public void OnMouseDown();
        abstract public void OnMouseUp();
    }
}
