// Stand-in for Unity's coroutine types (engine not rebuilt): Coroutine, WaitForSeconds (scaled), WaitForSecondsRealtime.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class WaitForSeconds
	{
		internal float mSeconds;

		public WaitForSeconds(float aSeconds) { mSeconds = aSeconds; }
	}

	// Yielded like a nested IEnumerator: the coroutine waits while keepWaiting is true.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float mSeconds;
		float mUntil = -1f;

		public WaitForSecondsRealtime(float aTime) { mSeconds = aTime; }

		// Counted from the first check, i.e. from the moment it is yielded.
		public override bool keepWaiting
		{
			get
			{
				if (mUntil < 0f) mUntil = Time.realtimeSinceStartup + mSeconds;
				if (Time.realtimeSinceStartup < mUntil) return true;
				mUntil = -1f;
				return false;
			}
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour mOwner;
		internal string mName;
		internal bool mDone;
		// Nested IEnumerators (yield return SomeRoutine()) run inside this coroutine.
		List<IEnumerator> mStack = new List<IEnumerator>();
		object mWait;
		float mResumeTime;
		int mLastStepFrame;

		internal Coroutine(MonoBehaviour anOwner, IEnumerator aRoutine, string aName)
		{
			mOwner = anOwner;
			mName = aName;
			mStack.Add(aRoutine);
		}

		// Whether the yielded instruction lets it go on now.
		internal bool IsReady()
		{
			if (mDone) return false;
			if (Time.frameCount == mLastStepFrame) return false;
			if (mWait is WaitForSeconds) return Time.time >= mResumeTime;
			if (mWait is Coroutine) return ((Coroutine)mWait).mDone;
			return true;
		}

		// Ended by itself: the coroutines that yielded this one go on at once.
		void Finish()
		{
			mDone = true;
			foreach (Coroutine waiting in EngineLoop.coroutines.ToArray())
				if (ReferenceEquals(waiting.mWait, this) && !waiting.mDone && !waiting.mOwner.mDestroyed && waiting.mOwner.mGameObject.isLive)
				{
					waiting.mWait = null;
					waiting.Step();
				}
		}

		// Runs the routine up to its next yield.
		internal void Step()
		{
			while (!mDone)
			{
				IEnumerator top = mStack[mStack.Count - 1];
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception exception)
				{
					mDone = true;
					Debug.LogException(exception, mOwner);
					return;
				}
				if (mDone) return;
				if (!more)
				{
					mStack.RemoveAt(mStack.Count - 1);
					if (mStack.Count == 0) Finish();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator)
				{
					mStack.Add((IEnumerator)yielded);
					continue;
				}
				if (yielded is Coroutine && ((Coroutine)yielded).mDone) continue;
				mWait = yielded;
				mLastStepFrame = Time.frameCount;
				if (yielded is WaitForSeconds) mResumeTime = Time.time + ((WaitForSeconds)yielded).mSeconds;
				return;
			}
		}
	}
}
