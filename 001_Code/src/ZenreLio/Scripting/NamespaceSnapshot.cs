/*
 * NamespaceSnapshot extends Namespace with one ulong, ReferenceId, written through
 * Custodians.Instance.SettingValue like the inherited properties, and inherits variables, text,
 * scripting name and disposal unchanged. It overrides TypeInfo and ClassSchema and hides
 * StaticTypeInfo, so instance and static lookups report the snapshot type rather than Namespace.
 */
using Elravo.ModelFramework.Custodian;

namespace ZenreLio.Scripting
{
	/// <summary>
	/// Copy of a namespace taken for a journey; ReferenceId names the namespace it was taken from.
	/// </summary>
	[ModelFramework.Schema.ClassId(166)]
	public class NamespaceSnapshot : ZenreLio.Scripting.Namespace, ZenreLio.Scripting.ICNamespaceSnapshotModel
	{
		/// <summary>
		/// Zero until set; it names the namespace the snapshot was taken from.
		/// </summary>
		private ulong mReferenceId;

		[ModelFramework.Attributes.ApiExposedProperty(ReadOnly = true)]
		public ulong ReferenceId
		{
			get
			{
				return mReferenceId;
			}
			set
			{
				Custodians.Instance.SettingValue<ulong>(this, "ReferenceId", mReferenceId, value, delegate(ulong aVal)
				{
					mReferenceId = aVal;
				});
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public override ModelFramework.Schema.IClassSchema ClassSchema
		{
			get
			{
				return sClassSchema;
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public ModelFramework.Schema.IInterfaceSchema NamespaceSnapshotModelInterfaceSchema
		{
			get
			{
				return sNamespaceSnapshotModelInterfaceSchema;
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}

		/// <summary>
		/// Hides Namespace.StaticTypeInfo; a static call through Namespace still returns the
		/// Namespace info.
		/// </summary>
		[ModelFramework.Attributes.TransientModelProperty]
		public static new Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}

		private static Elravo.ModelFramework.Schema.IClassSchema sClassSchema = null;
		private static ModelFramework.Schema.IInterfaceSchema sNamespaceSnapshotModelInterfaceSchema = null;
		private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = Elravo.Tools.StaticUtils.TypeInfoManager.GetTypeInfo(typeof(NamespaceSnapshot));
	}
}
