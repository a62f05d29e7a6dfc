/*
 * Builds ModelDependency objects from a parent model, a target type and the property names the
 * dependency is created with. The overloads that take a target also point the dependency at that
 * model. The class constructor runs at start-up and creates one fixed id.
 * InjectNonExistingDisplayName uses that id to make a dependency refer to no live model while
 * still carrying a display name.
 */
using ZenreLio.Assets;
using ZenreLio.Entities;
using Elravo.ModelFramework;
using Elravo.ModelFramework.CSharp;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization.Encoders;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using Elravo.Tools.Utils;

namespace ZenreLio.Tools
{
    [ZalreZo.Bootstrapping.RunClassConstructorOnStartUp]
    public static class ModelDependencyHelper
    {
        /// <summary>
        /// The id is built from a constant GUID, so it has the same value in every session.
        /// </summary>
        public static readonly ulong sNonExistingReferenceGuid = InstanceIdManager.CreateFixedId(new System.Guid("{244814B6-C8B7-4c89-A9C6-FBC65EBF4B5E}"));

        public static ModelDependency CreateAssetModelDependency(IBusinessModel aParent)
        {
            // Asset dependencies carry the display name, background color and OriginalSource
            // properties. This overload leaves CurrentModel unset.
            return ModelDependencyCustodian.CreateModelDependency(aParent, Asset.StaticTypeInfo, new[] { "DisplayNameMultiLanguageText", CBackgroundColor.BackgroundColorProperty, "OriginalSource"});
        }

        public static ModelDependency CreateAssetModelDependency(IBusinessModel aParent, Asset aAsset)
        {
            ModelDependency dependency = ModelDependencyCustodian.CreateModelDependency(aParent, Asset.StaticTypeInfo, new[] { "DisplayNameMultiLanguageText", CBackgroundColor.BackgroundColorProperty, "OriginalSource" });
            // CurrentModel is set only after creation, as a reference to the given asset.
            dependency.CurrentModel = new ModelReference<BaseModel>(aAsset);
            return dependency;
        }

        public static ModelDependency CreateGenericModelDependency(IBusinessModel aParent)
        {
            // Without a target, the dependency is typed to DiagramItem and also lists "Type".
            return ModelDependencyCustodian.CreateModelDependency(aParent, DiagramItem.StaticTypeInfo, new[] { "DisplayNameMultiLanguageText", CBackgroundColor.BackgroundColorProperty, "Type" });
        }

        public static ModelDependency CreateGenericModelDependency(IBusinessModel aParent, BusinessModel aTarget)
        {
            // With a target, the dependency takes the target's own TypeInfo and lists only the
            // display name and background color, without "Type".
            ModelDependency dependency = ModelDependencyCustodian.CreateModelDependency(aParent, aTarget.TypeInfo, new[] { "DisplayNameMultiLanguageText", CBackgroundColor.BackgroundColorProperty });
            dependency.CurrentModel = new ModelReference<BaseModel>(aTarget);
            return dependency;
        }

        public static ModelDependency CreateEntityModelDependency(IBusinessModel aParent)
        {
            return ModelDependencyCustodian.CreateModelDependency(aParent, Entity.StaticTypeInfo,
                                                                  new[]
                                                                      {"DisplayNameMultiLanguageText", CBackgroundColor.BackgroundColorProperty});
        }

        public static void InjectNonExistingDisplayName(ModelDependency aModelDependency, string aDisplayName)
        {
            // The indexer assignment replaces any existing constraint under this key, so calling
            // the method again keeps only the latest name.
            aModelDependency.Constraints["DisplayNameMultiLanguageText"] = new ModelDependencyConstraint() { Name = "DisplayNameMultiLanguageText", Value = aDisplayName };
            // Every dependency treated this way points at the same fixed id.
            aModelDependency.CurrentModel = new ModelReference<BaseModel>(sNonExistingReferenceGuid);
        }

    }
}
