/*
 * Caches the Animator on the object tagged PanelAchievements at Awake, so that object must be
 * active in the scene.
 */
using UnityEngine;

namespace Gameplay
{
    public class GameManager : MonoBehaviour
    {
        [SerializeField] private UnityEngine.UI.Text _text;

        private Animator _panelAnimator;

        private void Awake()
        {
            _panelAnimator = GameObject.FindGameObjectWithTag("PanelAchievements").GetComponent<Animator>();
        }
    }
}
