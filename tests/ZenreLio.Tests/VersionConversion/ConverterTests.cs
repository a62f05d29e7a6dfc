using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Serialization.SnapshotSerializer;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using Elravo.Wpf.Framework.Graph;
using Xunit;
using ZenreLio.General.ModelCustomization;
using ZenreLio.Story;
using ZenreLio.Worlds;

namespace ZenreLio.Tests.VersionConversion
{
  /// <summary>A new project is written in the store's form, models in it are set back to an older version (or added at one), and loading runs the project's converters.</summary>
  public abstract class ConverterTestBase
  {
    /// <summary>
    /// Rebuilt for every test because xUnit makes a new instance per test, so tests may change
    /// mStored freely.
    /// </summary>
    protected readonly SerializedModelInformation mStored = ProjectStore.Write(ZenreLio.Example.Program.NewProject());

    /// <summary>
    /// Takes name/value pairs. An odd count throws IndexOutOfRangeException on the last name, and a
    /// repeated name keeps its last value.
    /// </summary>
    protected static PropertyContainer Bag(params object[] aNameValues)
    {
      var lBag = new PropertyContainer();
      for (int i = 0; i < aNameValues.Length; i += 2)
        lBag.Properties[(string)aNameValues[i]] = new PropertyWrapper { Name = (string)aNameValues[i], Value = aNameValues[i + 1] };
      return lBag;
    }

    /// <summary>Adds a stored model of aType at aVersion; returns its guid.</summary>
    protected Guid Add(Type aType, int aVersion, params object[] aNameValues)
    {
      // Not linked into any parent's Children; AddChild does that.
      var lGuid = Guid.NewGuid();
      mStored.Models.Add(new StoredModel(TypeInfoManager.GetTypeInfo(aType).TypeKey, aVersion, lGuid, Bag(aNameValues)));
      return lGuid;
    }

    /// <summary>Stores the first model of aType at aVersion (its bag changed by aEdit); returns its guid.</summary>
    protected Guid SetBack(Type aType, int aVersion, Action<PropertyContainer> aEdit)
    {
      // If no model of aType is stored, FindIndex returns -1 and the indexer on the next line
      // throws.
      int lIndex = mStored.Models.FindIndex(aM => aM.TypeKey == TypeInfoManager.GetTypeInfo(aType).TypeKey);
      var lOld = mStored.Models[lIndex];
      aEdit(lOld.Properties);
      // Only the version changes; the guid and the edited bag are kept, so stored references to
      // this guid still resolve.
      mStored.Models[lIndex] = new StoredModel(lOld.TypeKey, aVersion, lOld.Guid, lOld.Properties);
      return lOld.Guid;
    }

    /// <summary>Adds a stored model of aType as a child of the first stored aParentType; returns its guid.</summary>
    protected Guid AddChild(Type aParentType, Type aType, int aVersion, params object[] aNameValues)
    {
      var lGuid = Add(aType, aVersion, aNameValues);
      // The first stored parent of that type must have a "Children" entry holding a
      // List<ProxyConversionInfo>, or the cast throws.
      var lParent = mStored.Models.First(aM => aM.TypeKey == TypeInfoManager.GetTypeInfo(aParentType).TypeKey);
      ((List<ProxyConversionInfo>)lParent.Properties.Properties["Children"].Value).Add(new ProxyConversionInfo(lGuid, aType));
      return lGuid;
    }

    protected static void Set(PropertyContainer aBag, string aName, object aValue)
    {
      // Replaces an existing entry or adds a new one.
      aBag.Properties[aName] = new PropertyWrapper { Name = aName, Value = aValue };
    }

    protected BaseModel Load(int aSaveFileVersion)
    {
      // Goes through ToXml and FromXml, so converters see what a file saved at aSaveFileVersion
      // yields. mStored itself is not changed.
      return ProjectStore.Load(ProjectStore.FromXml(ProjectStore.ToXml(new SerializedModelInformation(mStored.Root, mStored.Models, aSaveFileVersion))));
    }

    protected static T Loaded<T>(Guid aGuid) where T : BaseModel
    {
      // Returns null when no model has that guid or when it is not a T.
      return ModelRepository.Instance.GetModel(InstanceIdManager.MapPermanentGuid(aGuid)) as T;
    }
  }

