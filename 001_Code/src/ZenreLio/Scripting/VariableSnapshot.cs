/*
 * Extends Variable with a ReferenceId whose writes go through the custodian singleton. It also
 * exposes the class schema, the model-interface schema and the type info, all of which every
 * instance shares through static fields.
 */
using System.Xml.XPath;
using ZalreZo.Manifests;
using System.Windows;
using System.Security.Cryptography;
using Elravo.ModelFramework.Custodian;

namespace ZenreLio.Scripting
{
	[ModelFramework.Schema.ClassId(167)]
	public class VariableSnapshot : ZenreLio.Scripting.Variable, ZenreLio.Scripting.IVariableSnapshotModel
	{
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
				// The field is written only inside the callback handed to the custodian along with
				// the old and new values, so the custodian decides whether and when that callback
				// runs.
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
		public ModelFramework.Schema.IInterfaceSchema VariableSnapshotModelInterfaceSchema
		{
			get
			{
				return sVariableSnapshotModelInterfaceSchema;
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

		[ModelFramework.Attributes.TransientModelProperty]
		public static new Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}

		private static Elravo.ModelFramework.Schema.IClassSchema sClassSchema = null;
		private static ModelFramework.Schema.IInterfaceSchema sVariableSnapshotModelInterfaceSchema = null;
		/// <summary>
		/// Computed once when the type is initialized, and returned by both the instance TypeInfo
		/// and the static StaticTypeInfo.
		/// </summary>
		private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = Elravo.Tools.StaticUtils.TypeInfoManager.GetTypeInfo(typeof(VariableSnapshot));
	}

}
