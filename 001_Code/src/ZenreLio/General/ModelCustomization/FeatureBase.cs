/*
 * Abstract base for feature models: it owns a list of TraitOverride items named "Traits" and
 * exposes per-type schema and type metadata held in static fields. The list is created in the
 * constructor with this model as its owner. It is replaced only through the Custodians setter. In
 * Dispose it is emptied and disposed before the base model is disposed, so subclasses such as
 * FeatureOverride run their own cleanup first and then chain into it.
 */
namespace ZenreLio.General.ModelCustomization
{
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Attributes;
    using Elravo.ModelFramework.Custodian;
    using Elravo.ModelFramework.Schema;
    using Elravo.ModelFramework.Utils;
    using Elravo.Tools.StaticUtils;
    using System;

[ClassId((ushort) 31)]
    public abstract class FeatureBase : BusinessModel, IFeatureBase, IQueryableModel, IBaseModelBase, IModelBase, IPublicPropertyChangedRaiser, System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyPropertyChanging, IDisposable, Elravo.ModelFramework.Events.IModelDeletedHandler, Elravo.ModelFramework.Events.IModelDeletingHandler, IQueryable, ICFeatureBase, IContract
    {
        private CustodianObservableModelList<TraitOverride> mTraits;

        private static Elravo.ModelFramework.Schema.IClassSchema sClassSchema = null;
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sFeatureBaseInterfaceSchema = null;
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(FeatureBase));

        protected FeatureBase()
        {
            // The list is bound to this model under the property name "Traits", the same name the
            // setter passes to Custodians, so a new feature starts with an empty, non-null list.
            this.mTraits = new CustodianObservableModelList<TraitOverride>(this, "Traits");
        }

        public override void Dispose()
        {
            // Items are cleared and disposed in custodian mode first, so they are gone before
            // base.Dispose tears down the model itself.
            this.DoInCustodianMode((Action<FeatureBase>) (mdl => this.mTraits.ClearAndDispose()));
            base.Dispose();
        }

        [ListCustodianFlags(CustodianListCollectionFlag.ItemPropertyChanged | CustodianListCollectionFlag.ElementAdded | CustodianListCollectionFlag.ElementInserted | CustodianListCollectionFlag.ElementRemoved), UniqueElementsList]
        public CustodianObservableModelList<TraitOverride> Traits
        {
            get
            {
                return this.mTraits;
            }
            set
            {
                // The backing field is assigned only through the callback handed to SettingValue,
                // together with the current and the proposed list.
                Custodians.Instance.SettingValue<CustodianObservableModelList<TraitOverride>>(this, "Traits", this.mTraits, value, aVal => this.mTraits = aVal, CustodianPropertyFlag.None);
            }
        }

        [TransientModelProperty]
        public override Elravo.ModelFramework.Schema.IClassSchema ClassSchema
        {
            get
            {
                return sClassSchema;
            }
        }

        [TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema FeatureBaseInterfaceSchema
        {
            get
            {
                return (sFeatureBaseInterfaceSchema);
            }
        }

        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }
    }
}
