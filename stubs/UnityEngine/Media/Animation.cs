// Stand-in for the Unity engine (not rebuilt here): Animator/Animation keep their parameters and played states; nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		// Settable in the stand-in only.
		public float length { get; set; } = 1f;
	}

	public struct AnimatorClipInfo
	{
		internal AnimatorClipInfo(AnimationClip clip) { this.clip = clip; }

		public AnimationClip clip { get; }
	}

	public struct AnimatorStateInfo { }

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
	}

	public class Animator : Behaviour
	{
		readonly HashSet<string> triggers = new HashSet<string>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		readonly Dictionary<int, AnimationClip> clips = new Dictionary<int, AnimationClip>();

		// Stand-in only: the state last passed to Play, and its layer and time.
		public string lastPlayedState { get; private set; }
		public int lastPlayedLayer { get; private set; }
		public float lastPlayedTime { get; private set; }

		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		// Stand-in only: whether the trigger is set (nothing consumes it here).
		public bool GetTrigger(string name) { return triggers.Contains(name); }

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { return layerWeights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1f : 0f; }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			lastPlayedState = stateName;
			lastPlayedLayer = layer;
			lastPlayedTime = normalizedTime;
		}

		// One clip per layer, 1 s long, named after the layer unless a test sets it with SetClip.
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			if (!clips.TryGetValue(layerIndex, out AnimationClip clip))
				clips[layerIndex] = clip = new AnimationClip { name = "Layer" + layerIndex };
			return new[] { new AnimatorClipInfo(clip) };
		}

		// Stand-in only: the clip a layer reports as playing.
		public void SetClip(int layerIndex, AnimationClip clip) { clips[layerIndex] = clip; }
	}

	public class Animation : Behaviour
	{
		string playing;

		// True from the first Play on (clips have no length here).
		public bool isPlaying { get { return playing != null; } }
		public bool IsPlaying(string name) { return playing == name; }

		public bool Play() { playing = ""; return true; }
		public bool Play(string animation) { playing = animation; return true; }
	}
}
