using UnityEngine;

/// <summary>
/// Gives access to the scene's single T. It is looked up once, and again after that one was
/// destroyed.
/// </summary>
public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
{
    private static T _instance;

    public static T get
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    internal virtual void OnApplicationQuit()
    {
    }
}
