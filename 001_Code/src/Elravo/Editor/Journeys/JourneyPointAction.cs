/*
 * Represents one outgoing action from a journey point in the editor. It holds the action type and
 * the successor model. When a connection path is supplied, it also holds the target reached at the
 * end of that path, plus the last connection on the path and that connection's target pin. The
 * successor, target and predecessor references are observable caching references that this object
 * owns and releases in Dispose. The path evaluation flags and models are assigned after
 * construction, while every other value is set only by the constructor. Equality, hashing and
 * ordering members let actions be deduplicated and sorted, and a shared comparer is exposed
 * statically.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreLio.Journeys;
using ZenreLio.Journeys.Tools;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;
using ZalreZo.StaticUtils;
namespace Elravo.Editor.Journeys
{

	public class JourneyPointAction : UiModel
	{

		public const string ActionTypeProperty = "ActionType";
		public const string SuccessorProperty = "Successor";
		private static readonly TypeInfo sTypeInfo;

		public static JourneyPointActionEqualityComparer EqualityComparer { get; private set; }

		static JourneyPointAction()
		{
			sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(JourneyPointAction));
			EqualityComparer = new JourneyPointActionEqualityComparer();

		}

		/// <summary>
		/// Overload for an action without a connection path; passing null makes Target refer
		/// directly to the successor's id.
		/// </summary>
		public JourneyPointAction(JourneyActionTypes aActionType,
														  BusinessModel aSuccessor,
														  JourneyPointTypes aSuccessorJourneyPointType,
														  int aIndexInParentCollection,
														  bool aIsEnabled)
			: this(aActionType, aSuccessor, null, aSuccessorJourneyPointType, aIndexInParentCollection, aIsEnabled)
		{
		}

		public JourneyPointAction(JourneyActionTypes aActionType,
										  BusinessModel aSuccessor,
										  List<ModelReference<BusinessModel>> aPathToTarget,
										  JourneyPointTypes aSuccessorJourneyPointType,
										  int aIndexInParentCollection,
										  bool aIsEnabled)
		{
			ActionType = aActionType;
			Successor = new ObservableModelReferenceCachingDisplaynameAndType<BusinessModel>(aSuccessor);
			SuccessorJourneyPointType = aSuccessorJourneyPointType;
			IndexInParentCollection = aIndexInParentCollection;
			IsEnabled = aIsEnabled; //This is by purpose set initially and then never changed during this object's lifetime

			if (aPathToTarget != null)
			{
				PathToTarget = aPathToTarget;
				// With a path, Target is the diagram item that follows the model of the last path
				// entry, not the successor itself.
				Target = new ObservableModelReferenceCachingDisplaynameAndType<BusinessModel>(ConnectionHelper.GetNextDiagramItem(PathToTarget[PathToTarget.Count - 1].Model));
				Connection lastConnection = null;
				// Walks backwards over at most the last five path entries and stops at the first
				// Connection; for a six-entry path with its Connection at index 3, i runs 5, 4, 3
				// and stops there.
				for (var i = PathToTarget.Count - 1; i >= PathToTarget.Count - 5 && lastConnection == null; i--)
				{
					lastConnection = PathToTarget[i].Model as Connection;
				}
				// The predecessor connection and pin are set only when a Connection was found;
				// otherwise both stay null.
				if (DebugUtils.Verify(lastConnection != null, "Inconsistent path to target, inform JaDo!"))
				{
					PathPredecessorConnection = new ObservableModelReferenceCachingDisplaynameAndType<Connection>(lastConnection);
					PathPredecessorPin = new ObservableModelReferenceCachingDisplaynameAndType<Pin>(lastConnection.TargetPin.Model);
				}
			}
			else
			{
				Target = new ObservableModelReferenceCachingDisplaynameAndType<BusinessModel>(Successor.Id);
			}
		}

		public JourneyActionTypes ActionType { get; private set; }

		public ObservableModelReferenceCachingDisplaynameAndType<BusinessModel> Successor { get; private set; }

		public ObservableModelReferenceCachingDisplaynameAndType<BusinessModel> Target { get; private set; }

		public List<ModelReference<BusinessModel>> PathToTarget { get; private set; }

		public ObservableModelReferenceCachingDisplaynameAndType<Pin> PathPredecessorPin { get; private set; }

		public ObservableModelReferenceCachingDisplaynameAndType<Connection> PathPredecessorConnection { get; private set; }

		public JourneyPointTypes SuccessorJourneyPointType { get; private set; }

		public int IndexInParentCollection { get; private set; }

		public bool IsEnabled { get; private set; }

		/// <summary>
		/// These path evaluation results are assigned from outside after construction and take part
		/// in Equals.
		/// </summary>
		public bool IsValidPath { get; set; }

		public bool IsInconclusivePath { get; set; }

		public ModelReference<BusinessModel> FirstFalseModelOnPath { get; set; }

		public ModelReference<BusinessModel> FirstInconclusiveModelOnPath { get; set; }

		/// <summary>
		/// Matches a journey point that references the same model as Successor and was reached by
		/// an action type that JourneyHelper treats as equivalent to ActionType.
		/// </summary>
		public bool IsEquivalentTo(JourneyPoint aJourneyPoint)
		{
			return Successor.Id == aJourneyPoint.ModelReference.Id && JourneyHelper.AreEquivalent(ActionType, aJourneyPoint.ReachedByActionType);
		}

		/// <summary>
		/// Orders by action type, then successor point type, then position in the parent
		/// collection; two actions with equal types at indexes 2 and 5 compare as negative.
		/// </summary>
		public int CompareTo(JourneyPointAction aOther)
		{
			if (ReferenceEquals(this, aOther))
			{
				return 0;
			}

			var result = ActionType.CompareTo(aOther.ActionType);
			if (result != 0)
			{
				return result;
			}

			var typeCompareResult = SuccessorJourneyPointType.CompareTo(aOther.SuccessorJourneyPointType);
			if (typeCompareResult != 0)
			{
				return typeCompareResult;
			}

			return IndexInParentCollection.CompareTo(aOther.IndexInParentCollection);
		}

		public bool Equals(JourneyPointAction aOther)
		{
			if (aOther == null) { return false; }

			return
									IsEnabled == aOther.IsEnabled
				&& ActionType == aOther.ActionType
				&& Successor.Id == aOther.Successor.Id
				&& IsValidPath == aOther.IsValidPath
								&& IsInconclusivePath == aOther.IsInconclusivePath
				&& SuccessorJourneyPointType == aOther.SuccessorJourneyPointType
				&& (PathToTarget == null) == (aOther.PathToTarget == null)
				&& ((PathToTarget == null && aOther.PathToTarget == null) || PathToTarget.SequenceEqual(aOther.PathToTarget))
				&& Equals(FirstFalseModelOnPath, aOther.FirstFalseModelOnPath)
				&& Equals(FirstInconclusiveModelOnPath, aOther.FirstInconclusiveModelOnPath);
		}

		/// <summary>
		/// Combines the field hashes with XOR; unset path models contribute 0.
		/// </summary>
		public override int GetHashCode()
		{
			return IsEnabled.GetHashCode()
						 ^ ActionType.GetHashCode()
						 ^ Successor.Id.GetHashCode()
						 ^ Target.Id.GetHashCode()
							^ IsInconclusivePath.GetHashCode()
						 ^ IsValidPath.GetHashCode()
						 ^ SuccessorJourneyPointType.GetHashCode()
						 ^ (FirstFalseModelOnPath == null ? 0 : FirstFalseModelOnPath.Id.GetHashCode())
						 ^ (FirstInconclusiveModelOnPath == null ? 0 : FirstInconclusiveModelOnPath.Id.GetHashCode());
		}

		/// <summary>
		/// Releases the owned references; the predecessor references exist only for actions built
		/// with a path ending in a Connection, hence the null checks.
		/// </summary>
		public override void Dispose()
		{
			Successor.Dispose();
			Target.Dispose();
			if (PathPredecessorPin != null)
			{
				PathPredecessorPin.Dispose();
			}
			if (PathPredecessorConnection != null)
			{
				PathPredecessorConnection.Dispose();
			}
			base.Dispose();
		}

		/// <summary>
		/// Delegates to the instance Equals and GetHashCode so that collections and set operations
		/// can use value-based equality through the static EqualityComparer.
		/// </summary>
		public class JourneyPointActionEqualityComparer : IEqualityComparer<JourneyPointAction>
		{
			public bool Equals(JourneyPointAction x, JourneyPointAction y)
			{
				return x.Equals(y);
			}

			public int GetHashCode(JourneyPointAction obj)
			{
				return obj.GetHashCode();
			}
		};

		/// <summary>
		/// All instances return the one type info looked up in the static constructor.
		/// </summary>
		[TransientModelProperty]
		public override TypeInfo TypeInfo
		{
			get { return sTypeInfo; }
		}

		[TransientModelProperty]
		public static TypeInfo StaticTypeInfo
		{
			get { return sTypeInfo; }
		}

	}
}
