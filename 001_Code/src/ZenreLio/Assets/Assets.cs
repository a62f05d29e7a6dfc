/*
 * Narrows the models offered for an asset dependency to those matching a file-category filter, and
 * declares a version step for Asset. The constraint attribute builds its filter string once, when
 * it is constructed. Each candidate check goes through the static helper. The helper accepts any
 * model that is not an Asset and hands Asset models to ModelFilterHelper.Match. The converter only
 * states a step from version 1 to 2 with a null target type, and otherwise keeps the default
 * converter behavior.
 */
using System.ComponentModel;
using Elravo.ModelFramework;
using ZalreZo;
using ZalreZo.Data;
using Elravo.Tools.StaticUtils;
using Elravo.Tools;
using Elravo.ModelFramework.Diff;
using Elravo.ModelFramework.Collision;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.VersionConversion;
using System.Security.Cryptography;
using Elravo.SourceControl;
using Elravo.Works.SourceControl;
using Elravo.Core;
using Elravo.SourceControlManager;
using Elravo.WpfFramework;
using PluginHost = Elravo.SourceControlManager.AccessCSAPIMT;
using PluginHostInterfaces = Elravo.AccessCSAPIMT;
using Elravo.SourceControlManager.ConflictResolution;
using Elravo.SourceControlManager.Logging;
using Elravo.SourceControlManager.Model;
using Elravo.WpfFramework.Dialogs.Generic;
using Elravo.WpfFramework.Plugins;
using Elravo.WpfFramework.Tools;
using Elravo.WpfFramework.Dialogs.Specific;
using AWSClient = Elravo.Works.SourceControl.AWSClient;
namespace ZenreLio.Assets
{
    namespace Tools
    {
        public static class ModelDependencyAttributesHelper
        {
            public static bool EvaluateCurrentModelCandidate(string aFilter, IBaseModelBase aModel, bool aRequireFullImage = true)
            {
                var asset = aModel as Asset;
                // Models that are not an Asset, including a null model, pass unconditionally, so
                // the filter only ever narrows Asset candidates.
                if (asset == null) return true;

                return ZenreLio.Tools.ModelFilterHelper.Match(asset, aFilter, aRequireFullImage);
            }
        }

        public class ModelDependencyAssetMimeTypeConstraintAttribute : ModelDependencyConstraintAttributeBase
        {
            public ModelDependencyAssetMimeTypeConstraintAttribute(FileCategory.Names aCategories)
            {
                Filter = ZenreLio.Tools.ModelFilterHelper.CreateFilter(aCategories);
            }
            /// <summary>
            /// The new modifier hides the base Filter member, so code that reads Filter through the
            /// base type sees the base member and not this value.
            /// </summary>
            public new string Filter { get; private set; }

            public override bool EvaluateCurrentModelCandidate(BusinessModel aParent, string aParentPropertyName, ModelDependency aModelDependency, IBaseModelBase aModel)
            {
                // Passes false for aRequireFullImage, unlike the helper's default of true.
                return ModelDependencyAttributesHelper.EvaluateCurrentModelCandidate(Filter, aModel, false);
            }
        }
    }
    namespace VersionConverters
    {
        [VersionConverter(typeof(Asset))]
        public class AssetDisplayNameFix : DefaultVersionConverter
        {
            public override int GetFromVersion(TypeInfo aTypeInfo)
            {
                return 1;
            }

            public override int GetToVersion(TypeInfo aTypeInfo)
            {
                return 2;
            }

            public override Elravo.Tools.StaticUtils.TypeInfo TargetType
            {
                get { return null; }
            }
        }
    } //namespace VersionConverters
} //namespace ZenreLio.Assets
