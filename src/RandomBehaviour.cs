/*
 * On entering a state or sub-state machine, sets the animator's RandomNumber integer to a value
 * from 0 to statesCount - 1; with the default of 1 it is always 0.
 */
using UnityEngine;

public class RandomBehaviour : StateMachineBehaviour {

	private string parameterName = "RandomNumber";
	public int statesCount = 1;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		TakeAction (animator);
	}
	// Alternative if you need work with state machines
	public override void OnStateMachineEnter (Animator animator, int stateMachinePathHash) {
		TakeAction (animator);
	}

	void TakeAction (Animator animator) {
		animator.SetInteger (parameterName, Random.Range (0, statesCount));
	}
}
