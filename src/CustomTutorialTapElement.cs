using UnityEngine;

/// <summary>
/// Names the object a tutorial step highlights for this visualization, instead of the
/// visualization itself.
/// </summary>
public class CustomTutorialTapElement : MonoBehaviour
{
    public GameObject customElementReference;
}
