/*
 * A business model that stores how a journey point shows its background (color, gradient, image
 * and image positioning modes) and how long it lasts. Every setter hands the property name, the
 * current value, the new value and a write-back lambda to Custodians.Instance.SettingValue. The
 * field therefore changes only when that call runs the lambda. BackgroundImage is the one
 * reference-type setting: it is flagged ReferenceProperty and holds a disposable reference object
 * that Dispose releases. Schema and type information are static and shared by all instances, and
 * the derived JourneySettings adds its own set.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;
using ZenreLio.Assets;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;

#pragma warning disable 168

namespace ZenreLio.Journeys {
    [ClassId((UInt16) 66)]
    public class JourneyPointSettings : BusinessModel, IJourneyPointSettings, IBusinessModel, ILegacyHierarchicalModel, IModelWithParent, INotifyPropertyChanged, IModelUnchainingHandler, IModelChainedHandler, ICParent, IModelWithProjectPartition, IQueryableModel, IBaseModelBase, IModelBase, IPublicPropertyChangedRaiser, INotifyPropertyChanging, IDisposable, IModelDeletedHandler, IModelDeletingHandler, IQueryable, ICProjectPartition, ICJourneyPointSettings, IContract                        
    {
		private ZenreLio.Journeys.JourneyPointBackgroundColorModes mBackgroundColorMode;
		/// <summary>
		/// Starts as a new Color instance, so a fresh model returns a Color rather than null.
		/// </summary>
		private Elravo.ModelFramework.Types.Color mBackgroundColor = new Elravo.ModelFramework.Types.Color();
		private ZenreLio.Journeys.JourneyPointBackgroundImageModes mBackgroundImageMode;
		private ZenreLio.Journeys.JourneyPointBackgroundColorGradientModes mBackgroundColorGradientMode;
		/// <summary>
		/// Created with the model so the reference object exists before any asset is assigned. It
		/// is released in Dispose.
		/// </summary>
		private Elravo.ModelFramework.ObservableModelReferenceCachingDisplayname<ZenreLio.Assets.Asset> mBackgroundImage = new Elravo.ModelFramework.ObservableModelReferenceCachingDisplayname<ZenreLio.Assets.Asset>();
		private ZenreLio.Journeys.JourneyPointBackgroundImagePositioningModes mBackgroundImagePositioningMode;
		private ZenreLio.Journeys.JourneyPointDurationModes mDurationMode;
		/// <summary>
		/// A new model starts with a duration of 10. DurationMode starts at the enum's default
		/// value.
		/// </summary>
		private int mDuration = 10;

		/// <summary>
		/// The reference object is disposed before base.Dispose. The null check is there because
		/// the setter can replace the field.
		/// </summary>
		public override void Dispose() {
            if (mBackgroundImage != null)
                mBackgroundImage.Dispose();
            base.Dispose();
		}

        /// <summary>
        /// The string passed is the name the custodian sees, so it is kept equal to the property
        /// name. The lambda is the only code that writes mBackgroundColorMode.
        /// </summary>
        public ZenreLio.Journeys.JourneyPointBackgroundColorModes BackgroundColorMode { get { return mBackgroundColorMode; }  set { Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "BackgroundColorMode", mBackgroundColorMode, value, (aVal) => mBackgroundColorMode = aVal, ModelFramework.Custodian.CustodianPropertyFlag.None); }  }
		
        public Elravo.ModelFramework.Types.Color BackgroundColor { get { return mBackgroundColor; }  set { Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "BackgroundColor", mBackgroundColor, value, (aVal) => mBackgroundColor = aVal, ModelFramework.Custodian.CustodianPropertyFlag.None); }  }
		
        public ZenreLio.Journeys.JourneyPointBackgroundImageModes BackgroundImageMode { get { return mBackgroundImageMode; }  set { Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "BackgroundImageMode", mBackgroundImageMode, value, (aVal) => mBackgroundImageMode = aVal, ModelFramework.Custodian.CustodianPropertyFlag.None); }  }
		
        public ZenreLio.Journeys.JourneyPointBackgroundColorGradientModes BackgroundColorGradientMode { get { return mBackgroundColorGradientMode; }  set { Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "BackgroundColorGradientMode", mBackgroundColorGradientMode, value, (aVal) => mBackgroundColorGradientMode = aVal, ModelFramework.Custodian.CustodianPropertyFlag.None); }  }

        /// <summary>
        /// Unlike the other settings, this one passes CustodianPropertyFlag.ReferenceProperty,
        /// because the value is a model reference rather than a plain value.
        /// </summary>
        public Elravo.ModelFramework.ObservableModelReferenceCachingDisplayname<ZenreLio.Assets.Asset> BackgroundImage { get { return mBackgroundImage; }  set { Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "BackgroundImage", mBackgroundImage, value, (aVal) => mBackgroundImage = aVal, ModelFramework.Custodian.CustodianPropertyFlag.ReferenceProperty); }  }
		
        public ZenreLio.Journeys.JourneyPointBackgroundImagePositioningModes BackgroundImagePositioningMode { get { return mBackgroundImagePositioningMode; }  set { Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "BackgroundImagePositioningMode", mBackgroundImagePositioningMode, value, (aVal) => mBackgroundImagePositioningMode = aVal, ModelFramework.Custodian.CustodianPropertyFlag.None); }  }
		
        public ZenreLio.Journeys.JourneyPointDurationModes DurationMode { get { return mDurationMode; }  set { Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DurationMode", mDurationMode, value, (aVal) => mDurationMode = aVal, ModelFramework.Custodian.CustodianPropertyFlag.None); }  }
		
        /// <summary>
        /// Same custodian pattern. The initial value of 10 comes from the field initializer.
        /// </summary>
        public System.Int32 Duration { get { return mDuration; }  set { Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "Duration", mDuration, value, (aVal) => mDuration = aVal, ModelFramework.Custodian.CustodianPropertyFlag.None); }  }

        /// <summary>
        /// The schema lives in static fields shared by every instance. JourneySettings declares its
        /// own, so each class reports its own schema.
        /// </summary>
        [TransientModelProperty] public override ModelFramework.Schema.IClassSchema               ClassSchema                      { get { return sClassSchema; } }
        private static  ModelFramework.Schema.IClassSchema               sClassSchema                      = null;             
        [TransientModelProperty] public          ModelFramework.Schema.IInterfaceSchema           JourneyPointSettingsInterfaceSchema { get { return sJourneyPointSettingsInterfaceSchema; } }
        private static  ModelFramework.Schema.IInterfaceSchema           sJourneyPointSettingsInterfaceSchema = null;             
        /// <summary>
        /// Returns the TypeInfo resolved once for JourneyPointSettings when the type initializes. A
        /// subclass overrides this to report its own.
        /// </summary>
        [TransientModelProperty] public override Elravo.Tools.StaticUtils.TypeInfo                    TypeInfo                         { get { return sTypeInfo; } }
        [TransientModelProperty] public static   Elravo.Tools.StaticUtils.TypeInfo                    StaticTypeInfo                   { get { return sTypeInfo; } }
        private static readonly Elravo.Tools.StaticUtils.TypeInfo            sTypeInfo                         = Elravo.Tools.StaticUtils.TypeInfoManager.GetTypeInfo(typeof(JourneyPointSettings));
    }
}
