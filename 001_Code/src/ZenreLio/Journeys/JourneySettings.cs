/*
 * A sealed journey-level settings model (class id 67, version 2). It extends JourneyPointSettings
 * with a TransitionMode setting that uses the same custodian setter pattern. It declares its own
 * static class schema, interface schema and TypeInfo, so a JourneySettings instance reports these
 * through the overridden ClassSchema and TypeInfo rather than the parent's.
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

namespace ZenreLio.Journeys {
    [Version((UInt16) 2)]
    [ClassId((UInt16) 67)]
    public sealed class JourneySettings : JourneyPointSettings, IJourneySettings, IJourneyPointSettings, IBusinessModel, ILegacyHierarchicalModel, IModelWithParent, INotifyPropertyChanged, IModelUnchainingHandler, IModelChainedHandler, ICParent, IModelWithProjectPartition, IQueryableModel, IBaseModelBase, IModelBase, IPublicPropertyChangedRaiser, INotifyPropertyChanging, IDisposable, IModelDeletedHandler, IModelDeletingHandler, IQueryable, ICProjectPartition, ICJourneyPointSettings, ICJourneySettings, IContract                                           {
        private ZenreLio.Journeys.JourneyPointTransitionModes mTransitionMode;

        /// <summary>
        /// The "TransitionMode" name matches CJourneySettings.TransitionModeProperty, and the
        /// custodian receives it on every change.
        /// </summary>
        public ZenreLio.Journeys.JourneyPointTransitionModes TransitionMode { get { return mTransitionMode; }  set { Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "TransitionMode", mTransitionMode, value, (aVal) => mTransitionMode = aVal, ModelFramework.Custodian.CustodianPropertyFlag.None); }  }

        [TransientModelProperty] public override ModelFramework.Schema.IClassSchema               ClassSchema                     { get { return sClassSchema; } }
        private static  ModelFramework.Schema.IClassSchema               sClassSchema                     = null;             
        /// <summary>
        /// CJourneySettings.GetProperty indexes this interface schema through ICJourneySettings,
        /// using the Properties enum value.
        /// </summary>
        [TransientModelProperty] public          ModelFramework.Schema.IInterfaceSchema           JourneySettingsInterfaceSchema { get { return sJourneySettingsInterfaceSchema; } }
        private static  ModelFramework.Schema.IInterfaceSchema           sJourneySettingsInterfaceSchema = null;             
        /// <summary>
        /// Overrides the parent's TypeInfo so the framework sees JourneySettings, not
        /// JourneyPointSettings.
        /// </summary>
        [TransientModelProperty] public override Elravo.Tools.StaticUtils.TypeInfo                    TypeInfo                        { get { return sTypeInfo; } }
        [TransientModelProperty] public static   Elravo.Tools.StaticUtils.TypeInfo                    StaticTypeInfo                  { get { return sTypeInfo; } }
        private static readonly Elravo.Tools.StaticUtils.TypeInfo            sTypeInfo                        = Elravo.Tools.StaticUtils.TypeInfoManager.GetTypeInfo(typeof(JourneySettings));
    }
}
