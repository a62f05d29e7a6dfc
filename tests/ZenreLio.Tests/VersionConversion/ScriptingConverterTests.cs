using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.Tools.StaticUtils;
using Xunit;
using ZenreLio.General.ProjectSettings;
using ZenreLio.Scripting;
using ZenreLio.Story;
using ZenreLio.Worlds;

namespace ZenreLio.Tests.VersionConversion
{
  /// <summary>Scripting and settings family: pin scripts, the global variables' owners and the settings folder of old projects.</summary>
  public class ScriptingConverterTests : ConverterTestBase
  {
    /// <summary>Stores the model in the schema form: its properties the class had at version 1 and the old owner property 118/1 ("BelongsTo") keyed by schema ids.</summary>
    private void SchemaForm(Guid aGuid, ushort aClassId)
    {
      var lStored = mStored.Models.Single(aM => aM.Guid == aGuid);
      // Only properties the bag still holds are keyed.
      lStored.SchemaPropertyIds = SchemaRegistry.Instance.GetClassDescriptor(aClassId, 1).Properties.Where(aP => lStored.Properties.Properties.ContainsKey(aP.Value.Name)).ToDictionary(aP => aP.Value.Name, aP => aP.Key);
      // Added even when the bag has no "BelongsTo".
      lStored.SchemaPropertyIds["BelongsTo"] = SchemaManager.MakePropertyId(118, 1);
    }

    /// <summary>A pin at version 2 keeps its script in DisplayName: the property-bag converter and the schema-form converter both move it into Expression in storage form.</summary>
    [Fact]
    public void PinScriptsMovedToExpressionByBothConverters()
    {
      var lBagPin = Add(typeof(Pin), 2, "DisplayName", "Game.visits == 0");
      var lSchemaPin = Add(typeof(Pin), 2, "DisplayName", "Game.count > 2");
      // Only DisplayName is keyed by a schema id, which makes this pin the schema-form one.
      mStored.Models.Single(aM => aM.Guid == lSchemaPin).SchemaPropertyIds = new Dictionary<string, uint> { ["DisplayName"] = SchemaManager.MakePropertyId((ushort)Pin.PropertyID.DisplayName, (ushort)Pin.PropertyInterfaceID.DisplayName) };
      Load(46);
      // Each dotted name is wrapped in braces: "Game.visits == 0" gives "{Game}.{visits} == 0".
      Assert.Equal("{Game}.{visits} == 0", Loaded<Pin>(lBagPin).Expression);
      // The script leaves DisplayName empty once it has moved.
      Assert.Equal("", Loaded<Pin>(lBagPin).DisplayName);
      Assert.Equal("{Game}.{count} > 2", Loaded<Pin>(lSchemaPin).Expression);
    }

    /// <summary>Schema form at version 1: the global variables folder's owner moves from 118/1 to its Parent; a namespace loses its 118/1 and keeps the rest.</summary>
    [Fact]
    public void GlobalVariablesFolderAndNamespaceRehomed()
    {
      // Rebuilds the old layout, with the owner in BelongsTo and Parent cleared.
      var lFolder = SetBack(typeof(GlobalVariablesFolder), 1, aB => { Set(aB, "BelongsTo", aB.Properties["Parent"].Value); Set(aB, "Parent", null); });
      var lNamespace = Add(typeof(Namespace), 1, "Text", "Counters", "Parent", new ProxyConversionInfo(lFolder, typeof(GlobalVariablesFolder)), "BelongsTo", new ProxyConversionInfo(lFolder, typeof(GlobalVariablesFolder)));
      SchemaForm(lFolder, 153);
      SchemaForm(lNamespace, 152);
      var lProject = Load(46);
      // The folder ends up under the loaded project root.
      Assert.Same(lProject, Loaded<GlobalVariablesFolder>(lFolder).Parent);
      Assert.Equal("Counters", Loaded<Namespace>(lNamespace).Text);
    }

    /// <summary>A settings folder at version 1 stored without flow and location settings gets both, the flow settings with script support off.</summary>
    [Fact]
    public void ProjectSettingsFolderGainsFlowAndLocationSettings()
    {
      var lKeys = new[] { typeof(ProjectSettingsFlow), typeof(ProjectSettingsLocation) }.Select(aT => TypeInfoManager.GetTypeInfo(aT).TypeKey).ToList();
      // The same guids are removed both from the stored models and from the folder's Children;
      // each Children entry must hold a Guid for the cast.
      var lGone = mStored.Models.Where(aM => lKeys.Contains(aM.TypeKey)).Select(aM => aM.Guid).ToList();
      mStored.Models.RemoveAll(aM => lGone.Contains(aM.Guid));
      var lFolder = SetBack(typeof(ProjectSettingsFolder), 1, aB => ((List<ProxyConversionInfo>)aB.Properties["Children"].Value).RemoveAll(aI => lGone.Contains((Guid)aI.ProxyValue)));
      Load(46);
      var lChildren = Loaded<ProjectSettingsFolder>(lFolder).Children;
      Assert.False(lChildren.OfType<ProjectSettingsFlow>().Single().BuiltInScriptSupport);
      Assert.Single(lChildren.OfType<ProjectSettingsLocation>());
    }
  }
}
