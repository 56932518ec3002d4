// Stand-in for the Unity engine (not rebuilt here): Coroutine, the yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Only isDone exists here; Unity's AsyncOperation also has progress, priority,
		/// allowSceneActivation and a completed event.
		/// </summary>
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		readonly List<IEnumerator> stack = new List<IEnumerator>();
		object waitingOn;
		int yieldFrame, endOfFrameAt;
		double resumeAt;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.isLiveAndActive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			if (routine == null) throw new NullReferenceException("routine is null");
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			c.stack.Add(routine);
			EngineLoop.coroutines.Add(c);
			c.Run();
			return c;
		}

		internal void Stop()
		{
			done = true;
			EngineLoop.coroutines.Remove(this);
		}

		// Ready to go on in the coroutine phase (endOfFrame false) or at the end of the frame (true).
		internal bool IsReady(bool endOfFrame)
		{
			if (done) return false;
			if (waitingOn is WaitForEndOfFrame) return endOfFrame && EngineLoop.frame >= endOfFrameAt;
			if (endOfFrame || EngineLoop.frame <= yieldFrame) return false;
			switch (waitingOn)
			{
				case WaitForSeconds _: return Time.timeD >= resumeAt - 1e-6;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction cy: return !cy.keepWaiting;
				case Coroutine co: return co.done;
				default: return true;
			}
		}

		// Runs the coroutine up to its next wait; nested enumerators run inside it.
		internal void Run()
		{
			while (!done)
			{
				IEnumerator top = stack[stack.Count - 1];
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (done) return;
				if (!moved)
				{
					stack.RemoveAt(stack.Count - 1);
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y is CustomYieldInstruction cy) { if (!cy.keepWaiting) continue; }
				else if (y is IEnumerator nested) { stack.Add(nested); continue; }
				else if (y is Coroutine co && co.done) continue;
				waitingOn = y;
				yieldFrame = EngineLoop.frame;
				if (y is WaitForSeconds w) resumeAt = Time.timeD + w.seconds;
				if (y is WaitForEndOfFrame) endOfFrameAt = EngineLoop.inEndOfFrame ? EngineLoop.frame + 1 : EngineLoop.frame;
				return;
			}
		}
	}
}
