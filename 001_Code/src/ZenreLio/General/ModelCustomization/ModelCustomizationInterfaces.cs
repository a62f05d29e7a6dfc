using Elravo.ModelFramework;
using Elravo.ModelFramework.Scripting;

namespace ZenreLio.General.ModelCustomization
{
    /// <summary>
    /// Each interface here joins an IC contract with a model-level interface, so callers can depend
    /// on a single type.
    /// </summary>
    public interface ITraitValue : ICTraitValue { }
    public interface IBooleanTraitValue : ICBooleanTraitValue, ITraitValue { }
    public interface INumberTraitValue : ICNumberTraitValue, ITraitValue { }
    public interface IEnumTraitValue : ICEnumTraitValue, ITraitValue { }
    public interface IEnumTraitValueDefinition : ICEnumTraitValueDefinition { }
    public interface IEnumTraitValueEntry : ICEnumTraitValueEntry { }
    public interface IReferenceTraitValue : ICReferenceTraitValue, ITraitValue { }
    /// <summary>
    /// Slot and strip values inherit the allowed-type and template lists through
    /// IReferenceTraitValue. The query strip derives only from ITraitValue and has none of them.
    /// </summary>
    public interface IReferenceSlotTraitValue : ICReferenceSlotTraitValue, IReferenceTraitValue { }
    public interface IReferenceStripTraitValue : ICReferenceStripTraitValue, IReferenceTraitValue { }
    public interface IQueryReferenceStripTraitValue : ICQueryReferenceStripTraitValue, ITraitValue { }
    public interface IReferenceStripTraitValueModelDependencyCollection : ICReferenceStripTraitValueModelDependencyCollection { }
    public interface ITextTraitValue : ICTextTraitValue, ITraitValue { }
    public interface IScriptTraitValue : ICScriptTraitValue, ITraitValue { }
    public interface IScriptTraitExpression : ICScriptTraitExpression, IModelWithExpression { }
    public interface ITraitOverride : ICTraitOverride { }
    public interface ITraitOverrideMetaData : ICTraitOverrideMetaData { }
    public interface ITraitTemplate : ICTraitTemplate, ITraitOverride { }
    public interface ITraitTemplateCategory { }
    public interface ITraitTemplatesTypedFolder : ICParent { }
    public interface ITraitTemplatesTypedFolderEx : ITraitTemplatesTypedFolder, ICTraitTemplatesTypedFolder { }
    public interface IFeatureBase : ICFeatureBase { }
    public interface IFeatureBlueprint : ICFeatureBlueprint, IFeatureBase, IDiagramItem, ICDiagramItem { }
    public interface IFeatureOverride : ICFeatureOverride, IFeatureBase { }
    public interface IFeatureStorageModel : ICFeatureStorageModel { }
    public interface IModelTemplate : ICModelTemplate { }
    public interface IModelTemplatesTypedFolder : ICParent
    {
        CustodianObservableModelList<HierarchicalModel> Children { get; }
    }
    /// <summary>
    /// ModelTemplatesTypedFolder implements this Ex variant. It adds the ModelType contract on top
    /// of the plain folder and its Children list.
    /// </summary>
    public interface IModelTemplatesTypedFolderEx : IModelTemplatesTypedFolder, ICModelTemplatesTypedFolder { }

    public interface IFeaturesFolder
    {
        HierarchicalModel Parent { get; }
        CustodianObservableModelList<HierarchicalModel> Children { get; }
    }
}
