/*
 * Maps a fixed set of journey point property identifiers to their schema entries. The Properties
 * enum values serve directly as indexes into the property list of the journey point interface
 * schema that a model exposes. The string constants hold property names, and several of them, such
 * as HasScriptErrors or CurrentValues, have no enum member.
 */
namespace ZenreLio.Journeys
{
	using System.Windows;
	using Elravo.ModelFramework;
	using Elravo.ModelFramework.Expressions;
	using Elravo.ModelFramework.Schema;
	using Elravo.ModelFramework.Serialization;
	using Elravo.ModelFramework.Utils;
	using Elravo.Tools.StaticUtils;


	/// <exclude />
	public static class CJourneyPoint
	{
		/// <exclude />
		public enum Properties
		{
			ModelReference = 3, 
			ParentModelReference = 4, 
			JourneyPointType = 5, 
			ReachedByActionType = 6,
			IdxInJourney = 7, 
			SkippedAtCreation = 8, 
			JourneyPointSettings = 9, 
			ExpressionMethodReturnValues = 10, 
			OriginalExpression = 11, 
		}

		/// <exclude />
		public const string ModelReferenceProperty = "ModelReference";
		/// <exclude />
		public const string ParentModelReferenceProperty = "ParentModelReference";
		/// <exclude />
		public const string JourneyPointTypeProperty = "JourneyPointType";
		/// <exclude />
		public const string ReachByActionTypeProperty = "ReachedByActionType";
		/// <exclude />
		public const string IdxInJourneyProperty = "IdxInJourney";
		/// <exclude />
		public const string SkippedAtCreationProperty = "SkippedAtCreation";
		/// <exclude />
		public const string JourneyPointSettingsProperty = "JourneyPointSettings";
		/// <exclude />
		public const string ExpressionMethodReturnValuesProperty = "ExpressionMethodReturnValues";
		/// <exclude />
		public const string HasScriptErrorsProperty = "HasScriptErrors";
		/// <exclude />
		public const string IsValidPathProperty = "IsValidPath";
		/// <exclude />
		public const string IsInconclusiveProperty = "IsInconclusive";
		/// <exclude />
		public const string MissingMethodNamesProperty = "MissingMethodNames";
		/// <exclude />
		public const string ProcessedMissingMethodsProperty = "ProcessedMissingMethods";
		/// <exclude />
		public const string OriginalExpressionProperty = "OriginalExpression";
		/// <exclude />
		public const string CurrentValuesProperty = "CurrentValues";

		/// <exclude />
		public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
		{
			// The as cast yields null both for a null model and for a model that does not
			// implement ICJourneyPoint, and either case makes the method return null rather than
			// throw.
			ICJourneyPoint lICJourneyPoint = aModel as ICJourneyPoint;
			// The enum's numeric value is the index, so Properties.JourneyPointType reads entry 5
			// of the schema's Properties collection.
			return lICJourneyPoint == null ? null : (PropertySchema)lICJourneyPoint.JourneyPointInterfaceSchema.Properties[(int)aProperty];
		}
	}


	
}
