/*
 * Maps each general project setting to a numeric id and a name constant. It also returns a
 * setting's PropertySchema from any model implementing ICProjectSettingsGeneral, or null for any
 * other model.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.General.ProjectSettings
{
	public class CProjectSettingsGeneral
	{
		public enum Properties
		{
			ExternalApplications = 1,
			AskForCommitMessage = 2,
			AddChangeLogToCommitMessage = 3,
			SpellcheckLanguage = 4,
		}

		public const string ExternalApplicationsProperty = "ExternalApplications";
		public const string AskForCommitMessageProperty = "AskForCommitMessage";
		public const string AddChangeLogToCommitMessageProperty = "AddChangeLogToCommitMessage";
		public const string SpellcheckLanguageProperty = "SpellcheckLanguage";

		public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
		{
			ICProjectSettingsGeneral casted = aModel as ICProjectSettingsGeneral;
			// The enum value is used directly as the index into the interface schema's Properties,
			// so these numbers must match that schema.
			return casted == null ? null : (PropertySchema)casted.ProjectSettingsGeneralInterfaceSchema.Properties[(int)aProperty];
		}
	}
}
