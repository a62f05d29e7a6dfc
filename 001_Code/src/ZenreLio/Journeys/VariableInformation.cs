/*
 * Holds an immutable snapshot of one script variable for display. Its identity, type and
 * description are copied from a VariableSnapshot, and the caller supplies the initial, previous
 * and current values and the override flag. Every field is readonly and set once in the
 * constructor, so each property only returns a captured value.
 */
using Elravo.ModelFramework;
using ZenreLio.Scripting;

namespace ZenreLio.Journeys
{
	public class VariableInformation : PropertyChangedNotifier
	{
		private readonly ulong mReferenceId;
		private readonly string mDescription;
		private readonly VariableType mDataType;
		private readonly string mScriptingName;

		private readonly object mValue;
		private readonly object mPreviousValue;
		private readonly object mInitialValue;

		private readonly string mFullName;
		private readonly string mNamespaceName;

		private readonly bool mOverriden;

		public VariableInformation(VariableSnapshot aOriginVariable, object aInitialValue, object aPreviousValue, object aValue, bool aOverriden)
		{
			mReferenceId = aOriginVariable.ReferenceId;
			// Requires the variable's parent to be a Namespace; with any other parent the cast
			// yields null and the ScriptingName access throws.
			mNamespaceName = (aOriginVariable.Parent as Namespace).ScriptingName;
			mScriptingName = aOriginVariable.ScriptingName;
			mDataType = aOriginVariable.DataType;
			mDescription = aOriginVariable.Description;
			mPreviousValue = aPreviousValue;
			mValue = aValue;
			mOverriden = aOverriden;
			mInitialValue = aInitialValue;

			// The fully qualified name is computed once here instead of on each FullName read.
			mFullName = AccessHelper.GetFullyQualifiedName(aOriginVariable);
		}

		public object Value { get { return mValue; } }

		public string ScriptingName { get { return mScriptingName; } }

		public VariableType DataType { get { return mDataType; } }

		public string Description { get { return mDescription; } }

		public string FullName { get { return mFullName; } }

		public ulong ReferenceId { get { return mReferenceId; } }

		public string NamespaceName { get { return mNamespaceName; } }

		public bool IsOverriden { get { return mOverriden; } }

		public object PreviousValue { get { return mPreviousValue; } }

		public object InitialValue { get { return mInitialValue; } }
	}
}
