/*
 * Keeps this object alive across scene loads instead of destroying it.
 */
using UnityEngine;

namespace Gameplay 
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
