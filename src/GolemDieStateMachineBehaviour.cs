/*
 * Hides the animator's parent object, with its children, when this animator state is exited.
 */
using UnityEngine;

public class GolemDieStateMachineBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.transform.parent.gameObject.SetActive(false);
    }
}
