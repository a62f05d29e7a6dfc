/*
 * Defines the project settings system folder, a sealed model whose identity is fixed, so all
 * instances refer to the same folder. Its type info is looked up once per type and returned by
 * both the instance and the static accessor. The class schema is held in a static field that
 * starts as null and is returned as is.
 */
using System;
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
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using Elravo.Tools.Exceptions;
using Elravo.Tools.GeneratorFramework;

using ZenreLio.General.ProjectSettings;
namespace ZenreLio.General.ProjectSettings
{
	/// <summary>
	/// The constructor passes a GUID-derived fixed id and a constant system name to the base
	/// folder, so each instance gets the same id and name.
	/// </summary>
	[ApiExposedProperty("ProjectSettings", true)]
	[Version(3)]
	[ClassId(62)]
	public sealed class ProjectSettingsFolder : SystemFolder, IQueryableModel
	{
		public const string cTechnicalName = "ProjectSettings";
		/// <summary>
		/// Known instance id for this model
		/// </summary>
		public static readonly ulong sId = InstanceIdManager.CreateFixedId(new System.Guid("{218C5CB4-CB17-4DE9-94DC-12E42C1A6071}"));
		
		/// <summary>
		/// System name (must not be changed)
		/// </summary>
		public static readonly string ProjectSettingsFolderSystemName = "ELRAVO_projectSettingsFolder";

		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		public ProjectSettingsFolder()
			: 
					base(sId, ProjectSettingsFolderSystemName)
		{
		}

		#endregion Constructors

		/// <see cref="BaseModel.ClassSchema"/>
		[TransientModelProperty]
		public override IClassSchema ClassSchema
		{
			get
			{
				return sClassSchema;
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
#region Non-Serialized Class Properties
		/// <summary>
		/// Shared by all instances; ClassSchema hands back whatever this holds, which is null until
		/// it is assigned.
		/// </summary>
		private static IClassSchema sClassSchema = null;
		/// <summary>
		/// Resolved once when the type is initialised. StaticTypeInfo exposes it without an
		/// instance, and TypeInfo returns the same object, so both always agree.
		/// </summary>
		private static readonly TypeInfo sTypeInfo = 
					TypeInfoManager.GetTypeInfo(typeof(ProjectSettingsFolder));
#endregion Non-Serialized Class Properties
	}
}
