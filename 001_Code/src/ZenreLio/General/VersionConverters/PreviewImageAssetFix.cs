/*
 * Converter for six model types that runs in the Finalize pass in the persistence context and
 * makes sure each model has a preview image asset dependency. It does no property-level work:
 * Convert and PostConvert throw NotSupportedException, and the work happens in CustodianConvert on
 * the live model. Each type's to-version comes from PreviewImageAssetIncreaseVersionFix, so both
 * converters end at the same version.
 */
namespace ZenreLio.General.VersionConverters
{
    using ZenreLio.Assets;
    using ZenreLio.Story;
    using ZenreLio.Tools;
    using ZenreLio.Worlds;
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Serialization;
    using Elravo.ModelFramework.VersionConversion;
    using Elravo.Tools.StaticUtils;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    [VersionConverter(typeof(FlowFragment))]
    [VersionConverter(typeof(Dialog))]
    [VersionConverter(typeof(Location))]
    [VersionConverter(typeof(Zone))]
    [VersionConverter(typeof(Path))]
    [VersionConverter(typeof(Spot))]
    public class PreviewImageAssetFix : IVersionConverter
    {
        public int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public int GetToVersion(TypeInfo aTypeInfo)
        {
            // For example, Location yields 8, so this step spans 1 to 8. Any type the helper does
            // not list makes it throw ArgumentException.
            return PreviewImageAssetIncreaseVersionFix.GetToVersionEx(aTypeInfo);
        }

        public int MaxFromSaveFileVersion
        {
            get { return int.MaxValue; }
        }

        public TypeInfo TargetType
        {
            get { return null; }
        }

        public ConversionPasses PerformedPasses
        {
            get { return ConversionPasses.Finalize; }
        }

        public ConverterContext.Contexts SerializationContexts
        {
            get { return ConverterContext.Contexts.Persistence; }
        }

        public bool IsPersistencyRelevant
        {
            get { return true; }
        }

        public bool ExactFosterlingTypeMatch
        {
            get { return true; }
        }

        public bool ReadOnly
        {
            get { return false; }
        }

        public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer,
                                                      PropertyContainer aToPropertyContainer)
        {
            throw new System.NotSupportedException();
        }

        [SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
        public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
        {
            throw new System.NotSupportedException();
        }

        [SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
        public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            // A direct cast, so a model that does not implement IModelWithPreviewImage throws
            // InvalidCastException here.
            IModelWithPreviewImage assetModel = (IModelWithPreviewImage) aModel;

            // Only fills in a missing dependency. An existing preview image asset is kept, and a
            // second run changes nothing.
            if (assetModel.PreviewImageAsset == null)
            {
                assetModel.PreviewImageAsset = ModelDependencyHelper.CreateAssetModelDependency(assetModel);
            }
            // The log entry for PreviewImageAsset is returned even when no dependency had to be
            // created.
            return new List<IConverterLogEntryAction>(new[] {new InitializeAddedPropertyAction("PreviewImageAsset")});
        }

        public void ClearCache()
        {
        }
    }
}
