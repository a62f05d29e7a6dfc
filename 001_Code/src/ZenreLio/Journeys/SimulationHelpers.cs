using System;
using Elravo.Editor.Journeys;

namespace ZenreLio.Journeys
{
	/// <summary>
	/// Scope of an unknown-function lookup mode and of the journey point (or action) the unknown functions are asked for.
	/// </summary>
	internal sealed class MissingMethodState : IDisposable
	{
		/// <summary>
		/// Records which stack got the second push, so Dispose pops that same stack.
		/// </summary>
		private readonly bool mPushedAction;
		private bool mDisposed;

		public MissingMethodState(SimulationManager.MissingMethodLookupModes aMode, JourneyPoint aJourneyPoint)
		{
			// Pushes onto shared stacks on the singleton. Scopes must be disposed in reverse order
			// of creation, or the pops remove another scope's entries.
			SimulationManager.Instance.mMissingMethodLookupMode.Push(aMode);
			SimulationManager.Instance.mCurrentJourneyPointInQuestion.Push(aJourneyPoint);
		}

		public MissingMethodState(SimulationManager.MissingMethodLookupModes aMode, JourneyPointAction aAction)
		{
			SimulationManager.Instance.mMissingMethodLookupMode.Push(aMode);
			SimulationManager.Instance.mCurrentActionInQuestion.Push(aAction);
			mPushedAction = true;
		}

		public void Dispose()
		{
			// A second Dispose returns here, so each scope pops exactly once.
			if (mDisposed)
			{
				return;
			}
			mDisposed = true;
			SimulationManager.Instance.mMissingMethodLookupMode.Pop();
			if (mPushedAction)
			{
				SimulationManager.Instance.mCurrentActionInQuestion.Pop();
			}
			else
			{
				SimulationManager.Instance.mCurrentJourneyPointInQuestion.Pop();
			}
		}
	}

	/// <summary>
	/// Scope in which unknown functions are recorded as missing methods of the journey point in question.
	/// The first unknown function clears the names recorded before; the call counter starts at zero so that
	/// the supplied return values (stored by call index) match.
	/// </summary>
	internal sealed class MarkMissingMethods : IDisposable
	{
		private readonly bool mOldMark;
		private readonly bool mOldInitialClear;
		private readonly int mOldCounter;
		private bool mDisposed;

		public MarkMissingMethods(JourneyPoint aJourneyPoint)
		{
			var lManager = SimulationManager.Instance;
			// Previous values are saved and put back on Dispose, so a nested scope restores the
			// outer scope's state.
			mOldMark = lManager.mMarkMissingMethods;
			mOldInitialClear = lManager.InitialMethodValueClear;
			mOldCounter = SimulationManager.mCurrentMethodCallCounter;

			lManager.mMarkMissingMethods = true;
			// Clearing earlier names applies only when a journey point is given. Null leaves
			// clearing off.
			lManager.InitialMethodValueClear = aJourneyPoint != null;
			SimulationManager.mCurrentMethodCallCounter = 0;
		}

		public void Dispose()
		{
			if (mDisposed)
			{
				return;
			}
			mDisposed = true;
			var lManager = SimulationManager.Instance;
			lManager.mMarkMissingMethods = mOldMark;
			lManager.InitialMethodValueClear = mOldInitialClear;
			SimulationManager.mCurrentMethodCallCounter = mOldCounter;
		}
	}

	/// <summary>
	/// Scope in which the unknown-function handler acts on any thread (the background journey refresh).
	/// </summary>
	internal sealed class OverwriteMainThreadCheck : IDisposable
	{
		private readonly bool mOldCheck;
		private bool mDisposed;

		public OverwriteMainThreadCheck()
		{
			mOldCheck = SimulationManager.mCheckForMainThread;
			// Dispose restores the earlier value rather than forcing true, so nested scopes keep
			// the outer setting.
			SimulationManager.mCheckForMainThread = false;
		}

		public void Dispose()
		{
			if (mDisposed)
			{
				return;
			}
			mDisposed = true;
			SimulationManager.mCheckForMainThread = mOldCheck;
		}
	}

	/// <summary>
	/// Scope of one script execution: unknown functions are counted from zero (the index of the supplied return values).
	/// </summary>
	internal sealed class MethodCallCounter : IDisposable
	{
		private readonly int mOldCounter;
		private bool mDisposed;

		public MethodCallCounter()
		{
			mOldCounter = SimulationManager.mCurrentMethodCallCounter;
			// Restarts at zero. The outer count comes back on Dispose.
			SimulationManager.mCurrentMethodCallCounter = 0;
		}

		public void Dispose()
		{
			if (mDisposed)
			{
				return;
			}
			mDisposed = true;
			SimulationManager.mCurrentMethodCallCounter = mOldCounter;
		}
	}
}
