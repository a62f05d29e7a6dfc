/*
 * Holds the general project settings: the list of external applications, whether to ask for a
 * commit message, whether to add the change log to it, the spellcheck language and a display name.
 * Each setter passes the property name, the old value, the new value and a delegate that writes
 * the field to Custodians.Instance.SettingValue, so no setter assigns its field directly. The
 * nested ExternalApplicationDefinition is a plain change notifier holding a name, a command and a
 * working directory. Its ICExternalApplicationDefinition contract numbers those three properties.
 * Static schema and type info fields are shared by all instances.
 */
using System;
using System.ComponentModel;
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
using System.Collections.Generic;
using Elravo.ModelFramework.Custodian.ChangeObjects;
using Elravo.Tools.StaticUtils;
using Elravo.Tools.Exceptions;
using Elravo.Tools.GeneratorFramework;

using ZenreLio.General.ProjectSettings;
namespace ZenreLio.General.ProjectSettings
{
	/// <summary>
	/// Container for general project settings.
	/// </summary>
	[DisplayNameByApplication]
	[ClassId(63)]
	public sealed partial class ProjectSettingsGeneral : DiagramItem, IProjectSettingsGeneral
	{

		#region Serialized Class Properties

		/// <summary>
		/// Created in the constructor and bound to this model, so it is set from construction on;
		/// after that it changes only through the setter.
		/// </summary>
		private CustodianObservableList<ExternalApplicationDefinition> mExternalApplications;
		/// <summary>
		/// List of external applications that can be accessed from within elravo.
		/// </summary>
		public CustodianObservableList<ExternalApplicationDefinition> ExternalApplications
		{
			get
			{
				return mExternalApplications;
			}
			set
			{
				// The field is written only by this delegate, so it changes only when the
				// custodian calls it. The name string passed here must match the property name, as
				// it does in every setter in this class.
				Custodians.Instance.SettingValue(this, "ExternalApplications", mExternalApplications, value, delegate(CustodianObservableList<ExternalApplicationDefinition> aVal) {mExternalApplications = aVal;}, CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		/// Ask for a commit message before performing the pack and commit operation
		/// </summary>
		public bool AskForCommitMessage
		{
			get
			{
				return mAskForCommitMessage;
			}
			set
			{
				Custodians.Instance.SettingValue(this, "AskForCommitMessage", mAskForCommitMessage, value, delegate(bool aVal) {mAskForCommitMessage = aVal;}, CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		/// Defaults to true, so new settings ask for a commit message until the setting is turned
		/// off.
		/// </summary>
		private bool mAskForCommitMessage = true;
		/// <summary>
		/// Add recent changes to a commit message
		/// </summary>
		public bool AddChangeLogToCommitMessage
		{
			get
			{
				return mAddChangeLogToCommitMessage;
			}
			set
			{
				Custodians.Instance.SettingValue(this, "AddChangeLogToCommitMessage", mAddChangeLogToCommitMessage, value, delegate(bool aVal) {mAddChangeLogToCommitMessage = aVal;}, CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		/// Also defaults to true, so the change log is added to commit messages until the setting
		/// is turned off.
		/// </summary>
		private bool mAddChangeLogToCommitMessage = true;
		/// <summary>
		/// The language to use for the spellchecker (empty value disables spellchecking)
		/// </summary>
		public string SpellcheckLanguage
		{
			get
			{
				return mSpellcheckLanguage;
			}
			set
			{
				Custodians.Instance.SettingValue(this, "SpellcheckLanguage", mSpellcheckLanguage, value, delegate(string aVal) {mSpellcheckLanguage = aVal;}, CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		/// Starts as the empty string, which the property treats as spellchecking switched off.
		/// </summary>
		private string mSpellcheckLanguage = string.Empty;
		public override string DisplayName
		{
			get
			{
				return mDisplayName;
			}
			set
			{
				// Overrides the base display name with this class's own field, stored through the
				// custodian like the other settings.
				Custodians.Instance.SettingValue(this, "DisplayName", mDisplayName, value, delegate(string aVal) {mDisplayName = aVal;}, CustodianPropertyFlag.None);
			}
		}
		
		private string mDisplayName = string.Empty;

		/// <summary>
		/// Class containing information about external applications defined in elravo.
		/// </summary>
		[Serializable]
		[ClassId(97)]
		[Elravo.ModelFramework.Serialization.SnapshotSerializer.Snapshotable]
		public partial class ExternalApplicationDefinition : PropertyChangedNotifier, ICExternalApplicationDefinition
		{
			private string mName;
			/// <summary>
			/// Name of the desired external application.
			/// </summary>
			public string Name
			{
				get
				{
					return mName;
				}
				set
				{
					// Unlike the outer settings, these setters write the field directly and then
					// raise the change notification, without going through Custodians. The field
					// is set first, so listeners see the new value. The same false argument is
					// passed for all three properties.
					mName = value;
				RaisePropertyChanged("Name", false);
				}
			}
			
			private string mCommand;
			/// <summary>
			/// Command to open the desired external application.
			/// </summary>
			public string Command
			{
				get
				{
					return mCommand;
				}
				set
				{
					mCommand = value;
				RaisePropertyChanged("Command", false);
				}
			}
			
			private string mWorkingDirectory;
			/// <summary>
			/// Working directory for the desired external application.
			/// </summary>
			public string WorkingDirectory
			{
				get
				{
					return mWorkingDirectory;
				}
				set
				{
					mWorkingDirectory = value;
				RaisePropertyChanged("WorkingDirectory", false);
				}
			}
			#region Non-Serialized Class Properties
			/// <summary>
			/// Static, so all definitions share one class schema; ClassSchema returns it unchanged.
			/// </summary>
			private static IClassSchema sClassSchema = null;
			/// <see cref="BaseModel.ClassSchema"/>
			[TransientModelProperty]
			public IClassSchema ClassSchema
			{
				get
				{
					return sClassSchema;
				}
			}
			private static IInterfaceSchema sExternalApplicationDefinitionInterfaceSchema = null;
			[TransientModelProperty]
			public IInterfaceSchema ExternalApplicationDefinitionInterfaceSchema
			{
				get
				{
					return sExternalApplicationDefinitionInterfaceSchema;
				}
			}
			#endregion Non-Serialized Class Properties
			#region Constructors
			// Default constructor for generic use
			public ExternalApplicationDefinition()
			{
			}
			#endregion Constructors
		}

		/// <summary>
		/// The PropertyId values 1 to 3 number Name, Command and WorkingDirectory. The schema
		/// property gives access to the interface schema that describes them.
		/// </summary>
		[InterfaceId(52)]
		public interface ICExternalApplicationDefinition : IContract
		{
			[PropertyId(1)]
			string Name { get; set; }

			[PropertyId(2)]
			string Command { get; set; }

			[PropertyId(3)]
			string WorkingDirectory { get; set; }

			IInterfaceSchema ExternalApplicationDefinitionInterfaceSchema { get; }
		}

		#endregion Serialized Class Properties

		#region Non-Serialized Class Properties
		private static IClassSchema sClassSchema = null;
		/// <see cref="BaseModel.ClassSchema"/>
		[TransientModelProperty]
		public override IClassSchema ClassSchema
		{
			get
			{
				return sClassSchema;
			}
		}
		private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
		[TransientModelProperty]
		public IInterfaceSchema DisplayNameInterfaceSchema
		{
			get
			{
				return sDisplayNameInterfaceSchema;
			}
		}
		/// <summary>
		/// Static, so all ProjectSettingsGeneral instances share one interface schema for these
		/// settings.
		/// </summary>
		private static IInterfaceSchema sProjectSettingsGeneralInterfaceSchema = null;
		[TransientModelProperty]
		public IInterfaceSchema ProjectSettingsGeneralInterfaceSchema
		{
			get
			{
				return sProjectSettingsGeneralInterfaceSchema;
			}
		}
		/// <see cref="BaseModel.TypeInfo"/>
		[TransientModelProperty]
		public override TypeInfo TypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}

		/// <see cref="BaseModel.StaticTypeInfo"/>
		[TransientModelProperty]
		public static TypeInfo StaticTypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}
		/// <summary>
		/// Looked up once at type initialisation and returned by both TypeInfo and StaticTypeInfo.
		/// </summary>
		private static readonly TypeInfo sTypeInfo = 
					TypeInfoManager.GetTypeInfo(typeof(ProjectSettingsGeneral));
		#endregion Non-Serialized Class Properties

		#region Constructors

		public ProjectSettingsGeneral()
		: 
					base()
		{
			// Binds the list to this owner under the name "ExternalApplications", the same name
			// its setter passes to the custodian.
			mExternalApplications = new CustodianObservableList<ExternalApplicationDefinition>(this, "ExternalApplications");
		}

		#endregion Constructors
	}
}
