using UnityEngine;

/// <summary>
/// Placeholder that marks where a prefab is injected; only named by TitleStateCommonConnector.
/// </summary>
public class InjectPrefab : MonoBehaviour
{
}