  /// <summary>One converter per family, the schema-form twin, and the runner's rules.</summary>
  public class ConverterTests : ConverterTestBase
  {
    [Fact]
    public void GeneralOldSystemNameBecomesOptionalTechnicalName()
    {
      var lHub = Add(typeof(Hub), 1, "SystemName", "OldHub");
      Load(45);
      Assert.Equal("OldHub", Loaded<Hub>(lHub).OptTechnicalName);
    }

    [Fact]
    public void ModelCustomizationDisplayAsCheckboxMetaDataRenamed()
    {
      var lMetaData = SetBack(typeof(TraitOverrideMetaData), 2, aB => Set(aB, "PropertyName", "DisplayAsCheckbox"));
      Load(46);
      Assert.Equal("DisplayAsCombobox", Loaded<TraitOverrideMetaData>(lMetaData).PropertyName);
    }

    [Fact]
    public void WorldsSpotXYBecomePosition()
    {
      var lSpot = Add(typeof(Spot), 1, "X", 12.5, "Y", -3.0);
      Load(46);
      Assert.Equal(new Point(12.5, -3.0), Loaded<Spot>(lSpot).Position);
    }

    [Fact]
    public void StoryHubGetsMinimumSizeInOldSaveFiles()
    {
      // A 1x1 size in save file 38 is replaced by the hub's default size.
      var lHub = Add(typeof(Hub), 2, "Mode", 1, "Size", new Size(1, 1));
      Load(38);
      Assert.Equal(DiagramItemHelper.GetDefaultSize(typeof(Hub)), Loaded<Hub>(lHub).Size);
    }

    [Fact]
    public void ScriptingBuiltInScriptSupportOffForConvertedProjects()
    {
      var lFlow = SetBack(typeof(ZenreLio.Story.ProjectSettingsFlow), 1, aB => Set(aB, "BuiltInScriptSupport", true));
      Load(46);
      Assert.False(Loaded<ZenreLio.Story.ProjectSettingsFlow>(lFlow).BuiltInScriptSupport);
    }

    /// <summary>The schema-serializer twin ([VersionConverterBinding] + Upgrade) migrates a settings flow stored in the schema form (properties keyed by schema ids) at version 1.</summary>
    [Fact]
    public void ScriptingSchemaFormSettingsFlowUpgradedByBoundConverter()
    {
      var lFlow = SetBack(typeof(ZenreLio.Story.ProjectSettingsFlow), 1, aB => { aB.Properties.Remove("BuiltInScriptSupport"); Set(aB, "GridSize", 40f); });
      var lStored = mStored.Models.Single(aM => aM.Guid == lFlow);
      // Keys each property still in the bag by its id in class 79's version 1 descriptor, so the
      // model reads as schema form.
      lStored.SchemaPropertyIds = Elravo.ModelFramework.Schema.SchemaRegistry.Instance.GetClassDescriptor(79, 1).Properties.Where(aP => lStored.Properties.Properties.ContainsKey(aP.Value.Name)).ToDictionary(aP => aP.Value.Name, aP => aP.Key);
      Load(46);
      var lLoaded = Loaded<ZenreLio.Story.ProjectSettingsFlow>(lFlow);
      Assert.False(lLoaded.BuiltInScriptSupport);
      Assert.Equal(40f, lLoaded.GridSize);
      Assert.NotNull(lLoaded.Parent);
    }

    /// <summary>Runner rules: converters run only below the class's version and only for save files up to their MaxFromSaveFileVersion.</summary>
    [Fact]
    public void CurrentModelsAndNewerSaveFilesLoadUnchanged()
    {
      var lMetaData = SetBack(typeof(TraitOverrideMetaData), 3, aB => Set(aB, "PropertyName", "DisplayAsCheckbox"));
      var lFlow = SetBack(typeof(ZenreLio.Story.ProjectSettingsFlow), 2, aB => Set(aB, "BuiltInScriptSupport", true));
      var lHub = Add(typeof(Hub), 1, "SystemName", "OldHub", "Size", new Size(1, 1));
      Load(46);
      Assert.Equal("DisplayAsCheckbox", Loaded<TraitOverrideMetaData>(lMetaData).PropertyName);
      Assert.True(Loaded<ZenreLio.Story.ProjectSettingsFlow>(lFlow).BuiltInScriptSupport);
      // Same stored hub as in the SystemName test, but in save file 46, so the SystemName is not
      // carried over.
      Assert.Equal("", Loaded<Hub>(lHub).OptTechnicalName);
      // The size converter that ran at save file 38 leaves 1x1 alone at 46.
      Assert.Equal(new Size(1, 1), Loaded<Hub>(lHub).Size);
    }
  }
}
