/*
 * GlobalVariablesFolder is a sealed SystemFolder whose constructor gives the base a fixed id and a
 * system name, so each instance carries the same identity. It adds only type and schema accessors
 * backed by static fields.
 */
using System;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.Scripting
{
	/// <summary>
	/// Root of the global variables: the namespaces are its children.
	/// </summary>
	[ClassId(153)]
	[Version(2)]
	public sealed class GlobalVariablesFolder : SystemFolder, ICGlobalVariablesFolder
	{
		public GlobalVariablesFolder()
			: base(sId, GlobalVariablesFolderSystemName)
		{
		}

		/// <summary>
		/// Derived from a constant Guid via InstanceIdManager.CreateFixedId and passed to the base
		/// constructor together with the system name below.
		/// </summary>
		public static readonly ulong sId = InstanceIdManager.CreateFixedId(new Guid("{66AB39A3-EA3C-4C48-BAAB-F2EBBE3E6D3A}"));

		public static readonly string GlobalVariablesFolderSystemName = "ELRAVO_globalVariablesFolder";

		[TransientModelProperty]
		public override IClassSchema ClassSchema
		{
			get { return sClassSchema; }
		}

		[TransientModelProperty]
		public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo
		{
			get { return sTypeInfo; }
		}

		[TransientModelProperty]
		public static Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo
		{
			get { return sTypeInfo; }
		}

		[TransientModelProperty]
		public IInterfaceSchema GlobalVariablesFolderInterfaceSchema
		{
			get { return sGlobalVariablesFolderInterfaceSchema; }
		}

		private static IClassSchema sClassSchema = null;
		private static IInterfaceSchema sGlobalVariablesFolderInterfaceSchema = null;
		/// <summary>
		/// Static initializers run in declaration order, and nothing above reads this field while
		/// the type initializes.
		/// </summary>
		private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(GlobalVariablesFolder));
	}
}
