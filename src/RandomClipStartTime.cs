/*
 * An empty state machine behaviour; attaching it adds no logic.
 */
using UnityEngine;

public class RandomClipStartTime : StateMachineBehaviour {
}
