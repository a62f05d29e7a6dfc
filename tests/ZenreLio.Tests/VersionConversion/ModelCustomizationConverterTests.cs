using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Serialization;
using Elravo.Tools.IDs;
using Xunit;
using ZalreZo.Data;
using ZenreLio.Entities;
using ZenreLio.General;
using ZenreLio.General.ModelCustomization;
using ZenreLio.General.ModelCustomization.Tools;
using ZenreLio.Worlds;

namespace ZenreLio.Tests.VersionConversion
{
  /// <summary>Model customization: feature storages for models stored before it, trait metadata and trait overrides of older versions, and trait positions of the obsolete FeatureBlueprintAttachedModel.</summary>
  public class ModelCustomizationConverterTests : ConverterTestBase
  {
    private static ProxyConversionInfo Ref(Guid aGuid, Type aType)
    {
      return new ProxyConversionInfo(aGuid, aType);
    }

    private static List<ProxyEntry> Dict(object aKey, object aValue)
    {
      // A one-entry list. The key is always wrapped, and a value that is already a
      // ProxyConversionInfo is kept as it is.
      return new List<ProxyEntry> { new ProxyEntry(new ProxyConversionInfo(aKey), aValue as ProxyConversionInfo ?? new ProxyConversionInfo(aValue)) };
    }

    /// <summary>IntroduceModelCustomizationFix (Entity 1->3) and MakeRemainingModelsCustomizableFix (Spot 1->5) add a feature storage; the Entity chain passes the bumps 2->3 and 4->5 (trait templates) on to RenamePortraitAsset (5->6).</summary>
    [Fact]
    public void ModelCustomizationOldModelsGetFeatureStorage()
    {
      var lDependency = Add(typeof(ModelDependency), 1);
      var lEntity = Add(typeof(Entity), 1, "PortraitAsset", Ref(lDependency, typeof(ModelDependency)));
      var lSpot = Add(typeof(Spot), 1, "X", 0.0, "Y", 0.0);
      // A Spot already at version 6 gets no feature storage.
      var lCurrentSpot = Add(typeof(Spot), 6);
      Load(46);
      Assert.NotNull(Loaded<Entity>(lEntity).FeatureStorage);
      Assert.NotNull(Loaded<Spot>(lSpot).FeatureStorage);
      Assert.Null(Loaded<Spot>(lCurrentSpot).FeatureStorage);
      // The old PortraitAsset dependency becomes the PreviewImageAsset.
      Assert.Same(Loaded<ModelDependency>(lDependency), Loaded<Entity>(lEntity).PreviewImageAsset);
    }

    /// <summary>
    /// Metadata 1->2: an int asset category becomes FileCategory.Names. Trait override 1->2: the "DisplayAsCheckbox" metadata becomes "DisplayAsCombobox"
    /// with the value inverted; 1->3: a restricted AllowedModelTemplates list of a feature-blueprint trait gets the unset and (except for the listed template's type) all-templates placeholders.
    /// </summary>
    [Fact]
    public void ModelCustomizationOldTraitMetaDataAndOverridesUpgraded()
    {
      var lCategory = Add(typeof(TraitOverrideMetaData), 1, "PropertyName", "AllowedAssetCategories", "MetaData", Dict(TraitOverrideMetaData.MetaDataTypes.Value, 1));
      // Takes the first stored ModelTemplate, found by the end of its type key.
      var lTemplate = mStored.Models.First(aM => aM.TypeKey.EndsWith("::ModelTemplate")).Guid;
      // Stored as true so the inverted value after the upgrade shows up as false.
      var lCheckbox = Add(typeof(TraitOverrideMetaData), 2, "PropertyName", "DisplayAsCheckbox", "MetaData", Dict(TraitOverrideMetaData.MetaDataTypes.Value, true));
      var lAllowed = Add(typeof(TraitOverrideMetaData), 3, "PropertyName", "AllowedModelTemplates",
        "MetaData", Dict(TraitOverrideMetaData.MetaDataTypes.Value, new ProxyConversionInfo(new List<ProxyConversionInfo> { Ref(lTemplate, typeof(ModelReference<ModelTemplate>)) }, typeof(List<ModelReference<ModelTemplate>>))));
      // the first stored trait override is one of a feature blueprint
      var lOverride = SetBack(typeof(TraitOverride), 1, aB => ((List<ProxyEntry>)aB.Properties["MetaDatas"].Value).AddRange(
        Dict("DisplayAsCheckbox", Ref(lCheckbox, typeof(TraitOverrideMetaData))).Concat(Dict("AllowedModelTemplates", Ref(lAllowed, typeof(TraitOverrideMetaData))))));
      Load(46);
      Assert.Equal(FileCategory.Names.Image, Loaded<TraitOverrideMetaData>(lCategory).MetaData[TraitOverrideMetaData.MetaDataTypes.Value]);
      var lLoaded = Loaded<TraitOverride>(lOverride);
      Assert.Equal(TraitOverride.TraitLayers.FeatureBlueprint, lLoaded.TraitLayer);
      Assert.False((bool)lLoaded.MetaDatas["DisplayAsCombobox"].MetaData[TraitOverrideMetaData.MetaDataTypes.Value]);
      // Assert.Equal compares lists in order: the listed template comes first, then for each
      // referencable type its unset id and, except for Entity, its all-templates id.
      var lIds = ((List<ModelReference<ModelTemplate>>)lLoaded.MetaDatas["AllowedModelTemplates"].MetaData[TraitOverrideMetaData.MetaDataTypes.Value]).Select(aR => aR.Id).ToList();
      var lExpected = new List<ulong> { InstanceIdManager.MapPermanentGuid(lTemplate) };
      foreach (var lType in CommonConsts.ReferencableTypes)
      {
        lExpected.Add(TraitManager.GetUnsetModelTemplateAllowedId(lType));
        if (lType != typeof(Entity))
          lExpected.Add(TraitManager.GetAllModelTemplatesAllowedId(lType));
      }
      Assert.Equal(lExpected, lIds);
    }

    /// <summary>Save files up to 45: the trait positions of an obsolete FeatureBlueprintAttachedModel are cached by its parent (CacheFeatureBlueprintAttachedModelInfos) and moved into that FeatureBlueprint (RelocateFeatureBlueprintAttachedModelInfos).</summary>
    [Fact]
    public void ModelCustomizationAttachedTraitPositionsMoveIntoFeatureBlueprint()
    {
      var lTrait = Guid.Empty;
      // Takes the guid of the blueprint's first trait and removes its own TraitPositions, so the
      // only position can come from the attached record.
      var lBlueprint = SetBack(typeof(FeatureBlueprint), 1, aB => { lTrait = (Guid)((List<ProxyConversionInfo>)aB.Properties["Traits"].Value)[0].ProxyValue; aB.Properties.Remove("TraitPositions"); });
      mStored.Models.Add(new StoredModel("0:ZenreLio:ZenreLio.General.ModelCustomization::FeatureBlueprintAttachedModel", 1, Guid.NewGuid(), Bag("Parent", Ref(lBlueprint, typeof(FeatureBlueprint)), "TraitPositions", Dict(lTrait, new Point(7, 3)))));
      Load(45);
      var lPositions = Loaded<FeatureBlueprint>(lBlueprint).TraitPositions;
      Assert.Equal(new Point(7, 3), lPositions[new ModelReference<TraitOverride>(InstanceIdManager.MapPermanentGuid(lTrait))]);
      // Exactly one position means nothing besides the relocated one was added.
      Assert.Single(lPositions);
    }
  }
}
