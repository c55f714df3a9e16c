/*
 * When the animator enters this state, the object's ClickConversation is told to deactivate its
 * animation.
 */
using UnityEngine;

public class SMBFinishInteractAction : StateMachineBehaviour {

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
		animator.GetComponent<ClickConversation> ().DeactiveAnimation ();
	}
}
