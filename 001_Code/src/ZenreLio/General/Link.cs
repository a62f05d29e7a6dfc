/*
 * Defines the core of the sealed Link diagram item: a computed display name, disposal of Target
 * and FeatureStorage, and accessors for class schema and type information. DisplayName is worked
 * out again by LinkHelper on every read, and a write only notifies the custodian through
 * SettingCalculatedValue. Dispose releases the target dependency and the feature storage before
 * the base class runs its own disposal. Every schema accessor returns a static slot shared by all
 * Link instances, and both TypeInfo accessors return one object built once per type.
 */
namespace ZenreLio.General
{
	using Elravo.ModelFramework;
	using Elravo.ModelFramework.Schema;
	using ZalreZo;
	using Elravo.ModelFramework.Attributes;
	using ZenreLio.General.ModelCustomization;
	using System;
	using Elravo.ModelFramework.Messaging;
	using Elravo.Tools.Messages;
	using Elravo.ModelFramework.Utils;
	using Elravo.ModelFramework.Custodian;
	using Elravo.ModelFramework.Types;
	using ZenreLio.Worlds;
	using ZenreLio.Notes;
	using ZenreLio.Tools;
	using Elravo.ModelFramework.Serialization;
	using Elravo.Tools.StaticUtils;
	using Elravo.Serialization;
	using Elravo.ModelFramework.Localization;
	using System.Reflection;
	using System.Windows;
	using Elravo.ModelFramework.Interfaces;
  
	[ClassId(26)]
	[Version(3)]
	[HasOptTechnicalName("Lnk")]
	public sealed partial class Link : DiagramItem, ILink
	{
		/// <summary>
		/// Marked as calculated, mutable and localized. There is no backing field, so each read
		/// computes the name again from this Link.
		/// </summary>
		[CalculatedModelProperty]
		[MutableModelProperty]
		[LocalizedStringModelProperty]
		public override string DisplayName
		{
			get
			{
				return LinkHelper.GetLinkDisplayName(this);
			}
			set
			{
				// The assigned value is ignored and only the property name goes to
				// SettingCalculatedValue, so setting DisplayName cannot store a custom name on
				// this class.
				Custodians.Instance.SettingCalculatedValue<string>(this, "DisplayName");
			}
		}

		public override void Dispose()
		{
			// Each wrapper gets the current object and a callback that clears the property through
			// its setter, so the clearing goes through the custodian call rather than writing the
			// field.
			WrappedDisposeMethods.WrappedDispose(this.mTarget, () => this.Target = null);
			WrappedDisposeMethods.WrappedDispose(this.mFeatureStorage, () => this.FeatureStorage = null);
			// Base disposal runs last, after both members have been processed.
			base.Dispose();
		}

		[TransientModelProperty]
		public override IClassSchema ClassSchema
		{
			get
			{
				return sClassSchema;
			}
		}

		[TransientModelProperty]
		public IInterfaceSchema DisplayNameInterfaceSchema
		{
			get
			{
				return sDisplayNameInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public IInterfaceSchema FeatureStorageInterfaceSchema
		{
			get
			{
				return sFeatureStorageInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public override IInterfaceSchema BackgroundColorInterfaceSchema
		{
			get
			{
				return sBackgroundColorInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public override IInterfaceSchema DiagramItemInterfaceSchema
		{
			get
			{
				return sDiagramItemInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public IInterfaceSchema LinkInterfaceSchema
		{
			get
			{
				return sLinkInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public override IInterfaceSchema ShortIdInterfaceSchema
		{
			get
			{
				return sShortIdInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public IInterfaceSchema OptTechnicalNameInterfaceSchema
		{
			get
			{
				return sOptTechnicalNameInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public IInterfaceSchema OwnSectionSettingsInterfaceSchema
		{
			get
			{
				return sOwnSectionSettingsInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public IInterfaceSchema VisibilityInterfaceSchema
		{
			get
			{
				return sVisibilityInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public IInterfaceSchema LinkStyleSettingsInterfaceSchema
		{
			get
			{
				return sLinkStyleSettingsInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public IInterfaceSchema ModelWithCustomizableDisplayNameInterfaceSchema
		{
			get
			{
				return sModelWithCustomizableDisplayNameInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public IInterfaceSchema SelectabilityInterfaceSchema
		{
			get
			{
				return sSelectabilityInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public IInterfaceSchema ModelWithDropShadowInterfaceSchema
		{
			get
			{
				return sModelWithDropShadowInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}

		[TransientModelProperty]
		public static Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}

		/// <summary>
		/// The schema slots are static and shared by every Link. Each starts as null, and its
		/// accessor returns whatever the slot holds at the moment it is read.
		/// </summary>
		private static IClassSchema sClassSchema = null;
		private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
		private static IInterfaceSchema sFeatureStorageInterfaceSchema = null;
		private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;
		private static IInterfaceSchema sDiagramItemInterfaceSchema = null;
		private static IInterfaceSchema sLinkInterfaceSchema = null;
		private static IInterfaceSchema sShortIdInterfaceSchema = null;
		private static IInterfaceSchema sOptTechnicalNameInterfaceSchema = null;
		private static IInterfaceSchema sOwnSectionSettingsInterfaceSchema = null;
		private static IInterfaceSchema sVisibilityInterfaceSchema = null;
		private static IInterfaceSchema sLinkStyleSettingsInterfaceSchema = null;
		private static IInterfaceSchema sModelWithCustomizableDisplayNameInterfaceSchema = null;
		private static IInterfaceSchema sSelectabilityInterfaceSchema = null;
		private static IInterfaceSchema sModelWithDropShadowInterfaceSchema = null;
		/// <summary>
		/// Computed once when the type is initialized; TypeInfo and StaticTypeInfo both return this
		/// instance.
		/// </summary>
		private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(Link));
	}
}
