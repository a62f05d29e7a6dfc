/*
 * Maps each journey property to a numeric id and a name constant. It also returns a property's
 * PropertySchema from any model implementing ICJourney, or null otherwise.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Diagramming;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization.SnapshotSerializer;
using Elravo.ModelFramework.VersionConversion;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.DisplayFilter;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.Custodian.ChangeObjects;
using Elravo.Tools.StaticUtils;
using Elravo.Tools.Exceptions;
using Elravo.Tools.GeneratorFramework;

namespace ZenreLio.Journeys
{
	public class CJourney
	{
		/// <summary>
		/// These numbers are used as indices into the interface schema's Properties, so they must
		/// match that schema.
		/// </summary>
		public enum Properties
		{
			PlayerCharacters = 1,
			JourneyPoints = 2,
			JourneyState = 3,
			JourneySettings = 4,
			RecordModeBackup = 5,
			PresetPath = 6,
			PresetPathStartIndex = 7,
			VariableSnapshotChecksum = 8,
			KeepOverridenVariables = 9,
		}

		public const string JourneyPointsProperty = "JourneyPoints";
		public const string JourneyStateProperty = "JourneyState";
		public const string PlayerCharactersProperty = "PlayerCharacters";
		public const string JourneySettingsProperty = "JourneySettings";
		public const string RecordModeBackupProperty = "RecordModeBackup";
		public const string PresetPathProperty = "PresetPath";
		public const string PresetPathStartIndexProperty = "PresetPathStartIndex";
		public const string VariableSnapshotChecksumProperty = "VariableSnapshotChecksum";
		/// <summary>
		/// This constant has no matching Properties value, so GetProperty cannot look it up.
		/// </summary>
		public const string SimulationViewModeProperty = "SimulationViewMode";
		public const string KeepOverridenVariablesProperty = "KeepOverridenVariables";

		public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
		{
			ICJourney casted = aModel as ICJourney;
			// A null model also gives null, because the as cast yields null. The enum value is
			// cast to int to pick the index; for example, JourneyState picks index 3.
			return casted == null ? null : (PropertySchema)casted.JourneyInterfaceSchema.Properties[(int)aProperty];
		}
	}
}
