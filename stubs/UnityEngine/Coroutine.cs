// Stand-in for Unity's coroutines and their yield instructions, stepped by the engine's frame loop
// in simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase
		{
			Update,
			FixedUpdate,
			EndOfFrame
		}

		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		private readonly IEnumerator routine;
		private readonly List<Coroutine> waiters = new List<Coroutine>();
		private object waitingFor;
		private int yieldFrame;
		private float resumeTime;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		internal bool Wraps(IEnumerator other)
		{
			return ReferenceEquals(routine, other);
		}

		internal void Stop()
		{
			finished = true;
			owner.coroutines.Remove(this);
		}

		internal void MoveNext()
		{
			if (finished)
			{
				return;
			}
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (finished)
			{
				return;
			}
			if (!more)
			{
				Stop();
				foreach (Coroutine waiter in waiters.ToArray())
				{
					waiter.MoveNext();
				}
				return;
			}

			waitingFor = routine.Current;
			yieldFrame = Time.frameCount;
			WaitForSeconds wait = waitingFor as WaitForSeconds;
			if (wait != null)
			{
				resumeTime = Time.time + wait.seconds;
			}
			IEnumerator nested = waitingFor as IEnumerator;
			if (nested != null)
			{
				waitingFor = owner.StartCoroutine(nested);
			}
			Coroutine other = waitingFor as Coroutine;
			if (other != null)
			{
				if (other.finished)
				{
					waitingFor = null;
				}
				else
				{
					other.waiters.Add(this);
				}
			}
		}

		internal void Tick(Phase phase)
		{
			if (finished || waitingFor is Coroutine)
			{
				return;
			}
			switch (phase)
			{
				case Phase.EndOfFrame:
					if (waitingFor is WaitForEndOfFrame)
					{
						MoveNext();
					}
					break;
				case Phase.FixedUpdate:
					if (waitingFor is WaitForFixedUpdate && Time.frameCount > yieldFrame)
					{
						MoveNext();
					}
					break;
				default:
					if (waitingFor is WaitForEndOfFrame || waitingFor is WaitForFixedUpdate || Time.frameCount <= yieldFrame)
					{
						break;
					}
					// Any other yielded value, such as an AsyncOperation, is treated like null
					// here and resumes on the next frame's Update; Unity would wait until such an
					// operation is done.
					if (!(waitingFor is WaitForSeconds) || Time.time >= resumeTime)
					{
						MoveNext();
					}
					break;
			}
		}
	}
}
