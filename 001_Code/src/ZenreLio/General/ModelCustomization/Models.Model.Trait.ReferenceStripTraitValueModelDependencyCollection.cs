/*
 * Defines a business model whose one piece of state is an observable list of model dependencies,
 * together with a helper class that names and locates that property's schema. The constructor
 * creates the list bound to this model under the name "ModelDependencies", which matches
 * ModelDependenciesProperty. Dispose empties and disposes the list before the base model is torn
 * down. GetProperty reaches the same property from any BaseModel by casting to a companion
 * interface and indexing its interface schema with the enum value.
 */
namespace ZenreLio.General.ModelCustomization {
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Attributes;
    using ZenreLio.General.ModelCustomization;
    using Elravo.ModelFramework.Schema;
    using ZenreLio.Schema;
    using Elravo.Tools.IDs;
    using Elravo.Tools.StaticUtils;
    
    [global::Elravo.ModelFramework.Schema.ClassId(((ushort)(92)))]
    public class ReferenceStripTraitValueModelDependencyCollection : global::Elravo.ModelFramework.BusinessModel, global::ZenreLio.General.ModelCustomization.IReferenceStripTraitValueModelDependencyCollection {
        
        private static IClassSchema sClassSchema = null;
        
        private static IInterfaceSchema sReferenceStripTraitValueModelDependencyCollectionInterfaceSchema = null;

        private static readonly global::Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = global::Elravo.Tools.StaticUtils.TypeInfoManager.GetTypeInfo(typeof(ReferenceStripTraitValueModelDependencyCollection));
        
        private global::Elravo.ModelFramework.CustodianObservableModelDependencyList mModelDependencies;
        
        public ReferenceStripTraitValueModelDependencyCollection() {
            // The name passed here equals ModelDependenciesProperty; renaming one without the
            // other leaves them out of step.
            this.mModelDependencies = new global::Elravo.ModelFramework.CustodianObservableModelDependencyList(this, "ModelDependencies");
        }
        
        [global::Elravo.ModelFramework.Attributes.AttachedCustodian(typeof(Tools.TraitOverrideValueModelCustodian))]
        [ModelDependencyReferenceableTypesConstraint()]
        public global::Elravo.ModelFramework.CustodianObservableModelDependencyList ModelDependencies {
            get {
                return this.mModelDependencies;
            }
            // Replaces the held list without disposing the old one; Dispose only clears whichever
            // list is held at that moment.
            set {
                this.mModelDependencies = value;
            }
        }
        
        public override void Dispose() {
            // Runs before base.Dispose, so the list's entries are cleared and disposed while this
            // model itself is not yet disposed.
            this.mModelDependencies.ClearAndDispose();
            base.Dispose();
        }
        
        [TransientModelProperty()]
        public override global::Elravo.ModelFramework.Schema.IClassSchema ClassSchema {
            get {
                return sClassSchema;
            }
        }

        [TransientModelProperty()]
        public virtual IInterfaceSchema ReferenceStripTraitValueModelDependencyCollectionInterfaceSchema {
            get {
                return sReferenceStripTraitValueModelDependencyCollectionInterfaceSchema;
            }
        }

        [TransientModelProperty()]
        public override TypeInfo TypeInfo {
            get {
                return sTypeInfo;
            }
        }
        [TransientModelProperty()]
        public static TypeInfo StaticTypeInfo {
            get {
                return sTypeInfo;
            }
        }
    }

    public class CReferenceStripTraitValueModelDependencyCollection {

        public enum Properties {

            ModelDependencies = 1,
        }
        
        public const string ModelDependenciesProperty = "ModelDependencies";
        
        public static global::Elravo.ModelFramework.Schema.PropertySchema GetProperty(global::Elravo.ModelFramework.BaseModel aModel) {
            // Uses as, so a model that does not implement this interface yields null instead of an
            // exception.
            ICReferenceStripTraitValueModelDependencyCollection tCIReferenceStripTraitValueModelDependencyCollection = (aModel as ICReferenceStripTraitValueModelDependencyCollection);
            if ((tCIReferenceStripTraitValueModelDependencyCollection == null)) {
                return null;
            }
            // Properties.ModelDependencies is 1, so this reads Properties[1] of the interface
            // schema; that schema must be non-null, or the access throws.
            return tCIReferenceStripTraitValueModelDependencyCollection.ReferenceStripTraitValueModelDependencyCollectionInterfaceSchema.Properties[(int)(CReferenceStripTraitValueModelDependencyCollection.Properties.ModelDependencies)];
        }
    }
}
