/*
 * Defines a model whose value is a collection of dependencies on other models, registered with
 * class id 42 and marked transient. The constructor works in custodian mode and appends five
 * validator types to the model. They check mandatory presence, allowed types, asset mime types,
 * model templates and the maximum reference count. Writes to Value go through the custodian
 * SettingValue call. Schema and type info come from static fields shared by all instances.
 */
using System;
using System.Collections.Generic;

using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using ZenreLio.General.ModelCustomization.Tools;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General.ModelCustomization
{
	/// <summary>
	/// A reference trait value for referencing a strip of other models.
	/// </summary>
	[ClassId(42)]
	[TransientModel]
	public class ReferenceStripTraitValue : ReferenceTraitValue, IReferenceStripTraitValue
	{
		/// <summary>
		/// Fixed id built from a constant GUID and handed to the base constructor; the new modifier
		/// hides the sId declared in the base class.
		/// </summary>
		public new static readonly ulong sId = InstanceIdManager.CreateFixedId(new Guid("{8226EB20-47DD-473D-BA53-1263D04C22AE}"));

		private static IClassSchema sClassSchema = null;
		private static IInterfaceSchema sReferenceStripTraitValueInterfaceSchema = null;
		private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(ReferenceStripTraitValue));

		/// <summary>
		/// Backing field for Value; it is disposed together with this model.
		/// </summary>
		private ReferenceStripTraitValueModelDependencyCollection mValue;

		/// <summary>
		/// Initializes the ReferenceStripTraitValue.
		/// </summary>
		public ReferenceStripTraitValue() : base(sId)
		{
			// The validator list is extended inside a DoInCustodianMode callback on this instance
			// rather than by a direct call.
			this.DoInCustodianMode(mdl =>
				{
					ValidatorTypes.AddRange(
						TypeInfoManager.GetTypeInfo(typeof(TraitMandatoryReferenceStripValueValidator)),
					    TypeInfoManager.GetTypeInfo(typeof(TraitReferenceStripValueTypeConstraintValidator)),
					    TypeInfoManager.GetTypeInfo(typeof(TraitReferenceStripValueAssetMimeTypeConstraintValidator)),
					    TypeInfoManager.GetTypeInfo(typeof(TraitReferenceStripValueModelTemplateConstraintValidator)),
					    TypeInfoManager.GetTypeInfo(typeof(TraitReferenceStripValueMaximumReferenceCountValidator)));
				});
		}
		
		public ReferenceStripTraitValueModelDependencyCollection Value
		{
			get { return mValue; }
			// The custodians receive the old value, the new value and an assignment callback, and
			// the field changes only through that callback, so assigning mValue directly would
			// bypass them.
			set { Custodians.Instance.SettingValue(this, "Value", mValue, value, aVal => mValue = aVal); }
		}
		
		/// <summary>
		/// Constant -1, independent of how many references mValue holds.
		/// </summary>
		public int MaxReferenceCount { get { return -1; } }

		public override void Dispose()
		{
			// The dependency collection is disposed before the base Dispose runs.
			this.WrappedDispose(mValue);
			base.Dispose();
		}

		/// <summary>
		/// The schema of this model.
		/// </summary>
		[TransientModelProperty]
		public override IClassSchema ClassSchema { get { return sClassSchema; } }

		/// <summary>
		/// The interfaceschema of this model.
		/// </summary>
		[TransientModelProperty]
		public IInterfaceSchema ReferenceStripTraitValueInterfaceSchema { get { return sReferenceStripTraitValueInterfaceSchema; } }

		/// <summary>
		/// The <see cref="TypeInfo"/> object of this type.
		/// </summary>
		[TransientModelProperty]
		public override TypeInfo TypeInfo { get { return sTypeInfo; } }

		/// <summary>
		/// The static <see cref="TypeInfo"/> object of this type.
		/// </summary>
		[TransientModelProperty]
		public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }
	}
}
