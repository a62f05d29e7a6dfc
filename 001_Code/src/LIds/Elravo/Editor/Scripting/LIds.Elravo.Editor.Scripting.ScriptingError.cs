/*
 * Holds string keys for scripting error texts: one nested class per error case, each with a
 * Caption and a Detail constant. Every value is the constant's own qualified name without the
 * leading LIds segment, so a key can be derived from its C# path and back.
 */
namespace LIds.Elravo.Editor.Scripting
{
	public  static  partial  class  ScriptingError
	{
		public static  partial  class  NoError
		{
			/// <summary>
			/// Caption key; like every constant here it is const, so its value is copied into each
			/// calling assembly at compile time and a change needs those callers rebuilt.
			/// </summary>
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.NoError.Caption";

			/// <summary>
			/// Detail key: the same path as Caption, with Detail as the last segment instead.
			/// </summary>
			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.NoError.Detail";

		}

		public static  partial  class  MissingVariable
		{
			/// <summary>
			/// The keys of MissingVariable follow the same pattern, with the nested class name as
			/// the second-to-last segment.
			/// </summary>
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.MissingVariable.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.MissingVariable.Detail";

		}

		public static  partial  class  UnknownNamespace
		{
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.UnknownNamespace.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.UnknownNamespace.Detail";

		}

		public static  partial  class  UnknownVariable
		{
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.UnknownVariable.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.UnknownVariable.Detail";

		}

		public static  partial  class  WrongType
		{
			/// <summary>
			/// A value that no longer matches its path, for example after renaming the nested
			/// class, still compiles; only the string identifies the text.
			/// </summary>
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.WrongType.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.WrongType.Detail";

		}

		public static  partial  class  MismatchBraces
		{
			/// <summary>
			/// Caption and Detail keys for MismatchBraces; the key carries the class name, not the
			/// message text.
			/// </summary>
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.MismatchBraces.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.MismatchBraces.Detail";

		}

		public static  partial  class  IncompleteExpression
		{
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.IncompleteExpression.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.IncompleteExpression.Detail";

		}

		public static  partial  class  AssignmentInCondition
		{
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.AssignmentInCondition.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.AssignmentInCondition.Detail";

		}

		public static  partial  class  OperatorExpected
		{
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.OperatorExpected.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.OperatorExpected.Detail";

		}

		public static  partial  class  InvalidConditionExpression
		{
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.InvalidConditionExpression.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.InvalidConditionExpression.Detail";

		}

		public static  partial  class  TypeCannotBeUsedHere
		{
			/// <summary>
			/// Each value embeds its class name, so no two cases here share a key.
			/// </summary>
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.TypeCannotBeUsedHere.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.TypeCannotBeUsedHere.Detail";

		}

		public static  partial  class  NoInstruction
		{
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.NoInstruction.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.NoInstruction.Detail";

		}

		public static  partial  class  MissingMethod
		{
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.MissingMethod.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.MissingMethod.Detail";

		}

		public static  partial  class  BadAssignmentInInstruction
		{
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.BadAssignmentInInstruction.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.BadAssignmentInInstruction.Detail";

		}

		public static  partial  class  NoChainedAssignments
		{
			/// <summary>
			/// A new case is added as another nested class holding both a Caption and a Detail
			/// constant built the same way.
			/// </summary>
			public const  string  Caption = "Elravo.Editor.Scripting.ScriptingError.NoChainedAssignments.Caption";

			public const  string  Detail = "Elravo.Editor.Scripting.ScriptingError.NoChainedAssignments.Detail";

		}

	}

}
