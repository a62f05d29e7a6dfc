// Replacement of the maker's framework, written from this project's callers.
using System.Windows;
using Elravo.ModelFramework.ProjectPartitioning;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace Elravo.ModelFramework
{
    public interface IBaseModelBase
    {
        TypeInfo TypeInfo { get; }
    }

    public interface IModelBase
    {
    }

    public interface IBusinessModel
    {
    }

    public interface ILegacyHierarchicalModel
    {
    }

    public interface IModelWithParent
    {
    }

    public interface IModelWithProjectPartition
    {
    }

    public interface IPropertyChangedNotifier
    {
    }

    public interface ITransientRoot
    {
    }

    public interface IOdtContainer
    {
    }

    public interface IModelWithSystemName
    {
    }

    public interface IProjectRoot
    {
    }

    public interface IModelWithShortId
    {
    }

    public interface IModelWithCalculatedDisplayName
    {
    }

    public interface IModelWithCachedDisplayName
    {
    }

    public interface IPublicPropertyChangedRaiser
    {
        void PublicRaisePropertyChanged(string aPropertyName);
    }

    public interface IHierarchicalModel
    {
        HierarchicalModel Parent { get; }
    }

    [InterfaceId(13)]
    public interface ICParent : IContract
    {
        [PropertyId(1)]
        HierarchicalModel Parent { get; }
    }

    [InterfaceId(17)]
    public interface ICProjectPartition : IContract
    {
        [PropertyId(1)]
        ModelReference<ProjPartitionModel> ProjectPartition { get; }
    }

    public interface IDiagramItem
    {
        Point Position { get; set; }
        double ZIndex { get; set; }
        Size Size { get; set; }
        ulong Id { get; }
        string Text { get; }
    }

    [InterfaceId(2)]
    public interface ICDiagramItem : IContract
    {
        IInterfaceSchema DiagramItemInterfaceSchema { get; }
        [PropertyId(1)]
        Point Position { get; set; }
        [PropertyId(2)]
        Size Size { get; set; }
        [PropertyId(3)]
        CDiagramItem.DisplayNameEditStates DisplayNameEditState { get; set; }
    }

    public interface IModelWithDisplayName
    {
        string DisplayName { get; set; }
    }

    [InterfaceId(1)]
    public interface ICDisplayName : IContract
    {
        IInterfaceSchema DisplayNameInterfaceSchema { get; }
        [PropertyId(1)]
        string DisplayName { get; set; }
    }

    public interface IModelWithBackgroundColor
    {
        Types.Color BackgroundColor { get; set; }
    }

    [InterfaceId(3)]
    public interface ICBackgroundColor : IContract
    {
        IInterfaceSchema BackgroundColorInterfaceSchema { get; }
        [PropertyId(1)]
        Types.Color BackgroundColor { get; set; }
    }

    [InterfaceId(4)]
    public interface ICShortId : IContract
    {
        IInterfaceSchema ShortIdInterfaceSchema { get; }
    }

    public interface IModelWithOptTechnicalName : ICOptTechnicalName
    {
    }

    [InterfaceId(5)]
    public interface ICOptTechnicalName : IContract
    {
        IInterfaceSchema OptTechnicalNameInterfaceSchema { get; }
        [PropertyId(1)]
        string OptTechnicalName { get; set; }
    }

    public interface IModelWithPreviewImage : IBusinessModel
    {
        ModelDependency PreviewImageAsset { get; set; }
        Rect PreviewImageViewBox { get; set; }
        PreviewImageViewBoxModes PreviewImageViewBoxMode { get; set; }
    }

    [InterfaceId(6)]
    public interface ICPreviewImage : IContract
    {
        IInterfaceSchema PreviewImageInterfaceSchema { get; }
        [PropertyId(1)]
        ModelDependency PreviewImageAsset { get; set; }
    }

    public interface IModelWithPreviewImageViewBox
    {
        Rect PreviewImageViewBox { get; }
    }

    [InterfaceId(7)]
    public interface ICPreviewImageViewBox : IContract
    {
        IInterfaceSchema PreviewImageViewBoxInterfaceSchema { get; }
        [PropertyId(1)]
        Rect PreviewImageViewBox { get; }
    }

    public interface IModelWithVisibility
    {
        CVisibility.VisibilityModes Visibility { get; set; }
    }

    [InterfaceId(8)]
    public interface ICVisibility : IContract
    {
        [PropertyId(1)]
        CVisibility.VisibilityModes Visibility { get; set; }
    }

    public interface IModelWithSelectability
    {
        CSelectability.SelectabilityModes Selectability { get; set; }
    }

    [InterfaceId(9)]
    public interface ICSelectability : IContract
    {
        [PropertyId(1)]
        CSelectability.SelectabilityModes Selectability { get; set; }
    }

    public interface IModelWithChildren
    {
        CustodianObservableModelList<HierarchicalModel> Children { get; }
    }

    [InterfaceId(10)]
    public interface ICChildren : IContract
    {
        IInterfaceSchema ChildrenInterfaceSchema { get; }
        [PropertyId(1)]
        CustodianObservableModelList<HierarchicalModel> Children { get; }
    }

    public interface IModelWithChildrenInfos
    {
        CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo> ChildrenInfos { get; }
    }

    [InterfaceId(11)]
    public interface ICChildrenInfos : IContract
    {
        IInterfaceSchema ChildrenInfosInterfaceSchema { get; }
        [PropertyId(1)]
        CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo> ChildrenInfos { get; }
    }

    public interface IConnectableModel
    {
        CustodianObservableModelList<Pin> InputPins { get; }
        CustodianObservableModelList<Pin> OutputPins { get; }
    }

    [InterfaceId(12)]
    public interface ICConnectableModel : IContract
    {
        IInterfaceSchema ConnectableModelInterfaceSchema { get; }
        [PropertyId(1)]
        CustodianObservableModelList<Pin> InputPins { get; }
        [PropertyId(2)]
        CustodianObservableModelList<Pin> OutputPins { get; }
    }

    [InterfaceId(37)]
    public interface ICPin : IContract
    {
        IInterfaceSchema PinInterfaceSchema { get; }
        [PropertyId(2)]
        string Expression { get; set; }
    }

    [InterfaceId(14)]
    public interface ICSystemName : IContract
    {
    }

    [InterfaceId(15)]
    public interface ICProjectRoot : IContract
    {
    }

    [InterfaceId(18)]
    public interface ICCalculatedDisplayName : IContract
    {
    }

    public interface IModelWithUniqueTechnicalName
    {
        string TechnicalName { get; }
    }

    [InterfaceId(16)]
    public interface ICUniqueTechnicalName : IContract
    {
        IInterfaceSchema UniqueTechnicalNameInterfaceSchema { get; }
        [PropertyId(1)]
        string TechnicalName { get; }
    }

    public interface IProjectManifestInterface
    {
        string DisplayName { get; }
    }
}
