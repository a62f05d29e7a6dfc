/*
 * Simulates journeys, which are ordered lists of journey points, by replaying each point's
 * scripted expression through the Expresso evaluator and recording per-point variable values, path
 * validity and unresolved method calls. Every journey uses one shared repository number, and each
 * evaluation first clears that repository and rebuilds it either from the journey's namespace
 * snapshots or from a point's captured values. Evaluation runs inside MissingMethodState and
 * MarkMissingMethods scopes, and the unknown-function callback reads the current point, action and
 * lookup mode from the tops of the instance stacks. For an unresolved call it either returns a
 * value the user supplied or marks the point inconclusive. Dirty journeys collect in two sets: one
 * is drained synchronously after each executed order, the other by a background thread when its
 * event is signaled. Init must run before evaluation so that the callback delegate exists for each
 * repository rebuild to rebind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Access;
using Access.Interop.Native;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Locking;
using Elravo.ModelFramework.ProjectPartitioning;
using Elravo.ModelFramework.Scripting;
using Elravo.ModelFramework.Utils;
using ZenreLio.Scripting;
using ZenreLio.Story;
using Elravo.Tools.IDs;
using ZalreZo;
using ZalreZo.Data;
using ZalreZo.Manifests;
using ZalreZo.StaticUtils;
using Elravo.Wpf.Framework.Commands;
using Elravo.Wpf.Framework.Windows;
using Elravo.Editor.Journeys;
using Elravo.Editor.Scripting;
using ExpressoVariable = Access.Base.Variable;

namespace ZenreLio.Journeys
{
	/// <summary>
	/// A single process-wide instance reached through Instance. Its state is split between static
	/// fields and instance fields, and the static properties below read the instance fields through
	/// Instance.
	/// </summary>
	public sealed class SimulationManager
	{
		/// <summary>
		/// Journeys whose parent's id equals the fixed id derived from this GUID are skipped by
		/// both journey-flagging methods.
		/// </summary>
		public static readonly Guid DummyParentId = new Guid("{0FBECE78-0B76-4A1E-B138-9BC9D3CC1E38}");
		/// <summary>
		/// The property name raised on a journey, through the UI dispatcher, after each full or
		/// partial evaluation pass finishes.
		/// </summary>
		public static readonly string JourneyReevaluatedChangedProperty = "VIRTUAL_JourneyReevaluated";

		#region Variable YOU NEED to Change

		/// <summary>
		/// Every journey is evaluated in this one repository. BeginRepositoryFor and
		/// GetOrCreateRepositoryFor return it for any non-null journey.
		/// </summary>
		private static byte Single_Repository = 3;

		#endregion

		#region Fields and Properties

		/// <summary>
		/// Seeded with ids 0 and 1 at construction and seeded again with them after
		/// PurgeSimulationManager clears it.
		/// </summary>
		private static readonly HashSet<int> mUsedRepositoryIds = new HashSet<int>();
		private static readonly Dictionary<ulong, byte> mCacheRepositories = new Dictionary<ulong, byte>();

		/// <summary>
		/// The static initializer runs the private constructor, which subscribes to events and
		/// starts the refresh thread on first use of the type.
		/// </summary>
		private static readonly SimulationManager sInstance = new SimulationManager();
		/// <summary>
		/// Ids of journeys to re-evaluate synchronously the next time an order executes.
		/// OnExecutedOrder drains this set while holding a lock on it.
		/// </summary>
		private static readonly HashSet<ulong> sDirtyCachedJourneys = new HashSet<ulong>();
		/// <summary>
		/// Kept so that every repository rebuild can rebind the same delegate instance. It stays
		/// null until Init runs.
		/// </summary>
		private static ExpressoDelegate sUnknownFunctionDelegate;

		/// <summary>
		/// Manual-reset signal that wakes the worker when the background dirty set gains ids. The
		/// worker resets it itself before draining that set.
		/// </summary>
		private readonly ManualResetEvent mWaitForModification = new ManualResetEvent(false);
		/// <summary>
		/// Ids of journeys the background worker should re-evaluate. Writers and the worker lock on
		/// this set while touching it.
		/// </summary>
		private readonly HashSet<ulong> sDirtyBackgroundJourneys = new HashSet<ulong>();

		/// <summary>
		/// Auto-reset signal the worker sets to acknowledge a purge request. PurgeBackgroundThread
		/// waits on it.
		/// </summary>
		private readonly AutoResetEvent mPurgeRequestEvent = new AutoResetEvent(false);
		/// <summary>
		/// Indentation depth for trace output. Indent multiplies it by four spaces.
		/// </summary>
		private int mMainThreadIndent;
		private Thread mThread;
		private bool mThreadRunning;
		private bool mPurgeRequest;

		/// <summary>
		/// The getters read only the tops of these three stacks, so whatever pushes onto them sets
		/// the context the unknown-function callback sees for nested evaluations.
		/// </summary>
		internal readonly Stack<JourneyPoint> mCurrentJourneyPointInQuestion = new Stack<JourneyPoint>();
		internal readonly Stack<JourneyPointAction> mCurrentActionInQuestion = new Stack<JourneyPointAction>();
		internal readonly Stack<MissingMethodLookupModes> mMissingMethodLookupMode = new Stack<MissingMethodLookupModes>();

		/// <summary>
		/// Null when nothing is on the stack. The callback checks for null before it touches the
		/// point.
		/// </summary>
		private static JourneyPoint CurrentJourneyPointInQuestion
		{
			get
			{
				if (Instance.mCurrentJourneyPointInQuestion.Count == 0)
					return null;
				return Instance.mCurrentJourneyPointInQuestion.Peek();
			}
		}

		private static JourneyPointAction CurrentActionInQuestion
		{
			get
			{
				if (Instance.mCurrentActionInQuestion.Count == 0)
					return null;
				return Instance.mCurrentActionInQuestion.Peek();
			}
		}

		/// <summary>
		/// Falls back to None on an empty stack, which makes the unknown-function callback return
		/// an empty variable before it counts or records anything.
		/// </summary>
		private static MissingMethodLookupModes MissingMethodLookupMode
		{
			get
			{
				if (Instance.mMissingMethodLookupMode.Count == 0)
					return MissingMethodLookupModes.None;
				return Instance.mMissingMethodLookupMode.Peek();
			}
		}

		/// <summary>
		/// Set by the callback in ValidatingScript mode when a call has no stored value. No code in
		/// this class clears it.
		/// </summary>
		internal bool mHasMissingMethod;
		internal bool mMarkMissingMethods;
		/// <summary>
		/// Incremented once per unknown-function call on the main thread. GetStoredMethodValue uses
		/// it minus one as the key, so the first counted call looks up key 0 and the second looks
		/// up key 1.
		/// </summary>
		internal static int mCurrentMethodCallCounter;

		private static bool HasMissingMethod
		{
			get { return Instance.mHasMissingMethod; }
			set { Instance.mHasMissingMethod = value; }
		}

		private static bool MarkMissingMethods
		{
			get { return Instance.mMarkMissingMethods; }
			set { Instance.mMarkMissingMethods = value; }
		}

		/// <summary>
		/// An instance property over a static field, so its value is shared regardless of which
		/// instance is used.
		/// </summary>
		internal bool InitialMethodValueClear
		{
			get { return mInitialMethodValueClear; }
			set { mInitialMethodValueClear = value; }
		}

		/// <summary>
		/// True only while EvaluateModel runs a Condition or an input pin. In EvaluatingBranches
		/// mode the callback then marks the action's path inconclusive.
		/// </summary>
		private static bool mIsInconclusiveRelevant = false;

		/// <summary>
		/// When false, the callback treats whichever thread it runs on as the main thread, so
		/// counting, stored values and marking also happen off the UI thread.
		/// </summary>
		internal static bool mCheckForMainThread = true;
		/// <summary>
		/// When true, the next unknown-function call on the main thread clears the current point's
		/// missing method names and then turns this flag off.
		/// </summary>
		private static bool mInitialMethodValueClear = false;

		internal static bool IsInconclusiveRelevant
		{
			get { return mIsInconclusiveRelevant; }
			set { mIsInconclusiveRelevant = value; }
		}

		/// <summary>
		/// Set by the callback when a method value is missing. EvaluateModel copies it into its out
		/// flag and then resets it.
		/// </summary>
		private static bool sEvaluationInconclusive = false;

		internal static bool EvaluationInconclusive
		{
			get { return sEvaluationInconclusive; }
			set { sEvaluationInconclusive = value; }
		}

		#endregion

		#region Construction

		/// <summary>
		/// Runs once, from the static initializer. The order is: reserve ids 0 and 1, subscribe to
		/// order execution and lock changes, then start the worker.
		/// </summary>
		private SimulationManager()
		{
			mUsedRepositoryIds.Add(0);
			mUsedRepositoryIds.Add(1);

			OrderManager.Instance.OnExecutedOrder += OnExecutedOrder;
			LockManager.Instance.LockingChanged += OnLockingChanged;

			StartBackgroundJourneyRefresh();
		}

		#region AMB-3449
		/// <summary>
		/// When the lock is released on a restricted-model partition whose root model is a journey,
		/// a journeys folder or a journeys user folder, every journey is queued for background
		/// re-evaluation. Other partitions and lock states are ignored.
		/// </summary>
		private void OnLockingChanged(object aSender, LockingChangedEventArgs aArgs)
		{
			if (aArgs.LockingState == LockManager.LockingState.Released)
			{
				var lpt = aArgs.LockedPartition as ProjPartitionTypeRestrictedModel;
				if (lpt != null)
				{
					var m = lpt.OdtRoot.Model;
					if (m != null)
					{
						if (m is Journey || m is JourneysFolder || m is JourneysUserFolder)
						{
							FlagAllJourneysForRefresh();
						}
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Returns false only for a null journey. Every other journey counts as having a
		/// repository, because all of them share one.
		/// </summary>
		public bool HasRepository(Journey aJourney)
		{
			if (aJourney == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The journey argument does not affect the result: every caller gets a handle on the
		/// shared repository and disposes it through using.
		/// </summary>
		public RepositoryHandle BeginRepositoryFor(Journey aJourney)
		{
			return new RepositoryHandle(Single_Repository);
		}

		public bool IsReady { get; private set; }

		/// <summary>
		/// Binds the evaluator callback before queuing all journeys, so the worker never evaluates
		/// without the callback bound.
		/// </summary>
		public void SetupAllJourneysAndRefresh()
		{
			Init();
			FlagAllJourneysForRefresh();
		}

		/// <summary>
		/// Initializes the ExpressionEvaluator solution to support Journey editing.
		/// </summary>
		public static void Init()
		{
			// Stored before binding so that each later repository rebuild can rebind the identical
			// delegate.
			sUnknownFunctionDelegate = OnExpressoUnknownFunction;

			// The handler is bound inside a Daughter-flagged handle on the shared repository, and
			// the handle is disposed right after binding.
			using (new RepositoryHandle(RepositoryFlags.Daughter, Single_Repository))
			{
				Expresso.BindUnknownFunctionHandler(sUnknownFunctionDelegate);
			}

			Instance.IsReady = true;
		}

		/// <summary>
		/// Retrieves the global instance of <see cref="SimulationManager"/> used for all journeys.
		/// </summary>
		/// <value>The singleton instance.</value>
		public static SimulationManager Instance
		{
			[DebuggerHidden]
			get { return sInstance; }
		}

		/// <summary>
		/// Builds a localization key from the enum member's name. Casting DataType to int indexes
		/// the array from Enum.GetNames, which is ordered by underlying value, so this holds only
		/// while the VariableType values run consecutively from zero.
		/// </summary>
		public string LidDataType(VariableInformation aVar)
		{
			var names = Enum.GetNames(typeof(VariableType));
			return "ZenreLio.Scripting.Variable.Type." + names[(int) aVar.DataType] + ".Caption";
		}

		/// <summary>
		/// Re-evaluates a whole journey and notifies about any change.
		/// </summary>
		/// <param name="aJourney">The journey to evaluate.</param>
		public void ReevalauateJourney(Journey aJourney)
		{
			// Does nothing when built-in script support is off, leaving every point's values and
			// flags as they were.
			if (!ScriptingManager.Instance.UseBuiltInScriptSupport)
			{
				return;
			}

			JourneyPoint lPrevJP = null;

			// The repository is first reset to the journey's snapshot default values. The loop
			// then replays every point from the start.
			using (BeginRepositoryFor(aJourney))
			{
				RefreshAccessRepositoryNoRepository(aJourney);

				//Iterate over all JPs and eval each one
				for (var i = 0; i < aJourney.JourneyPoints.Count; i++)
				{
					var lJPoint = aJourney.JourneyPoints[i];

					//Evaluate the prev jp if one exists
					if (lPrevJP != null)
					{
						// The previous point is evaluated once more before the current one,
						// outside the ScriptStateRegion used for the current point. With points A,
						// B and C the sequence is: A; A again, then B; B again, then C.
						using (new MissingMethodState(MissingMethodLookupModes.TakingAction, lPrevJP))
						{
							DirectEvaluateJourneyPoint(lPrevJP);
						}
					}

					using (new Expresso.ScriptStateRegion())
					{
						//Evaluate this jp
						using (new MissingMethodState(MissingMethodLookupModes.TakingAction, lJPoint))
						{
							// IsValidPath is set only for pins and outcome nodes; see
							// DirectEvaluateJourneyPoint.
							DirectEvaluateJourneyPoint(lJPoint);
						}

						//Populate its values
						PopuplateJourneyPointVariablesValues(aJourney, lJPoint);

						// Remembered for the next iteration, where it is evaluated once more
						// before that point.
						lPrevJP = lJPoint;
					}
				}

				// Raised once after the whole loop, not once per point.
				FireJourneyWasEvaluated(aJourney);
			}
		}

		private void FireJourneyWasEvaluated(Journey aJourney)
		{
			// Queued asynchronously at Normal priority, so listeners run later on the UI thread,
			// after this method has returned.
			ApplicationManifest.BeginInvokeUiDispatcher(new Action(() =>
																{
																	aJourney.PublicRaiseSafePropertyChanged(JourneyReevaluatedChangedProperty);
																}), DispatcherPriority.Normal);
		}

		/// <summary>
		/// Re-evaluates a journey starting at a specified <see cref="JourneyPoint"/>.
		/// </summary>
		/// <param name="aJourneyPoint">The starting point for evaluation.</param>
		/// <param name="aRecheckForMissingMethods"></param>
		public void ReevaluateJourneyAt(JourneyPoint aJourneyPoint, bool aRecheckForMissingMethods = false)
		{
			// Requires the point's parent to be a Journey. lStartedReevaluation switches the loop
			// from just advancing the state to evaluating and recording every point.
			JourneyPoint lPrevJP = null;
			var lJourney = aJourneyPoint.Parent as Journey;
			var lStartedReevaluation = false;

			using (BeginRepositoryFor(lJourney))
			{
				// Starts from the journey's default values, then replays the points before the
				// target to rebuild the state leading up to it.
				RefreshAccessRepositoryNoRepository(lJourney);

				//Iterate to the specified journey point
				for (var i = 0; i < lJourney.JourneyPoints.Count; i++)
				{
					var lJP = lJourney.JourneyPoints[i];

					//Jump to the next journeypoint if we didnt and we arent yet at one
					if (!lStartedReevaluation)
					{
						if (aJourneyPoint != lJP)
						{
							// Before the target, each point is evaluated only through the
							// previous-point step, and no values are recorded for it.
							if (lPrevJP != null)
							{
								using (new MissingMethodState(MissingMethodLookupModes.TakingAction, lPrevJP))
								{
									DirectEvaluateJourneyPoint(lPrevJP);
								}
							}

							lPrevJP = lJP;
						}
						else
						{
							using (new MissingMethodState(MissingMethodLookupModes.TakingAction, lPrevJP))
							{
								// When the target is the first point there is no predecessor, so
								// the target itself is evaluated here, under a MissingMethodState
								// created with a null point.
								DirectEvaluateJourneyPoint(lPrevJP ?? lJP);
							}
							lPrevJP = lJP;

							// The target is populated through the new-point path, which copies
							// stored method values from a preceding point on the same model,
							// validates the script and records the values.
							PopuplateNewJourneyPoint(lJourney, lJP);
							lStartedReevaluation = true;
						}
					}

						//Evaluate this and all following journeypoitns
					else
					{
						// After the target, each point follows the same pattern as
						// ReevalauateJourney: evaluate the predecessor again, then evaluate and
						// record the current point.
						if (lPrevJP != null)
						{
							using (new MissingMethodState(MissingMethodLookupModes.TakingAction, lPrevJP))
							{
								DirectEvaluateJourneyPoint(lPrevJP);
							}
						}

						// AMB-3449
						if (aRecheckForMissingMethods)
						{
							if (aJourneyPoint == lJP)
							{
								var model = aJourneyPoint.ModelReference.Model as IModelWithExpression;
								if (model != null)
								{
									using (new MarkMissingMethods(aJourneyPoint))
									{
										using (new MissingMethodState(MissingMethodLookupModes.ValidatingScript, aJourneyPoint))
										{
											using (new OverwriteMainThreadCheck())
											{
												var e = ScriptingManager.Instance.GetFirstScriptingErrorOn(model, aJourneyPoint);
												aJourneyPoint.HasScriptErrors = (e != ScriptingErrorInfo.NoError);
											}
										}
									}
								}
							}
						}

						// Points after the target are evaluated without a MissingMethodState of
						// their own, so the callback sees whatever lookup mode is already on the
						// stack.
						using (new Expresso.ScriptStateRegion())
						{
							//Evaluate this jp
							DirectEvaluateJourneyPoint(lJP);

							//Populate its values
							PopuplateJourneyPointVariablesValues(lJourney, lJP);

							lPrevJP = lJP;
						}
					}
				}

				FireJourneyWasEvaluated(lJourney);
			}
		}

		/// <summary>
		/// Worker-thread variant of ReevalauateJourney. IsValidPath is set through the UI
		/// dispatcher (aRaiseSafe), evaluation runs under OverwriteMainThreadCheck, and each
		/// current point is evaluated with MarkMissingMethods so that missing calls get recorded.
		/// </summary>
		private void BackgroundReevaluateJourney(Journey aJourney)
		{
			// Collects the points whose IsRefreshing flag is still set, so it can be cleared on
			// the UI thread in groups.
			var batchedJourneyPoints = new List<JourneyPoint>();

			JourneyPoint lPrevJP;

			// There is no script-support check here; the worker checks UseBuiltInScriptSupport
			// before calling.
			using (BeginRepositoryFor(aJourney))
			{
				RefreshAccessRepositoryNoRepository(aJourney);

				lPrevJP = null;

				//Iterate over all JPs and eval each one
				for (var i = 0; i < aJourney.JourneyPoints.Count; i++)
				{
					var lJPoint = aJourney.JourneyPoints[i];

					//Evaluate the prev jp if one exists
					if (lPrevJP != null)
					{
						// As in the foreground pass, the previous point is replayed before the
						// current one, but missing method calls are not marked during this step.
						using (new MissingMethodState(MissingMethodLookupModes.TakingAction, lPrevJP))
						{
							using (new OverwriteMainThreadCheck())
							{
								DirectEvaluateJourneyPoint(lPrevJP, true);
							}
						}
					}

					using (new Expresso.ScriptStateRegion())
					{
						//Evaluate this jp
						using (new MarkMissingMethods(lJPoint))
						{
							using (new MissingMethodState(MissingMethodLookupModes.TakingAction, lJPoint))
							{
								using (new OverwriteMainThreadCheck())
								{
									DirectEvaluateJourneyPoint(lJPoint, true);
								}
							}
						}

						//Populate its values
						PopuplateJourneyPointVariablesValues(aJourney, lJPoint);
					}

					// Set outside the state region, after the values are recorded.
					lPrevJP = lJPoint;

					// update "isRefreshing" progress indicator every 5 points
					batchedJourneyPoints.Add(lJPoint);
					// Groups of five limit the number of dispatcher posts. With 12 points, posts
					// are made after the 5th and the 10th, and the final post covers the last 2.
					if (batchedJourneyPoints.Count >= 5)
					{
						// The lambda captures a copy because the batch list is cleared right after
						// the asynchronous post, before the UI thread runs the lambda.
						var updatePoints = new List<JourneyPoint>(batchedJourneyPoints);
						ApplicationManifest.BeginInvokeUiDispatcher(new Action(() =>
							{
								foreach (var jp in updatePoints)
								{
									jp.IsRefreshing = false;
								}
							}), DispatcherPriority.Normal);
						batchedJourneyPoints.Clear();
					}
				}

				// update "isRefreshing" progress indicator
				var updatePointsFinally = new List<JourneyPoint>(batchedJourneyPoints);
				// Clears IsRefreshing for the remainder, which may be empty, before the evaluation
				// notification is raised.
				ApplicationManifest.BeginInvokeUiDispatcher(new Action(() =>
					{
						foreach (var jp in updatePointsFinally)
						{
							jp.IsRefreshing = false;
						}
					}), DispatcherPriority.Normal);
				batchedJourneyPoints.Clear();

				FireJourneyWasEvaluated(aJourney);
			}
		}

		/// <summary>
		/// Populates a new Journey Point (Inconclusiveness as well as variable values)
		/// </summary>
		/// <param name="aJourney"></param>
		/// <param name="aJourneyPoint"></param>
		public void PopuplateNewJourneyPoint(Journey aJourney, JourneyPoint aJourneyPoint)
		{
			// Requires the point's IdxInJourney to match its position in the journey's list. All
			// three steps run against the shared repository.
			using (BeginRepositoryFor(aJourney))
			{
				//Find the previous journey Point and copy The previous values
				if (aJourneyPoint.IdxInJourney > 0)
				{
					// Method-call state is inherited only when the immediately preceding point
					// refers to the same model, so consecutive points on one model share the same
					// answers to missing calls.
					JourneyPoint lPrevPoint = aJourney.JourneyPoints[aJourneyPoint.IdxInJourney - 1];
					if (lPrevPoint.ModelReference.Model == aJourneyPoint.ModelReference.Model)
					{
						// The missing names are replaced with the predecessor's, but the stored
						// return values are added on top of any already present.
						aJourneyPoint.IsInconclusive = lPrevPoint.IsInconclusive;
						aJourneyPoint.MissingMethodNames.Clear();
						foreach (string lMissingMethod in lPrevPoint.MissingMethodNames)
						{
							aJourneyPoint.MissingMethodNames.Add(lMissingMethod);
						}
						aJourneyPoint.ProcessedMissingMethods = lPrevPoint.ProcessedMissingMethods;
						foreach (KeyValuePair<int, ElravoTuple<string, object>> pair in lPrevPoint.ExpressionMethodReturnValues)
						{
							// Each tuple is rebuilt, so later changes to the predecessor's entries
							// do not alter this point's entries.
							aJourneyPoint.ExpressionMethodReturnValues.Add(pair.Key, new ElravoTuple<string, object>(pair.Value.Item1, pair.Value.Item2));
						}

						// Raised directly, because the list was changed without the point raising
						// a change itself.
						aJourneyPoint.PublicRaisePropertyChanged("MissingMethodNames");
					}
				}

				//AMB-3308 BEGIN - force validation of scripts
				var model = aJourneyPoint.ModelReference.Model as IModelWithExpression;
				// The script is validated whether or not built-in script support is on.
				// HasScriptErrors is true whenever the first error differs from NoError.
				if (model != null)
				{
					using (new MarkMissingMethods(aJourneyPoint))
					{
						using (new MissingMethodState(MissingMethodLookupModes.ValidatingScript, aJourneyPoint))
						{
							using (new OverwriteMainThreadCheck())
							{
								var e = ScriptingManager.Instance.GetFirstScriptingErrorOn(model, aJourneyPoint);
								aJourneyPoint.HasScriptErrors = (e != ScriptingErrorInfo.NoError);
							}
						}
					}
				}
				//AMB-3308 END

				if (ScriptingManager.Instance.UseBuiltInScriptSupport)
				{
					// Only with built-in support is the point actually evaluated and its variable
					// values recorded.
					using (new MissingMethodState(MissingMethodLookupModes.TakingAction, aJourneyPoint))
					{
						DirectPopulateNewJourneyPoint(aJourney, aJourneyPoint);
					}
				}
			}
		}

		/// <summary>
		/// Expects the caller to hold the repository handle. Within one state region it loads the
		/// predecessor's recorded values, evaluates this point and records the resulting values.
		/// </summary>
		private void DirectPopulateNewJourneyPoint(Journey aJourney, JourneyPoint aJourneyPoint)
		{
			using (new Expresso.ScriptStateRegion())
			{
				//Refresh Repository with prev states
				if (aJourneyPoint.IdxInJourney > 0)
				{
					// The repository is loaded with the predecessor's captured values. For the
					// first point the repository keeps whatever state it already has.
					var lLastJP = aJourney.JourneyPoints[aJourneyPoint.IdxInJourney - 1];
					RefreshAccessRepositoryNoRepository(lLastJP);
				}

				//Evaluate New JP
				DirectEvaluateJourneyPoint(aJourneyPoint);

				//Create Copy of Variables With Values for This step
				PopuplateJourneyPointVariablesValues(aJourney, aJourneyPoint);
			}
		}

		/// <summary>
		/// Assigns IsValidPath only for pins and outcome nodes. It runs directly, or through the UI
		/// dispatcher when aRaiseSafe is true, because the background pass runs off the UI thread.
		/// </summary>
		private void DirectEvaluateJourneyPoint(JourneyPoint aJourneyPoint, bool aRaiseSafe = false)
		{
			// Skipped entirely while custodians are loading, and for points that are not sane or
			// whose model reference is dead.
			if (Custodians.Instance.InLoading) return;
			if (!aJourneyPoint.IsSane || !aJourneyPoint.ModelReference.IsAlive) return;

			switch (aJourneyPoint.JourneyPointType)
			{
				case JourneyPointTypes.Pin:
				case JourneyPointTypes.OutcomeNode:
					{
						// The value inherited from a directly preceding condition node. It is null
						// when there is none or when the condition gives no result.
						bool? lPreviousPin = null;
						//Check previous Matches (Condition Branch)
						if (aJourneyPoint.IdxInJourney > 0)
						{
							var lParent = (Journey)aJourneyPoint.Parent;
							var lPrevPoint = lParent.JourneyPoints[aJourneyPoint.IdxInJourney - 1];

							if (lPrevPoint.JourneyPointType == JourneyPointTypes.ConditionNode)
							{
								using (new MissingMethodState(MissingMethodLookupModes.TakingAction, lPrevPoint))
								{
									// Uses the condition's result as seen by the predecessor's own
									// MissingMethodState, so values stored for that point apply.
									lPreviousPin = EvaluateModel(lPrevPoint.ModelReference);
								}

								var lPin = aJourneyPoint.ModelReference.Model as Pin;

								// Pin index 1 takes the inverted condition result. For example, a
								// condition evaluating true gives false for pin 1 and true for pin
								// 0.
								if (lPin != null && lPin.PinIndex == 1)
									lPreviousPin = lPreviousPin != null ? !lPreviousPin.Value : (bool?)null;
							}
						}

						//Evaluate the pin/outcome
						var lEval = EvaluateModel(aJourneyPoint.ModelReference, aJourneyPoint);

						// The point's own result wins. Only Condition-type expressions (conditions
						// and input pins) give a result, so an output pin or outcome falls back to
						// the preceding condition's value.
						var lValue = lEval ?? lPreviousPin;

						// With no value either way, IsValidPath keeps its earlier value.
						if (lValue == null)
							return;

						if (aRaiseSafe == true)
						{
							ApplicationManifest.BeginInvokeUiDispatcher(new Action(() => aJourneyPoint.IsValidPath = lValue.Value), DispatcherPriority.Normal);
						}
						else
						{
							aJourneyPoint.IsValidPath = lValue.Value;
						}
					}
					break;
				case JourneyPointTypes.Invalid:
				case JourneyPointTypes.FlowFragment:
				case JourneyPointTypes.Dialogue:
				case JourneyPointTypes.DialogueFragment:
				case JourneyPointTypes.Connection:
				case JourneyPointTypes.Hub:
				case JourneyPointTypes.Jump:
				case JourneyPointTypes.FlowConnectionSelection:
				case JourneyPointTypes.DialogueConnectionSelection:
				case JourneyPointTypes.InputPinSelection:
				case JourneyPointTypes.OutputPinSelection:
				case JourneyPointTypes.ConditionNode:
					break;
				default:
					// Any point type not listed above throws, so a new JourneyPointTypes member
					// must be added to one of the groups.
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Counts '\r' characters among the first aStopAt characters. Each one found extends the
		/// scan by one character, so "a\r\nb" with aStopAt 2 scans three characters and returns 1.
		/// </summary>
		public static int CountNewlines(string aText, int aStopAt)
		{
			var lNL = 0;
			for (int i = 0; i < aStopAt; i++)
			{
				// The length is compared with the growing stop index on every pass, so text no
				// longer than the current stop index adds no more counts.
				if (aText.Length > aStopAt)
				{
					if (aText[i] == '\r')
					{
						lNL++;
						aStopAt++;
					}
				}
			}
			return lNL;
		}

		/// <summary>
		/// Rebuilds the point's variable map from the evaluator's current state, keyed by variable
		/// reference id. Each entry holds the value and whether it differs from the previous
		/// point's value.
		/// </summary>
		private void PopuplateJourneyPointVariablesValues(Journey aJourney, JourneyPoint aJourneyPoint)
		{
			// Collection-changed notifications are suppressed while the map is cleared and
			// refilled.
			using (aJourneyPoint.CurrentValues.BeginSupressCollectionChangedMode(true))
			{
				aJourneyPoint.CurrentValues.Clear();

				//AMB-2295
				var expModel = aJourneyPoint.ModelReference.Model as IModelWithExpression;

				if (expModel != null)
				{
					// The expression text is copied to OriginalExpression only when the lock on
					// the point is acquired, and the copy happens later on the UI thread.
					if (LockManager.Instance.IsAcquired(aJourneyPoint))
					{
						ApplicationManifest.BeginInvokeUiDispatcher(new Action(() =>
						{
							aJourneyPoint.OriginalExpression = expModel.Expression;
						}), DispatcherPriority.Normal);
					}
				}

				JourneyPoint lPrevJP = null;

				if (aJourneyPoint.IdxInJourney > 0)
					lPrevJP = aJourney.JourneyPoints[aJourneyPoint.IdxInJourney - 1];

				// Requires the previous point to have been populated with the same variable set,
				// because its map is indexed directly below.
				foreach (var lVar in JourneySnapshotVariables(aJourney))
				{
					object lVarVal = null;

					var lFullName = lVar.GetFullyQualifiedName();
					var lVariable = Expresso.GetVariable(lFullName);

					// Only integer, float and boolean evaluator values are captured; any other
					// type is recorded as null.
					if (lVariable.Type == WeakDataType.Integer)
						lVarVal = lVariable.AsInteger;

					if (lVariable.Type == WeakDataType.Float)
						lVarVal = lVariable.AsFloat;

					if (lVariable.Type == WeakDataType.Boolean)
						lVarVal = lVariable.AsBoolean;

					var lIsDifferent = false;

					if (expModel != null)
					{
						//AMB-2742
						var lDesignformExpression = ScriptingManager.Instance.ConvertScriptToDesignForm(expModel);
						// The script is checked against its design form and usage type. If the
						// first error is an invalid-type assignment involving this variable, the
						// captured value is dropped to null.
						var lExpressionType = ScriptingManager.Instance.GetTypeFromUsage(expModel);

						var lError = ScriptingManager.Instance.GetFirstScriptingErrorOn(lDesignformExpression, lExpressionType, true);
						if (lError != ScriptingErrorInfo.NoError && lError.IsInvalidTypeAssigned(expModel, lFullName))
						{
							lVarVal = null;
						}
					}

					// The first point has no predecessor, so its variables are never marked as
					// different.
					if (lPrevJP != null)
					{
						//AMB-2742
						var lPrevVal = lPrevJP.CurrentValues[lVar.ReferenceId].Item1;

						// Marked as different when the previous value is null or not equal. For
						// example, 3 then 5 gives (5, true), and 5 then 5 gives (5, false).
						lIsDifferent = (lPrevVal == null || !lPrevVal.Equals(lVarVal));

						//AMB-3883 BEGIN
						if (lPrevVal == null)
						{
							// A null in the previous point forces null here too, so once a
							// variable is null it stays null for every later point in the journey.
							lVarVal = null;
						}
						//AMB-3883 END
					}

					aJourneyPoint.CurrentValues.Add(lVar.ReferenceId, new Tuple<object, bool>(lVarVal, lIsDifferent));
				}
			}
		}

		/// <summary>
		/// Retrieves an enumerable containing all variables belonging to the given journey.
		/// </summary>
		/// <param name="aJourney">The journey.</param>
		/// <returns>An enumerable containing all <see cref="Variable"/>s of the given model.</returns>
		[DebuggerStepThrough]
		public List<VariableSnapshot> GetJourneySnapshotVariables(Journey aJourney)
		{
			// Collects the variables in namespace order and then in each namespace's variable
			// order.
			var lNl = new List<VariableSnapshot>();

			foreach (var ns in aJourney.Namespaces)
			{
				foreach (VariableSnapshot vr in ns.Variables)
				{
					lNl.Add(vr);
				}
			}
			return lNl;
		}

		/// <summary>
		/// Lazy version of the method above. The namespaces are read only as the caller enumerates.
		/// </summary>
		[DebuggerStepThrough]
		private IEnumerable<VariableSnapshot> JourneySnapshotVariables(Journey aJourney)
		{
			foreach (var ns in aJourney.Namespaces)
			{
				foreach (VariableSnapshot vr in ns.Variables)
				{
					yield return vr;
				}
			}
		}

		/// <summary>
		/// Conditions, outcomes and pins are not shown as separate steps in player mode, so the
		/// value search steps past them.
		/// </summary>
		private static bool IsVisuallySkippedOnPlayerModeTest(object aModel)
		{
            return aModel is Condition || aModel is Outcome || aModel is Pin;
		}

		/// <summary>
		/// Treated as empty: a connection with no label or a hidden label, a pin with no
		/// expression, and every hub or jump.
		/// </summary>
		private static bool IsEmpty(BusinessModel aModel)
		{
			Connection connection = aModel as Connection;
			if (connection != null)
			{
				return string.IsNullOrEmpty(connection.Label) || !connection.ShowLabel;
			}
			Pin pin = aModel as Pin;
			if (pin != null)
			{
				return string.IsNullOrEmpty(pin.Expression);
			}
			if (aModel is Hub)
				return true;
			if (aModel is Jump)
				return true;
			return false;
		}

		/// <summary>
		/// Retrieves an enumerable containing all variables belonging to the given journey.
		/// </summary>
		/// <param name="aJourneyPoint">The journeypoint.</param>
		/// <returns>An enumerable containing all <see cref="Variable"/>s of the given model.</returns>
		public IEnumerable<VariableInformation> GetJourneyPointSnapshotVariables(JourneyPoint aJourneyPoint)
		{
			// Builds one VariableInformation per snapshot variable, holding its default value, its
			// value before this point, its value at this point, and whether they differ.
			var lNl = new List<VariableInformation>();

			// Requires the point's parent to be a Journey.
			var lJourney = aJourneyPoint.Parent as Journey;

			foreach (var ns in lJourney.Namespaces)
			{
				foreach (VariableSnapshot vr in ns.Variables)
				{
					//This is the last JP in this Branch
					Tuple<object, bool> lValueTupple;
					object lInitialValue = null;
					// A variable missing from the point's map gets a null value and is not marked
					// as different.
					aJourneyPoint.CurrentValues.TryGetValue(vr.ReferenceId, out lValueTupple);
					var lIsDifferent = (lValueTupple != null && lValueTupple.Item2);
					var lValue = lValueTupple != null ? lValueTupple.Item1 : null;

					// The first point starts from each variable's snapshot default value.
					if (aJourneyPoint.IdxInJourney == 0)
					{
						lInitialValue = vr.DefaultValue;
					}
					//This is a branch diversion and we need to seek the last jp in the branch
					else if (lJourney.SimulationViewMode == SimulationViewModes.Player)
					{
						//Seek The First JourneyPoint in the branch that has the current variable - this is a player mode, so we dont show dummy nodes 
						for (var i = aJourneyPoint.IdxInJourney - 1; i >= 0; i--)
						{
							// Player mode walks backwards to the nearest visible point and takes
							// the value recorded just before it. With points root, condition,
							// dialogue D, pin and X, the search for X skips the pin, stops at D,
							// and reads the condition point's values.
							var lCurJP = lJourney.JourneyPoints[i];
							var lModel = lCurJP.ModelReference.Model;

							//If this is the root object, we dont need to search for it....this will be the default
							if (lModel == null)
							{
								// A point with no model ends the search, and the default value is
								// used instead.
								break;
							}

							//Skip over all items that are false NODES for PlayerMode
							if (IsVisuallySkippedOnPlayerModeTest(lModel) || IsEmpty(lModel))
							{
								continue;
							}

							//Get the previous journey point - we need to check the values BEFORE this node was evaluated
							var lPrevJP = lCurJP.IdxInJourney == 0 ? lCurJP : lJourney.JourneyPoints[lCurJP.IdxInJourney - 1];
							Tuple<object, bool> lNextJPValues;
							if (lPrevJP.CurrentValues.TryGetValue(vr.ReferenceId, out lNextJPValues))
							{
								//This is different in a new Branch
								if (lValue != null && !lValue.Equals(lNextJPValues.Item1))
									lIsDifferent = true;

								// The value found may itself be null, and a null value also falls
								// back to the default below.
								lInitialValue = lNextJPValues.Item1;

								break;
							}
						}

						//If we didn't find it, YET this is a JourneyPoint > 0, then we have a default value
						if (lInitialValue == null)
							lInitialValue = vr.DefaultValue;
					}
						//Else we are analyzing, so just use the last JP values....easy ain't it?
					else
					{
						// Analysis mode uses the directly preceding point's recorded value, or
						// null when it has none.
						var lPrevJP = lJourney.JourneyPoints[aJourneyPoint.IdxInJourney - 1];

						Tuple<object, bool> lPrevJPValues;
						lPrevJP.CurrentValues.TryGetValue(vr.ReferenceId, out lPrevJPValues);
						if (lPrevJPValues != null)
						{
							lInitialValue = lPrevJPValues.Item1;
						}
					}

					lNl.Add(new VariableInformation(vr, vr.DefaultValue, lInitialValue, lValue, lIsDifferent));
				}
			}
			// The list is rebuilt on every call from the current maps; nothing is cached.
			return lNl;
		}

		/// <summary>
		/// Flag - Supported at Save
		/// Creates a new snapshot for a branch - cloning the latest version of the global values plus all contained variables
		/// </summary>
		/// <param name="aNewJourney"></param>
		public void CreateVariableSnapshotForNewJourney(Journey aNewJourney)
		{
			// clear existing namespaces (need to do that in custodian mode)
			BusinessModelHelper.DeleteModels(aNewJourney.Namespaces, aNewJourney.Namespaces);

			// Every global namespace is copied into the journey: first the namespace snapshot,
			// then one snapshot per variable. Both are added to their parent collections in
			// custodian mode.
			var lNamespaces = ScriptingManager.Instance.GetAllNamespaces();

			foreach (var lNs in lNamespaces)
			{
				var lCurrentNamespace = lNs;
				// The namespace snapshot takes its reference id, text and scripting name from the
				// global namespace.
				var lSnapshotNamespace = ModelGenerator.Make<NamespaceSnapshot>(aNewJourney, (aMdl) =>
					aNewJourney.DoInCustodianMode(
					(aInnerMdl) =>
						{
							aInnerMdl.Namespaces.Add(aMdl);

							aMdl.ReferenceId = lCurrentNamespace.Id;
							aMdl.Text = lCurrentNamespace.Text;
							aMdl.ScriptingName = lCurrentNamespace.ScriptingName;
						}));

				foreach (var lVar in lCurrentNamespace.Variables)
				{
					var lTargetNamespace = lSnapshotNamespace;
					// The variable snapshot is attached to its namespace first, and then its
					// fields are filled from the global variable.
					var lSnapshotVariable = ModelGenerator.Make<VariableSnapshot>(lTargetNamespace,
						lMdl => lTargetNamespace.DoInCustodianMode(
						lInnerModel => lInnerModel.Variables.Add(lMdl)));

					lSnapshotVariable.ReferenceId = lVar.Id;
					lSnapshotVariable.ScriptingName = lVar.ScriptingName;
					lSnapshotVariable.DataType = lVar.DataType;
					lSnapshotVariable.Description = lVar.Description;
					lSnapshotVariable.DefaultValue = lVar.DefaultValue;
				}
			}

			// Then the repository is reset to the new defaults, and the current variable checksum
			// is stored on the journey.
			GetOrCreateRepositoryFor(aNewJourney);

			//Update Repository - force a clean one
			RefreshAccessRepository(aNewJourney);

			aNewJourney.VariableSnapshotChecksum = ScriptingManager.Instance.VariableCrc;
		}

		/// <summary>
		/// Its only effect is the call below, which returns the shared repository number for a
		/// non-null journey.
		/// </summary>
		public void RefreshRecreatedJourney(Journey aJourney)
		{
			GetOrCreateRepositoryFor(aJourney);
		}

		/// <summary>
		/// Flag - Supported at Save/Clone
		/// Updates The Repository so the journey has at least 1 repository with a branch ID mapping of 0 -> Global
		/// </summary>
		/// <param name="aJourney"></param>
		public void RefreshAccessRepositoryNoRepository(Journey aJourney)
		{
			// Callers must already hold the repository handle. The repository is cleared, the
			// callback is rebound, and then every snapshot variable is set to its default value.
			Repository.Clear();

			//Reapply the unknown function handler
			Expresso.BindUnknownFunctionHandler(sUnknownFunctionDelegate);

			//Rebuild the Repository
			foreach (NamespaceSnapshot lNs in aJourney.Namespaces)
			{
				// Every namespace is created, even one with no variables, so qualified names
				// resolve.
				Expresso.CreateNamespace(lNs.ScriptingName);

				foreach (VariableSnapshot lVar in lNs.Variables)
				{
					var lFullName = lVar.GetFullyQualifiedName();

					switch (lVar.DataType)
					{
						case VariableType.Integer:
							// Only Integer and Boolean defaults are written. A default of null
							// converts to 0 or false.
							Expresso.SetVariable(lFullName, Convert.ToInt32(lVar.DefaultValue));
							break;
						case VariableType.Boolean:
							Expresso.SetVariable(lFullName, Convert.ToBoolean(lVar.DefaultValue));
							break;
						// Any other data type goes to DebugUtils.Fail and is left unset in the
						// repository.
						default:
							DebugUtils.Fail("Unknown VariableType");
							break;
					}
				}
			}
		}

		/// <summary>
		/// Same rebuild as the journey overload, but with values taken from the point's captured
		/// map, so evaluation can resume from that point's state.
		/// </summary>
		private void RefreshAccessRepositoryNoRepository(JourneyPoint aJourneyPoint)
		{
			var lJourney = aJourneyPoint.Parent as Journey;

			// Requires the point's parent to be a Journey.
			Repository.Clear();

			//Reapply the unknown function handler
			Expresso.BindUnknownFunctionHandler(sUnknownFunctionDelegate);

			//Rebuild the Repository
			foreach (var lNs in lJourney.Namespaces)
			{
				Expresso.CreateNamespace(lNs.ScriptingName);

				foreach (VariableSnapshot lVar in lNs.Variables)
				{
					Tuple<object, bool> lValueTupple;
					aJourneyPoint.CurrentValues.TryGetValue(lVar.ReferenceId, out lValueTupple);
					// Variables without an entry in the map are not set at all. Only their
					// namespace is created.
					if (lValueTupple != null)
					{
						var lFullName = lVar.GetFullyQualifiedName();

						switch (lVar.DataType)
						{
							case VariableType.Integer:
								// A captured null, for example one carried forward from a previous
								// point, converts to 0 here, or to false for booleans.
								Expresso.SetVariable(lFullName, Convert.ToInt32(lValueTupple.Item1));
								break;
							case VariableType.Boolean:
								Expresso.SetVariable(lFullName, Convert.ToBoolean(lValueTupple.Item1));
								break;
							default:
								DebugUtils.Fail("Unknown VariableType");
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// The journey is re-evaluated synchronously the next time OnExecutedOrder runs, not by the
		/// background worker.
		/// </summary>
		public void FlagJourneyAsDirty(Journey aJourney)
		{
			sDirtyCachedJourneys.Add(aJourney.Id);
		}

		/// <summary>
		/// Queues background re-evaluation of every locked journey with a point on this model.
		/// </summary>
		public void ExpressionPropertyChanged(IModelWithExpression aModelWithExpression)
		{
			TestJourneysForContainedExpressionModel(aModelWithExpression);
		}
		/// <summary>
		/// Flag - Supported at Save
		/// Forces a Repository Clear and a initial condition setting
		/// </summary>
		/// <param name="aJourney"></param>
		public void RefreshAccessRepository(Journey aJourney)
		{
			// Opens a handle on the shared repository and resets it to the journey's defaults.
			using (BeginRepositoryFor(aJourney))
			{
				RefreshAccessRepositoryNoRepository(aJourney);
			}
		}

		/// <summary>
		/// Returns -1 only for null. Any other journey gets the shared repository number.
		/// </summary>
		int GetOrCreateRepositoryFor(Journey aJourney)
		{
			if (aJourney == null)
				return -1;

			return Single_Repository;
		}

		/// <summary>
		/// Maps a model to the kind of expression it holds. Input pins and conditions evaluate as
		/// conditions, and other pins and outcomes evaluate as outcomes.
		/// </summary>
		private ExpressionType TypeFromObject(IModelWithExpression aExpressionModel)
		{
			var lPin = aExpressionModel as Pin;

			if (lPin != null)
			{
				//Only condition pins have a condition textfield iow. a pin index 1
				if (ConnectionHelper.GetPinType(lPin) != PinType.Input)
				{
					// The decision rests on the pin type, not on the pin index.
					return ExpressionType.Outcome;
				}

				return ExpressionType.Condition;
			}

			var lCondition = aExpressionModel as Condition;

			if (lCondition != null)
			{
				return ExpressionType.Condition;
			}

			var lOutcome = aExpressionModel as Outcome;

			if (lOutcome != null)
			{
				return ExpressionType.Outcome;
			}

			// With None, EvaluateModel does not execute the expression at all.
			return ExpressionType.None;
		}

		/// <summary>
		/// Binary search by character index, using the probe itself as the comparer. The list must
		/// be sorted by CharIdx, and FindFalseExpressionsTokens returns it sorted that way.
		/// </summary>
		public bool IsCulprit(int aCurrentIndex, int aLength, List<CulpritsLocation> aCulprits)
		{
			var lCulprit = new CulpritsLocation()
			{
				CharIdx = (uint)aCurrentIndex
			};
			var lBinarySearch = aCulprits.BinarySearch(lCulprit, lCulprit);

			return lBinarySearch >= 0;
		}

		/// <summary>
		/// Returns the evaluator's culprit tokens in an expression, sorted by character index. The
		/// context can be a journey, which is checked against its default values, or a journey
		/// point, which is checked against the values in effect before that point.
		/// </summary>
		public List<CulpritsLocation> FindFalseExpressionsTokens(object aRepositoryContext, string aExpression)
		{
			var lCulprits = new List<TextPosition>();
			var lCharCulprits = new List<CulpritsLocation>();

			// A null context, or a point whose parent is not a Journey, gives an empty list.
			if (aRepositoryContext == null)
			{
				return lCharCulprits;
			}

			var lIsJourney = aRepositoryContext is Journey;

			Journey lJourney;

			if (lIsJourney)
			{
				lJourney = aRepositoryContext as Journey;
			}
			else
			{
				// Any non-null context that is not a Journey is treated as a JourneyPoint.
				var lJP = aRepositoryContext as JourneyPoint;
				lJourney = lJP.Parent as Journey;
			}

			if (lJourney == null)
			{
				return lCharCulprits;
			}

			if (!HasRepository(lJourney))
			{
				return lCharCulprits;
			}

			if (lIsJourney)
			{
				using (BeginRepositoryFor(lJourney))
				{
					RefreshAccessRepositoryNoRepository(lJourney);

					// For a journey context, the expression is checked against snapshot default
					// values only.
					Expresso.FindCulprits(aExpression, ref lCulprits);

					foreach (var lCulp in lCulprits)
					{
						var lLocation = new CulpritsLocation
						{
							CharIdx = lCulp.CharIdx,
							LineNumber = lCulp.LineNumber
						};
						
						lCharCulprits.Add(lLocation);
					}
				}
			}
			else
			{
				var lJP = aRepositoryContext as JourneyPoint;

				using (BeginRepositoryFor(lJourney))
				{
					RefreshAccessRepositoryNoRepository(lJourney);

					using (new Expresso.ScriptStateRegion())
					{
						//~implemented AMB-3448 - FindCulprits also needs to be guarded by MissingMethodState etc
						using (new MarkMissingMethods(lJP))
						{
							// In ValidatingScript mode, stored method values for the point apply,
							// and calls without stored values are recorded on it.
							using (new MissingMethodState(MissingMethodLookupModes.ValidatingScript, lJP))
							{
								//Set the current Journeypoint values
								var lSnapShot = GetJourneyPointSnapshotVariables(lJP);

								foreach (var lValue in lSnapShot)
								{
									// Each variable is set to the value it had just before this
									// point, which is the PreviousValue from the snapshot list.
									ZenreLio.Scripting.AccessHelper.SetVariable(lValue.FullName, lValue.DataType, lValue.PreviousValue);
								}

								// Counting the calls lets stored return values line up with the
								// expression's method calls.
								using (new MethodCallCounter())
								{
									Expresso.FindCulprits(aExpression, ref lCulprits);
								}

								foreach (var lCulp in lCulprits)
								{
									var lLocation = new CulpritsLocation
									{
										CharIdx = lCulp.CharIdx,
										LineNumber = lCulp.LineNumber
									};

									lCharCulprits.Add(lLocation);
								}
							}
						}
					}
				}
			}

			// Sorted so that IsCulprit can binary search the result.
			lCharCulprits.Sort((i1, i2) => i1.CharIdx.CompareTo(i2.CharIdx));

			return lCharCulprits;
		}

		public void RewindJourneyTo(JourneyPoint aJourneyPoint)
		{
			// The point only selects the journey; the whole parent journey is re-evaluated from
			// its first point.
			var lJourney = aJourneyPoint.Parent as Journey;

			ReevalauateJourney(lJourney);
		}

		/// <summary>
		/// Determines, for each action available at a point, whether its path to the target holds.
		/// The results are written onto each action: validity, inconclusiveness and the first false
		/// or inconclusive model.
		/// </summary>
		public void EvaluateJourneyActions(Journey aJourney, JourneyPoint aJourneyPoint, List<JourneyPointAction> aResult)
		{
			if (!ScriptingManager.Instance.UseBuiltInScriptSupport)
			{
				return;
			}

			using (BeginRepositoryFor(aJourney))
			{
				foreach (var lAction in aResult)
				{
					// Each action starts from the same state, the point's captured values, so one
					// action's evaluation does not affect the next.
					using (new Expresso.ScriptStateRegion())
					{
						//Refresh Repii to the current state
						RefreshAccessRepositoryNoRepository(aJourneyPoint);

						//Evaluate Model and Jump Nodes
						var lPathValue = true;
						using (new MissingMethodState(MissingMethodLookupModes.EvaluatingBranches, lAction))
						{
							// Reset before evaluation; the unknown-function callback may set it to
							// true while the path is evaluated.
							lAction.IsInconclusivePath = false;

							// The points after this one, in list order. They are matched by
							// position against the models on the path.
							var lSuccessorJourneyPoints = new List<JourneyPoint>();
							foreach (var lJp in aJourney.JourneyPoints)
							{
								if (lJp.IdxInJourney > aJourneyPoint.IdxInJourney)
									lSuccessorJourneyPoints.Add(lJp);
							}

							var inconclusivePath = false;
							BusinessModel firstFalseModelOnPath = null;
							BusinessModel firstInconclusiveModelOnPath = null;

							var result = EvaluateFlowPath(null, lAction.PathToTarget, lSuccessorJourneyPoints,
															ref inconclusivePath, ref firstFalseModelOnPath, ref firstInconclusiveModelOnPath);
							// An action already marked inconclusive during evaluation stays that
							// way; otherwise it takes the path result's flag.
							lAction.IsInconclusivePath = !lAction.IsInconclusivePath ? inconclusivePath : lAction.IsInconclusivePath;
							// A null result, which means there is no target path, leaves the path
							// counted as valid.
							if (result != null)
								lPathValue = result.Value;
							lAction.IsValidPath = lPathValue;

							// The model references are replaced only when something was found, so
							// earlier values stay otherwise.
							if (firstFalseModelOnPath != null)
								lAction.FirstFalseModelOnPath = new ModelReference<BusinessModel>(firstFalseModelOnPath);

							if (firstInconclusiveModelOnPath != null)
								lAction.FirstInconclusiveModelOnPath = new ModelReference<BusinessModel>(firstInconclusiveModelOnPath);
						}
					}
				}
			}
		}

		/// <summary>
		/// Public entry point that resets the repository to the context point's values and
		/// evaluates a path. The first false and first inconclusive models it finds are discarded.
		/// </summary>
		public bool? EvaluateFlowPath(Journey aJourney, BusinessModel aStartObject, JourneyPoint aContextPoint, IEnumerable<ModelReference<BusinessModel>> aTargetPath,
										ref bool aInconclusive, IList<JourneyPoint> aSuccessorJourneyPoints = null)
		{
			// Without built-in script support every path counts as valid.
			if (!ScriptingManager.Instance.UseBuiltInScriptSupport)
			{
				return true;
			}

			using (BeginRepositoryFor(aJourney))
			{
				using (new Expresso.ScriptStateRegion())
				{
					//Refresh Repii to the current state
					RefreshAccessRepositoryNoRepository(aContextPoint);

					// These receive the first false and first inconclusive models but are not
					// returned.
					BusinessModel firstFalseModelOnPath = null;
					BusinessModel firstInconclusiveModelOnPath = null;
					bool? result = EvaluateFlowPath(aStartObject, aTargetPath, aSuccessorJourneyPoints, ref aInconclusive, ref firstFalseModelOnPath, ref firstInconclusiveModelOnPath);

					return result;
				}
			}
		}

		/// <summary>
		/// Walks the start object and then each model on the path, tracking whether the branch
		/// taken after the latest condition is consistent. It returns null only when aTargetPath is
		/// null.
		/// </summary>
		private bool? EvaluateFlowPath(BusinessModel aStartObject, IEnumerable<ModelReference<BusinessModel>> aTargetPath, IList<JourneyPoint> aSuccessorJourneyPoints,
										ref bool aInconclusive, ref BusinessModel aFirstFalseModelOnPath, ref BusinessModel firstInconclusiveModelOnPath)
		{
			//Evaluate Model and Jump Nodes
			var lPathValue = true;
			// The first false and first inconclusive models are reset, and the first non-null
			// result for each is kept below.
			aFirstFalseModelOnPath = null;
			firstInconclusiveModelOnPath = null;
			var lIsInCondition = false;
			var lCurrentCorectness = true;
			var lHasBeenSetCorrectOnce = false;

			// A position counter. The k-th evaluated model, with the start object counting as the
			// first, is compared with the k-th successor point.
			var lReEvalJourneyPointCounter = 0;
			//Check if Oean-Modelle can be overruled by the situation in na sjourney, as long as Jps exist
			var lReEvalJourneyPointCount = (aSuccessorJourneyPoints == null ? 0 : aSuccessorJourneyPoints.Count());
			// Overwritten by each EvaluateModel call, so the flag mostly reflects the latest
			// evaluated model.
			aInconclusive = false;
			var lStoreInconclusivenessFlags = false;

			//Evalute the contextmodel, especially the jump
			if (aStartObject != null)
			{
				bool? lEval;
				if (aSuccessorJourneyPoints != null && lReEvalJourneyPointCounter < lReEvalJourneyPointCount)
				{
					//Special the case where the Start Object is a Jump Node, wher we need to overdide the Y/N
					var lJourneyPoint = aSuccessorJourneyPoints[lReEvalJourneyPointCounter];
					// When the model matches the aligned point, it is evaluated with that point's
					// stored method values, and it inherits the point's inconclusive flag if not
					// already inconclusive.
					if (lJourneyPoint.ModelReference.Model == aStartObject)
					{
						using (new MissingMethodState(MissingMethodLookupModes.EvaluatingBranchesWithMethodValue, lJourneyPoint))
						{
							lEval = EvaluateModel(aStartObject, ref aInconclusive, null);
							if (aInconclusive && firstInconclusiveModelOnPath == null)
								firstInconclusiveModelOnPath = aStartObject;

							aInconclusive = !aInconclusive ? lJourneyPoint.IsInconclusive : aInconclusive;
						}
					}
					else
					{
						lEval = EvaluateModel(aStartObject, ref aInconclusive, null);
						if (aInconclusive && firstInconclusiveModelOnPath == null)
						{
							firstInconclusiveModelOnPath = aStartObject;
						}
					}
				}
				else
				{
					lEval = EvaluateModel(aStartObject, ref aInconclusive, null);
					if (aInconclusive && firstInconclusiveModelOnPath == null)
					{
						firstInconclusiveModelOnPath = aStartObject;
					}
				}
				// The counter advances whether or not the model matched.
				lReEvalJourneyPointCounter++;

				if (lEval != null)
				{
					lCurrentCorectness = lEval.Value;
					lHasBeenSetCorrectOnce = true;
				}

				// Starting at a condition means the first output pin on the path is checked
				// against its result.
				if (aStartObject is Condition)
				{
					lIsInCondition = true;
				}
			}

			if (aTargetPath != null)
			{
				foreach (var lDialogueElementRef in aTargetPath)
				{
					var lModelObject = lDialogueElementRef.Model;

					// Null references on the path are skipped and do not advance the counter.
					if (lModelObject != null)
					{
						bool? lEval;
						if (aSuccessorJourneyPoints != null && lReEvalJourneyPointCounter < lReEvalJourneyPointCount)
						{
							var lJourneyPoint = aSuccessorJourneyPoints[lReEvalJourneyPointCounter];
							if (lJourneyPoint.ModelReference.Model == lModelObject)
							{
								using (new MissingMethodState(MissingMethodLookupModes.EvaluatingBranchesWithMethodValue, lJourneyPoint))
								{
									lEval = EvaluateModel(lModelObject, ref aInconclusive, null);
									if (aInconclusive && firstInconclusiveModelOnPath == null)
										firstInconclusiveModelOnPath = lModelObject;

									aInconclusive = !aInconclusive ? lJourneyPoint.IsInconclusive : aInconclusive;
								}
							}
							else
							{
								lEval = EvaluateModel(lModelObject, ref aInconclusive, null);
								if (aInconclusive && firstInconclusiveModelOnPath == null)
								{
									firstInconclusiveModelOnPath = lModelObject;
									aInconclusive = true;
								}
							}
						}
						else
						{
							lEval = EvaluateModel(lModelObject, ref aInconclusive, null);
							if (aInconclusive && firstInconclusiveModelOnPath == null)
							{
								firstInconclusiveModelOnPath = lModelObject;
								aInconclusive = true;
							}
						}
						lReEvalJourneyPointCounter++;

						//Si far we are good as long aplied branches are Y
						if (lEval != null && lPathValue == true)
						{
							//Only Condition models override the Y/N value
							if (!(lModelObject is Condition))
							{
								// While the path still holds, a non-condition result replaces the
								// current correctness. In practice this comes only from input
								// pins, since only Condition-type expressions give results.
								lCurrentCorectness = lEval.Value;
								lHasBeenSetCorrectOnce = true;

								// Only the first false model is kept.
								if (aFirstFalseModelOnPath == null)
								{
									if (!lCurrentCorectness)
									{
										aFirstFalseModelOnPath = lModelObject;
									}
								}
							}
						}

						//If this is a condition we care about the second argument
						if (lModelObject is Condition)
						{
							// A condition's result, or the lack of one, sets up the check at the
							// next output pin. An unknown result clears lHasBeenSetCorrectOnce, so
							// that pin cannot make the path false.
							lStoreInconclusivenessFlags = true;

							if (lEval != null)
							{
								lCurrentCorectness = lEval.Value;
								lHasBeenSetCorrectOnce = true;
							}
							else
							{
								lHasBeenSetCorrectOnce = false;
							}
							//Reset The Branch value
							lPathValue = true;
						}

						// At an output pin after a condition, pin 0 with a false condition or pin
						// 1 with a true condition makes the path false. For example, a false
						// condition followed by pin 0 gives false, and followed by pin 1 leaves
						// the path true.
						var lPin = lModelObject as Pin;
						//Check if this is the pin that we visited, in which case we have to test for any NO states
						if (lPin != null && lPin.PinType == PinType.Output)
						{
							//Check if there are any N pins on the way
							if (lIsInCondition)
							{
								if (lPin.PinIndex == 0 && lCurrentCorectness == false)
								{
									if (lHasBeenSetCorrectOnce)
										lPathValue = false;
								}
								else if (lPin.PinIndex == 1)
								{
									if (lCurrentCorectness == true)
									{
										if (lHasBeenSetCorrectOnce)
											lPathValue = false;
									}
								}

								//Clear State Markers
								lIsInCondition = false;
								// The condition state is reset so that a later pin is not checked
								// against the same condition again.
								lHasBeenSetCorrectOnce = false;
							}
						}

						// Right after a condition, the out flag is replaced with the global
						// inconclusive flag, and both global flags are cleared.
						if (lStoreInconclusivenessFlags == true)
						{
							lStoreInconclusivenessFlags = false;
							aInconclusive = EvaluationInconclusive;
							IsInconclusiveRelevant = false;
							EvaluationInconclusive = false;
						}
					}
				}
			}
			else
			{
				// A null path gives null, and the callers handle null in their own way.
				return null;
			}

			// Because each condition sets the value back to true, the result reflects the branch
			// after the last condition on the path.
			return lPathValue;
		}

		/// <summary>
		/// Evaluates the Model On The Snapshot (used by Simulation Manager effectively to predict values (ex. Conditions)
		/// </summary>
		/// <param name="aJourney"></param>
		/// <param name="aJourneyPoint"></param>
		/// <param name="aBusinessModel"></param>
		public bool? EvaluateModelOnSnapshot(Journey aJourney, JourneyPoint aJourneyPoint, BusinessModel aBusinessModel)
		{
			// Without built-in script support the model counts as true.
			if (!ScriptingManager.Instance.UseBuiltInScriptSupport)
			{
				return true;
			}

			using (BeginRepositoryFor(aJourney))
			{
				using (new Expresso.ScriptStateRegion())
				{
					//Refresh Repii to the current state
					RefreshAccessRepositoryNoRepository(aJourneyPoint);

					// The inconclusive result is discarded; only the boolean outcome is returned.
					var lInconclusiveness = false;
					var lResult = EvaluateModel(aBusinessModel, ref lInconclusiveness, aJourneyPoint);

					return lResult;
				}
			}
		}

		/// <summary>
		/// Convenience overload for a model reference. The inconclusive flag is discarded.
		/// </summary>
		bool? EvaluateModel(ModelReference<BusinessModel> aReference, JourneyPoint aJourneyPoint = null)
		{
			bool lInconclusive = false;
			return EvaluateModel(aReference.Model, ref lInconclusive, aJourneyPoint);
		}

		/// <summary>
		/// Runs a model's expression in the current repository. It returns a boolean only for
		/// Condition-type expressions that run without error, and null otherwise.
		/// </summary>
		bool? EvaluateModel(BusinessModel aBusinessModel, ref bool aInconclusive, JourneyPoint aJourneyPoint = null)
		{
			if (aBusinessModel is IModelWithExpression)
			{
				ExpressionType lExpressionType = TypeFromObject(aBusinessModel as IModelWithExpression);

				if (lExpressionType != ExpressionType.None)
				{
					// The call counter scope wraps the run, so stored method values line up with
					// the calls in this expression.
					using (new MethodCallCounter())
					{
						// Set only for conditions and input pins, and cleared again right after
						// execution.
						IsInconclusiveRelevant = (aBusinessModel is Condition || (aBusinessModel is Pin && (aBusinessModel as Pin).PinType == PinType.Input));
						var lDesignformExpression = ScriptingManager.Instance.ConvertScriptToDesignForm(aBusinessModel as IModelWithExpression);
						ExpressoVariable lVarResult = Expresso.Execute(lDesignformExpression, false);
						// The global flag, which the callback may have set during execution, is
						// moved into the out parameter and reset, so the next evaluation starts
						// clean.
						aInconclusive = EvaluationInconclusive;
						EvaluationInconclusive = false;
						IsInconclusiveRelevant = false;

						if (lVarResult.Type == WeakDataType.Error)
						{
							// Errors are logged with the evaluator's last error text, and the
							// method then returns null.
							ApplicationManifest.GetLogger().Attention(Capi.ArtGetLastError());
						}
						else
						{
							// Outcome-type expressions are executed for their effect on variables,
							// but no value is returned for them.
							if (lExpressionType == ExpressionType.Condition)
								return lVarResult.AsBoolean;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the value of a variable at a given JourneyPoint after evaluating the journey.
		/// </summary>
		/// <param name="aJourneyPoint">The JourneyPoint.</param>
		/// <param name="aNs">The Namespace.</param>
		/// <param name="aVar">Scripting Name of the Variable.</param>
		/// <returns>The value of the variable or null if it could not be found.</returns>
		public Tuple<object, object> GetSnapshotVariable(JourneyPoint aJourneyPoint, string aNs, string aVar)
		{
			// Returns the (before, at) value pair for the first variable whose namespace and
			// scripting name both match, or null when no variable matches.
			var lSnapshots = GetJourneyPointSnapshotVariables(aJourneyPoint);

			foreach (var lSnapshot in lSnapshots)
			{
				if (lSnapshot.NamespaceName == aNs && lSnapshot.ScriptingName == aVar)
				{
					return new Tuple<object, object>(lSnapshot.PreviousValue, lSnapshot.Value);
				}
			}
			return null;
		}

		/// <summary>
		/// Supports Both Return Types of Global Variables()
		/// Checks if the Snapshot default value of the variable is different than the
		/// Default value of the variable.
		/// </summary>
		/// <param name="aTargetVariable"></param>
		/// <returns></returns>
		public static bool IsVariableOverriden(object aTargetVariable)
		{
			// Accepts either a snapshot variable or a VariableInformation. Any other type hits
			// DebugUtils.Fail and returns false.
			DebugUtils.Verify(aTargetVariable != null, "TargetVariable is null");

			var lGlobalVariable = aTargetVariable as VariableSnapshot;
			if (lGlobalVariable != null)
			{
				return IsVariableOverriden(lGlobalVariable);
			}

			var lLocalVariable = aTargetVariable as VariableInformation;
			if (lLocalVariable != null)
			{
				return IsVariableOverriden(lLocalVariable);
			}

			DebugUtils.Fail("Invalid type for IsVariableOverriden {0}", aTargetVariable.GetType().Name);
			return false;
		}

		/// <summary>
		/// Compares a snapshot variable's default with the default of the global variable it refers
		/// to.
		/// </summary>
		private static bool IsVariableOverriden(VariableSnapshot aModel)
		{
			var lParent = aModel.Parent as Namespace;

			// A snapshot not under a Namespace counts as overridden.
			if (lParent == null)
				return true;

			var lNamespaceName = lParent.ScriptingName;
			// The lookup goes by reference id first and then by namespace and scripting name; see
			// GetVariable.
			var lVariable = GetVariable(aModel.ReferenceId, lNamespaceName, aModel.ScriptingName);

			// A global variable that cannot be found is logged and counted as overridden.
			if (lVariable == null)
			{
				ApplicationManifest.GetLogger().Attention("Referenced Variable was not found for VariableInformation: Id: {0} {1}.{2}", aModel.ReferenceId, lNamespaceName, aModel.ScriptingName);
				return true;
			}

			return VariableValueDifferent(lVariable.DefaultValue, aModel.DefaultValue);
		}

		/// <summary>
		/// Numeric first values are compared after both sides are converted to int, so 1.4 and 1
		/// count as equal. Otherwise the values differ when the second one is null or not equal to
		/// the first.
		/// </summary>
		public static bool VariableValueDifferent(object aVal1, object aVal2)
		{
			if (aVal1 is double || aVal1 is float || aVal1 is int)
			{
				var lVar1 = Convert.ToInt32(aVal1);
				var lVar2 = Convert.ToInt32(aVal2);

				var lMath = Math.Abs(lVar1 - lVar2);

				return lMath > 0;
			}
			else
			{
				return aVal2 == null || !aVal2.Equals(aVal1);
			}
		}

		public static Variable GetVariable(VariableInformation aInfo)
		{
			return GetVariable(aInfo.ReferenceId, aInfo.NamespaceName, aInfo.ScriptingName);
		}

		/// <summary>
		/// Looks the variable up by id first. If that fails, it scans the global namespaces by
		/// scripting name, and the last matching namespace and the last matching variable win.
		/// </summary>
		public static Variable GetVariable(ulong aId, string aNamespace, string aVariableName)
		{
			var lVariable = ModelRepository.Instance.GetModel<Variable>(aId);

			//??This is a hack to Restore the state 

			if (lVariable == null)
			{
				var lNsObjects = ScriptingManager.Instance.GetAllNamespaces();
				Namespace lNamespace = null;

				foreach (var lNsObj in lNsObjects)
				{
					if (lNsObj.ScriptingName == aNamespace)
						lNamespace = lNsObj;
				}

				// Returns null when no namespace has the given scripting name.
				if (lNamespace == null)
					return null;

				foreach (var lNsVariable in lNamespace.Variables)
				{
					if (lNsVariable.ScriptingName == aVariableName)
						lVariable = lNsVariable;
				}
			}

			return lVariable;
		}

		/// <summary>
		/// Tells whether a value differs from a variable's default. Unless one side is a bool, both
		/// sides are compared as doubles; for example 3 and 3.0 are equal.
		/// </summary>
		public static bool IsDifferent(Variable aOriginalVariable, object aTestValue)
		{
			//Handle Floats and Ints as floats
			if (!(aOriginalVariable.DefaultValue is bool) && !(aTestValue is bool))
			{
				// A non-null value that is not an int, double or float still counts as set, and is
				// compared as 0.
				double lTVal1 = 0;
				var lTVal1IsSet = false;
				if (aTestValue != null)
				{
					lTVal1IsSet = true;
					if (aTestValue is int)
					{
						lTVal1 = (int)aTestValue;
					}
					else if (aTestValue is double)
					{
						lTVal1 = (double)aTestValue;
					}
					else if (aTestValue is float)
					{
						lTVal1 = (float)aTestValue;
					}
				}

				double lTVal2 = 0;
				var lTVal2IsSet = false;
				if (aOriginalVariable.DefaultValue != null)
				{
					lTVal2IsSet = true;
					if (aOriginalVariable.DefaultValue is int)
					{
						lTVal2 = (int)aOriginalVariable.DefaultValue;
					}
					else if (aOriginalVariable.DefaultValue is double)
					{
						lTVal2 = (double)aOriginalVariable.DefaultValue;
					}
					else if (aOriginalVariable.DefaultValue is float)
					{
						lTVal2 = (float)aOriginalVariable.DefaultValue;
					}
				}

				// When both sides are null, the numeric comparison is skipped and the final check
				// below reports a difference.
				if (lTVal2IsSet || lTVal1IsSet)
				{
					//Apply Conversion Logic
					var lMath = Math.Abs(lTVal2 - lTVal1);

					// double.Epsilon is the smallest positive double, so this amounts to exact
					// numeric equality.
					if (lMath < double.Epsilon)
					{
						return false;
					}

					return true;
				}
			}

			// Bools, and values that fell through, are compared with Equals. A null test value
			// always counts as different.
			if (aTestValue != null && aTestValue.Equals(aOriginalVariable.DefaultValue))
				return false;

			return true;
		}

		/// <summary>
		/// Same rule as IsDifferent, applied to the value recorded at the point against the global
		/// default. A missing global variable is logged and counted as overridden.
		/// </summary>
		private static bool IsVariableOverriden(VariableInformation aModel)
		{
			var lVariable = GetVariable(aModel.ReferenceId, aModel.NamespaceName, aModel.ScriptingName);

			if (lVariable == null)
			{
				ApplicationManifest.GetLogger().Attention("Referenced Variable was not found for VariableInformation: Id: {0} {1}.{2}", aModel.ReferenceId, aModel.NamespaceName, aModel.ScriptingName);
				return true;
			}

			//Handle Floats and Ints as floats
			if (!(lVariable.DefaultValue is bool) && !(aModel.Value is bool))
			{
				double lTVal1 = 0;
				var lTVal1IsSet = false;
				if (aModel.Value != null)
				{
					lTVal1IsSet = true;
					if (aModel.Value is int)
					{
						lTVal1 = (int)aModel.Value;
					}
					else if (aModel.Value is double)
					{
						lTVal1 = (double)aModel.Value;
					}
					else if (aModel.Value is float)
					{
						lTVal1 = (float)aModel.Value;
					}
				}

				double lTVal2 = 0;
				var lTVal2IsSet = false;
				if (lVariable.DefaultValue != null)
				{
					lTVal2IsSet = true;
					if (lVariable.DefaultValue is int)
					{
						lTVal2 = (int)lVariable.DefaultValue;
					}
					else if (lVariable.DefaultValue is double)
					{
						lTVal2 = (double)lVariable.DefaultValue;
					}
					else if (lVariable.DefaultValue is float)
					{
						lTVal2 = (float)lVariable.DefaultValue;
					}
				}

				if (lTVal2IsSet || lTVal1IsSet)
				{
					//Apply Conversion Logic
					var lMath = Math.Abs(lTVal2 - lTVal1);

					if (lMath < double.Epsilon)
					{
						return false;
					}

					return true;
				}
			}

			if (aModel.Value != null && aModel.Value.Equals(lVariable.DefaultValue))
				return false;

			return true;
		}

		/// <summary>
		/// Runs after every executed order. Each journey flagged through FlagJourneyAsDirty is
		/// fully re-evaluated synchronously, and then the set is emptied.
		/// </summary>
		void OnExecutedOrder(CustodianModes aAactiontype, IOrder aAorder)
		{
			lock (sDirtyCachedJourneys)
			{
				//Refresh all dirty Journeys
				foreach (var lId in sDirtyCachedJourneys)
				{
					// Ids that no longer resolve to a Journey are dropped without evaluation.
					var lJourney = ModelRepository.Instance.GetModel(lId) as Journey;
					if (lJourney != null)
						ReevalauateJourney(lJourney);
				}

				//Clear the Dirty Flags
				sDirtyCachedJourneys.Clear();
			}
		}

		/// <summary>
		/// Marks the manager as not ready and waits, up to the worker's timeout, for the worker to
		/// acknowledge. It then releases all repositories and resets the used ids to 0 and 1. The
		/// worker thread keeps running.
		/// </summary>
		public void PurgeSimulationManager()
		{
			IsReady = false;

			PurgeBackgroundThread();

			Repository.ReleaseAll();

			mCacheRepositories.Clear();
			mUsedRepositoryIds.Clear();

			mUsedRepositoryIds.Add(0);
			mUsedRepositoryIds.Add(1);
		}

		public void ClearRepositoryFor(Journey aTemporaryJourney)
		{
		}

		#region AMB-3109
		public bool CanClearMethodList(JourneyPoint aJourneyPoint)
		{
			// Without built-in script support the method list can never be cleared.
			if (!ScriptingManager.Instance.UseBuiltInScriptSupport)
			{
				return false;
			}
			// A point in a temporary object hierarchy, or one whose lock is acquired, may have its
			// method list cleared.
			if (TemporaryModelHelper.IsInTemporaryObjectHierarchy(aJourneyPoint))
			{
				return true;
			}

			if (LockManager.Instance.IsAcquired(aJourneyPoint))
			{
				return true;
			}

			return false;
		}
		#endregion

		[DebuggerStepThrough]
		string Indent()
		{
			// Four spaces per indent level.
			return "".PadLeft(mMainThreadIndent * 4);
		}

		/// <summary>
		/// A relative path, resolved against the process's working directory.
		/// </summary>
		private const string mLogFile = "simulation.log";
		/// <summary>
		/// Calls to this and the other TRACE_ON methods are removed unless that symbol is defined.
		/// </summary>
		[Conditional("TRACE_ON")]
		[DebuggerStepThrough]
		private void PushLogMethod(string aMethod = "")
		{
			if (aMethod != "")
				PrintDebug("Method: \"{0}\"");
			PrintDebug("{{");
			mMainThreadIndent++;
		}

		[Conditional("TRACE_ON")]
		[DebuggerStepThrough]
		private void PrintToAll(string aMessage, params object[] aParams)
		{
			// Each message is appended to the log file and also sent to the application logger at
			// debug level.
			using (StreamWriter w = File.AppendText(mLogFile))
			{
				w.WriteLine(aMessage, aParams);
			}
			ApplicationManifest.GetLogger().Debug(aMessage, aParams);
		}

		[Conditional("TRACE_ON")]
		[DebuggerStepThrough]
		private void PrintDebug(string aFormat, params object[] aParams)
		{
			var lIndent = Indent();
			string.Concat(lIndent, aFormat);
		}

		[Conditional("TRACE_ON")]
		[DebuggerStepThrough]
		private void PopLogMethod(string aExitMethod = "", params object[] aParams)
		{
			if (aExitMethod != "")
				PrintDebug("Exit: {0}", aExitMethod);
			mMainThreadIndent--;
			PrintDebug("}}");
		}

		void StartBackgroundJourneyRefresh()
		{
			// A background thread, so it does not keep the process alive on exit.
			mThread = new Thread(WorkerDoWork);
			mThread.IsBackground = true;
			mThread.Name = "Journey Refresh Thread";
			mThreadRunning = true;
			mThread.Start();
		}

		/// <summary>
		/// Asks the worker to pause and waits up to 3000 ms for its acknowledgement. After a
		/// timeout the purge continues anyway.
		/// </summary>
		void PurgeBackgroundThread()
		{
			mPurgeRequest = true;
			mPurgeRequestEvent.WaitOne(3000);
			mPurgeRequest = false;
		}

		/// <summary>
		/// Worker loop. It wakes at least once a second to answer purge requests. When signaled, it
		/// takes a snapshot of the dirty background ids, clears the set, and re-evaluates each
		/// journey in the snapshot.
		/// </summary>
		void WorkerDoWork()
		{
			try
			{
				while (mThreadRunning)
				{
					var lContinue = mWaitForModification.WaitOne(1000);

					// On a timeout, a pending purge is acknowledged and the loop keeps waiting.
					if (lContinue == false)
					{
						if (mPurgeRequest)
						{
							mPurgeRequestEvent.Set();
						}

						continue;
					}

					// If a purge is pending when the event is signaled, the event is left set, so
					// the queued ids are processed once the purge flag is cleared.
					if (mPurgeRequest)
					{
						mPurgeRequestEvent.Set();
						continue;
					}

					// The event is reset before the set is drained, so ids added during processing
					// signal the event again and are handled in the next round.
					mWaitForModification.Reset();

					ulong[] lIdArray;
					lock (sDirtyBackgroundJourneys)
					{
						lIdArray = sDirtyBackgroundJourneys.ToArray();
						sDirtyBackgroundJourneys.Clear();
					}

					foreach (var lId in lIdArray)
					{
						// Stopping here drops the rest of the snapshot, because those ids were
						// already removed from the set.
						if (mPurgeRequest || !mThreadRunning || !ScriptingManager.Instance.UseBuiltInScriptSupport)
						{
							break;
						}

						try
						{
							var lJourney = ModelRepository.Instance.GetModel(lId) as Journey;

							if (lJourney != null)
							{
								// Journeys that are not set and sane are skipped.
								if (!HierarchicalModelHelper.IsSetAndSane(lJourney))
									continue;

								// This call waits for the UI thread, so every point shows
								// IsRefreshing before evaluation starts clearing the flags in
								// groups.
								ApplicationManifest.InvokeUiDispatcher<object>(() =>
								{
									foreach (var jp in lJourney.JourneyPoints)
									{
										jp.IsRefreshing = true;
									}
									return null;
								}, DispatcherPriority.Normal);

								BackgroundReevaluateJourney(lJourney);

								// The hierarchy is invalidated asynchronously after evaluation,
								// and the next journey can start before the invalidation runs.
								ApplicationManifest.BeginInvokeUiDispatcher(new Action(() => lJourney.Invalidate(HierarchicalListHelper.InvalidationType.Hierarchy)), DispatcherPriority.Normal);
							}
						}
						catch (Exception lEx)
						{
							// A failure in one journey is logged, and the loop moves on to the
							// next id.
							ApplicationManifest.GetLogger().DumpException(lEx, "JourneyRefreshThread");
						}

						if (mPurgeRequest)
						{
							mPurgeRequestEvent.Set();
						}
					}
				}
			}
			catch (Exception lEx)
			{
				// An exception escaping the loop ends the worker thread.
				ApplicationManifest.GetLogger().DumpException(lEx, "JourneyRefreshThread");
			}
		}

		/// <summary>
		/// For every locked journey, other than those under the fixed parent id, the hierarchy is
		/// invalidated. Each point that refers to the changed model has its stored method values
		/// cleared and repopulated, and its journey is queued for the worker.
		/// </summary>
		void TestJourneysForContainedExpressionModel(IModelWithExpression aModelWithExpression)
		{
			var lJourneys = ModelRepository.Instance.GetModels<Journey>();

			lock (sDirtyBackgroundJourneys)
			{
				foreach (var lJourney in lJourneys)
				{
					//IGNORE THIS JOURNEY!!
					if (lJourney.Parent != null && lJourney.Parent.Id == InstanceIdManager.GetFixedId(DummyParentId))
					{
						continue;
					}

					// Journeys whose lock is not acquired are neither invalidated nor queued.
					if (!LockManager.Instance.IsAcquired(lJourney))
					{
						continue;
					}

					lJourney.Invalidate(HierarchicalListHelper.InvalidationType.Hierarchy);

					foreach (var lPoint in lJourney.JourneyPoints)
					{
						if (lPoint.ModelReference.IsAlive && lPoint.ModelReference.Model == aModelWithExpression)
						{
							sDirtyBackgroundJourneys.Add(lJourney.Id);

							// This runs synchronously on the calling thread, because
							// ClearReturnValues evaluates the point again through
							// PopuplateNewJourneyPoint.
							ClearReturnValues(lPoint);
						}
					}
				}
			}

			// The count is read after the lock is released; any queued id wakes the worker.
			if (sDirtyBackgroundJourneys.Count > 0)
			{
				mWaitForModification.Set();
			}
		}

		/// <summary>
		/// Queues every journey, other than those under the fixed parent id, for background
		/// re-evaluation, whether or not it is locked.
		/// </summary>
		public void FlagAllJourneysForRefresh()
		{
			var lJourneys = ModelRepository.Instance.GetModels<Journey>();

			lock (sDirtyBackgroundJourneys)
			{
				foreach (var lJourney in lJourneys)
				{
					//IGNORE THIS JOURNEY!!
					if (lJourney.Parent != null && lJourney.Parent.Id == InstanceIdManager.GetFixedId(DummyParentId))
					{
						continue;
					}

					GetOrCreateRepositoryFor(lJourney);
					sDirtyBackgroundJourneys.Add(lJourney.Id);
				}
			}

			if (sDirtyBackgroundJourneys.Count > 0)
			{
				mWaitForModification.Set();
			}
		}

		public void Dispose()
		{
			// The worker notices the flag within its one-second wait, and Join gives it up to 3000
			// ms to finish.
			mThreadRunning = false;
			mThread.Join(3000);
		}

		/// <summary>
		/// Selects how the unknown-function callback treats a call.
		/// </summary>
		public enum MissingMethodLookupModes
		{
			/// <summary>
			/// No lookup mode: the callback returns an empty variable and records nothing.
			/// </summary>
			None,
			/// <summary>
			/// Stored values are used; missing calls are recorded on the point when marking is
			/// enabled.
			/// </summary>
			TakingAction,
			/// <summary>
			/// Only the current action's inconclusive-path flag is updated.
			/// </summary>
			EvaluatingBranches,
			/// <summary>
			/// Stored values are used; missing calls make the point inconclusive without recording
			/// their names.
			/// </summary>
			EvaluatingBranchesWithMethodValue,
			/// <summary>
			/// Like TakingAction, but a missing call also sets HasMissingMethod.
			/// </summary>
			ValidatingScript, //AMB-3308
		}

		/// <summary>
		/// Clears the point's stored method values only when the user confirms with Yes.
		/// </summary>
		public void AskToClearReturnValues(JourneyPoint aJourneyPoint)
		{
			var lCaption = RootModel.Instance.TextRepository.LocalizeStringNoFormat("Elravo.ModelsEx.PresentationDialogs.ClearMethodReturnValues.Description");
			var lResult = MessageBoxEx.Show(lCaption, string.Empty, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation);

			if (lResult == System.Windows.MessageBoxResult.Yes)
			{
				ClearReturnValues(aJourneyPoint);
			}
		}

		/// <summary>
		/// Drops all stored method values and missing names for the point, then repopulates it.
		/// Repopulating may record the missing names again.
		/// </summary>
		public void ClearReturnValues(JourneyPoint aJourneyPoint)
		{
			aJourneyPoint.MissingMethodNames.Clear();
			aJourneyPoint.ProcessedMissingMethods = 0;
			aJourneyPoint.ExpressionMethodReturnValues.Clear();
			aJourneyPoint.IsInconclusive = false;

			PopuplateNewJourneyPoint(aJourneyPoint.Parent as Journey, aJourneyPoint);
		}

		/// <summary>
		/// Expects at least one pending missing name, and assumes aMethodName is the first one. The
		/// value is stored under the next free key (0, 1, 2 in supply order), which matches the
		/// call counter minus one during evaluation.
		/// </summary>
		public void SupplyMissingMethodValue(JourneyPoint aJourneyPoint, string aMethodName, object aSelectedValue)
		{
			aJourneyPoint.MissingMethodNames.RemoveAt(0);
			aJourneyPoint.ExpressionMethodReturnValues.Add(aJourneyPoint.ProcessedMissingMethods, new ElravoTuple<string, object>(aMethodName, aSelectedValue));
			aJourneyPoint.ProcessedMissingMethods++;

			try
			{
				// Evaluation restarts at this point, so later points see the new value.
				ReevaluateJourneyAt(aJourneyPoint, true);

				// The point stays inconclusive while any names remain. For example, with calls f()
				// and g() pending, supplying f leaves g pending.
				if (aJourneyPoint.MissingMethodNames.Count == 0)
				{
					aJourneyPoint.IsInconclusive = false;
				}
			}
			catch (Exception)
			{
				// AMB-3448 JourneyPointInspector returns undefined values is thrown in ValidatingScript mode
			}

			// The point is invalidated even when evaluation threw an exception.
			aJourneyPoint.Invalidate(HierarchicalListHelper.InvalidationType.Hierarchy, HierarchicalListHelper.InvalidationFlags.None);
		}

		/// <summary>
		/// Called by the evaluator for every unknown function. The first parameter holds the method
		/// name. The result is a stored value when one matches, and an empty variable otherwise.
		/// </summary>
		private static ExpressoVariable OnExpressoUnknownFunction(ExpressoVariable[] aParameters)
		{
			// Counts as the main thread when the UI dispatcher has access, or when the thread
			// check is disabled.
			var lMainThread = !mCheckForMainThread || ApplicationManifest.GetUiDispatcher().CheckAccess();

			var lName = aParameters[0].AsString;

			// Without a lookup mode the call is not counted, so stored-value keys line up only
			// with calls made under a mode.
			if (MissingMethodLookupMode == MissingMethodLookupModes.None)
				return new ExpressoVariable();

			// Only main-thread calls advance the counter, so background calls cannot shift the
			// keys of stored values.
			if (lMainThread)
				mCurrentMethodCallCounter++;

			//We need to clear all missing methods first
			if (mInitialMethodValueClear)
			{
				// A one-time clear of the current point's missing names, consumed on the first
				// main-thread call.
				if (lMainThread)
				{
					CurrentJourneyPointInQuestion.MissingMethodNames.Clear();
					mInitialMethodValueClear = false;
				}
			}

			//JourneyPoint
			if (lMainThread && CurrentJourneyPointInQuestion != null && MissingMethodLookupMode == MissingMethodLookupModes.TakingAction)
			{
				// In TakingAction mode a stored value is returned when one exists. Otherwise, when
				// marking is on, the point becomes inconclusive and the method name is recorded.
				ExpressoVariable lVariable;
				if (GetStoredMethodValue(lName, out lVariable))
				{
					return lVariable;
				}

				if (MarkMissingMethods)
				{
					EvaluationInconclusive = true;
					CurrentJourneyPointInQuestion.IsInconclusive = true;
					CurrentJourneyPointInQuestion.MissingMethodNames.Add(lName);
				}
			}

			// In EvaluatingBranchesWithMethodValue mode a missing value makes the point
			// inconclusive, but no name is recorded.
			if (lMainThread && CurrentJourneyPointInQuestion != null && MissingMethodLookupMode == MissingMethodLookupModes.EvaluatingBranchesWithMethodValue)
			{
				ExpressoVariable lVariable;
				if (GetStoredMethodValue(lName, out lVariable))
				{
					return lVariable;
				}

				CurrentJourneyPointInQuestion.IsInconclusive = true;
				EvaluationInconclusive = true;
			}

			//Action
			if (lMainThread && CurrentActionInQuestion != null && MissingMethodLookupMode == MissingMethodLookupModes.EvaluatingBranches)
			{
				// Only conditions and input pins make the action's path inconclusive; any other
				// model clears both the path flag and the global flag.
				if (IsInconclusiveRelevant)
				{
					EvaluationInconclusive = true;
					CurrentActionInQuestion.IsInconclusivePath = true;
				}
				else
				{
					EvaluationInconclusive = false;
					CurrentActionInQuestion.IsInconclusivePath = false;
				}
			}

			//Final Validating
			if (lMainThread && CurrentJourneyPointInQuestion != null && MissingMethodLookupMode == MissingMethodLookupModes.ValidatingScript)
			{
				// In ValidatingScript mode a missing value sets HasMissingMethod in every case,
				// and records the name only when marking is on.
				ExpressoVariable lVariable;
				if (GetStoredMethodValue(lName, out lVariable))
				{
					return lVariable;
				}

				HasMissingMethod = true;

				if (MarkMissingMethods)
				{
					EvaluationInconclusive = true;
					CurrentJourneyPointInQuestion.IsInconclusive = true;
					CurrentJourneyPointInQuestion.MissingMethodNames.Add(lName);
				}
			}

			// When no stored value matched, or on another thread, the evaluator gets an empty
			// variable.
			return new ExpressoVariable();
		}

		/// <summary>
		/// Looks up the value stored for the current call position (counter minus one) on the
		/// current point. It succeeds only if the stored method name matches and the value is a
		/// bool or an int.
		/// </summary>
		static bool GetStoredMethodValue(string methodName, out ExpressoVariable aVariable)
		{
			aVariable = null;

			// Requires a current point; every caller checks that first.
			if (CurrentJourneyPointInQuestion.ExpressionMethodReturnValues.ContainsKey(mCurrentMethodCallCounter - 1))
			{
				var methodKey = CurrentJourneyPointInQuestion.ExpressionMethodReturnValues[mCurrentMethodCallCounter - 1];
				// A different method name at this position means the stored values no longer match
				// the expression's calls, so the call is treated as missing.
				if (methodName != methodKey.Item1)
				{
					return false;
				}
				if (methodKey.Item2 is bool)
				{
					aVariable = new ExpressoVariable((bool)methodKey.Item2);
					return true;
				}
				if (methodKey.Item2 is int)
				{
					aVariable = new ExpressoVariable((int)methodKey.Item2);
					return true;
				}
			}

			// Values of any other type are treated as missing.
			return false;
		}

		#endregion
	}
}
