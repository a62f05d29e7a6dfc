/*
 * Tests TraitManager, the singleton that holds basic traits, features, model templates, trait
 * templates and the values models take for their traits. Each test starts from
 * ZenreLio.Example.Program.NewProject, looks up default templates by technical name, and binds
 * fresh entities to them with NewEntity. Values are layered, with the TraitLayers seen here
 * including basic trait, trait template, model template and model. A model's override wins over
 * its template's value until it is cleared. Edits to templates, features and trait templates go
 * through locks: BeginEdit hands out a separate copy, CancelEdit drops it, and EndEditAsync writes
 * it back so that the templates and the models using them see the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Utils;
using Elravo.Wpf.Framework.Commands;
using Elravo.Wpf.Framework.Commands.Edit;
using Xunit;
using ZenreLio.Assets;
using ZenreLio.Entities;
using ZenreLio.General;
using ZenreLio.General.ModelCustomization;
using ZenreLio.General.ModelCustomization.Tools;

namespace ZenreLio.Tests.ModelCustomization
{
  public class TraitManagerTests
  {
    private static TraitManager TM { get { return TraitManager.Instance; } }

    /// <summary>
    /// Last picks the final match in repository order and throws if no template has the name.
    /// </summary>
    private static ModelTemplate Template(string aTechnicalName)
    {
      return ModelRepository.Instance.GetModels<ModelTemplate>().Last(t => t.TechnicalName == aTechnicalName);
    }

    /// <summary>
    /// The entity goes into the single ActorsFolder in custodian mode and is activated with the
    /// custodians. The template switch is the last step, applied to a model already in the
    /// hierarchy.
    /// </summary>
    private static Entity NewEntity(Project aProject, ModelTemplate aTemplate)
    {
      var lActors = aProject.Children.OfType<ActorsFolder>().Single();
      var lEntity = ModelGenerator.Make<Entity>(lActors);
      lActors.DoInCustodianMode(f => f.Children.Add(lEntity));
      Custodians.Instance.ActivateModel(lEntity);
      TM.SwitchModelTemplate(aTemplate, lEntity);
      return lEntity;
    }

    /// <summary>
    /// Searches the traits of all the template's features for the single one whose resolved
    /// TechnicalName value matches; Single throws on none or on duplicates. Tests pass the result
    /// to GetHomeFeatureTrait when they need the feature's own trait.
    /// </summary>
    private static TraitOverride Trait(ModelTemplate aTemplate, string aTechnicalName)
    {
      return aTemplate.Features.SelectMany(f => f.Traits).Single(t => TM.GetResolvedMetaData<string>(t, "TechnicalName", TraitOverrideMetaData.MetaDataTypes.Value) == aTechnicalName);
    }

    [Fact]
    public void StartUpMakesBasicTraitsOnceAndTheDefaultFeaturesAndTemplates()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      // After an explicit PostLoadHandling there are 12 basic trait references with 12 distinct
      // ids, so no basic trait is listed twice.
      TM.PostLoadHandling();
      Assert.Equal(12, TM.BasicTraitsReferences.Count);
      Assert.Equal(12, TM.BasicTraitsReferences.Select(r => r.Id).Distinct().Count());
      var lNumber = ModelRepository.Instance.GetModel<TraitOverride>(TraitManager.BasicTraitIds.sNumberBasicTraitId);
      Assert.Equal("NumberValue", TM.GetResolvedMetaData<string>(lNumber, "TechnicalName", TraitOverrideMetaData.MetaDataTypes.Value));
      Assert.Equal(TraitOverride.TraitLayers.BasicTrait, TM.GetTraitLayer(lNumber));

      // The main template lists the basic feature, then the extended one. The supporting template
      // has a single feature, and Age taken from the main template sits on the ModelTemplate
      // layer.
      var lMain = Template("DefaultMainCharacterTemplate");
      Assert.Equal(new[] { "DefaultBasicCharacterFeature", "DefaultExtendedCharacterFeature" }, lMain.Features.Select(f => TM.GetHomeFeature(f).TechnicalName));
      Assert.Single(Template("DefaultSupportingCharacterTemplate").Features);
      Assert.Equal(TraitOverride.TraitLayers.ModelTemplate, TM.GetTraitLayer(Trait(lMain, "Age")));
    }

    [Fact]
    public void ValuesResolveAcrossLayers()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lMain = Template("DefaultMainCharacterTemplate");
      var lAge = Trait(lMain, "Age");
      var lEntity = NewEntity(lProject, lMain);
      var lRef = new ModelReference<TraitOverride>(TM.GetHomeFeatureTrait(lAge));

      // Trace: template value 30 resolves for the entity with origin ModelTemplate. A model
      // override of 40 takes over with origin Model, and ClearPropertyMetaData removes it so that
      // 30 shows again.
      TM.OverrideTraitDataValue(lAge, "Value", 30.0, false);
      Assert.Equal(30.0, TM.GetResolvedMetaData<double>(lEntity, lRef));
      Assert.Equal(TraitOverride.TraitLayers.ModelTemplate, TM.GetResolvedMetaDataOrigin<double>(lEntity, lRef, TraitOverride.TraitLayers.Invalid).OriginTraitLayer);
      TM.OverrideTraitDataValue(lEntity, lRef, 40.0);
      Assert.Equal(40.0, TM.GetResolvedMetaData<double>(lEntity, lRef));
      Assert.Equal(TraitOverride.TraitLayers.Model, TM.GetResolvedMetaDataOrigin<double>(lEntity, lRef, TraitOverride.TraitLayers.Invalid).OriginTraitLayer);
      TM.ClearPropertyMetaData(lEntity, lRef);
      Assert.Equal(30.0, TM.GetResolvedMetaData<double>(lEntity, lRef));
      // Sealing Value on the template forbids model overrides, and an override attempt then throws
      // InvalidOperationException.
      TM.SealTraitDataValue(lAge, "Value");
      Assert.False(TM.IsOverridingAllowed(lEntity, lRef, "Value"));
      Assert.Throws<InvalidOperationException>(() => TM.OverrideTraitDataValue(lEntity, lRef, 50.0));
    }

    private static string[] Messages(List<TraitValidationResult> aResults)
    {
      // Removes the shared prefix and the ".Caption" suffix, so
      // "Elravo.ModelsEx.TraitValidators.Messages.X.Caption" becomes "X" and the expected arrays
      // can list bare validator names.
      return aResults.Select(r => r.MessageLId.Replace("Elravo.ModelsEx.TraitValidators.Messages.", "").Replace(".Caption", "")).ToArray();
    }

    [Fact]
    public void TechnicalNameValidatorsReportTheirMessages()
    {
      ZenreLio.Example.Program.NewProject();
      var lAccent = TM.GetHomeFeatureTrait(Trait(Template("DefaultMainCharacterTemplate"), "Accent"));
      // Each call writes the candidate onto Accent's home feature trait and validates only
      // TechnicalName. The name is not restored, so each call starts from the previous candidate.
      Func<string, string[]> lCheck = aName =>
      {
        TM.OverrideTraitDataValue(lAccent, "TechnicalName", aName, false);
        return Messages(TM.ValidateTrait(lAccent, "TechnicalName"));
      };
      Assert.Empty(lCheck("Dialect"));
      // An empty name, "9 lives", the word "class", and "Species", which another trait already
      // uses, each raise their validator. Contains lets other validators report at the same time.
      Assert.Contains("TraitStringNonEmptyValidator", lCheck(""));
      Assert.Contains("TraitTechnicalIdentifierFormatValidator", lCheck("9 lives"));
      Assert.Contains("TraitTechnicalIdentifierReservedValidator", lCheck("class"));
      Assert.Contains("TraitStringUniqueValidator", lCheck("Species"));
    }

    [Fact]
    public void NumberValueValidatorsAndFindConflicts()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lMain = Template("DefaultMainCharacterTemplate");
      var lAge = Trait(lMain, "Age");
      // With minimum 0 and maximum 100, 50 passes, 150 reports only the maximum validator and -1
      // reports only the minimum validator.
      TM.OverrideTraitDataValue(lAge, "MinValue", 0.0, false);
      TM.OverrideTraitDataValue(lAge, "MaxValue", 100.0, false);
      Assert.Empty(TM.ValidateTrait(lAge, 50.0));
      Assert.Equal(new[] { "TraitMaximumValueValidator" }, Messages(TM.ValidateTrait(lAge, 150.0)));
      Assert.Equal(new[] { "TraitMinimumValueValidator" }, Messages(TM.ValidateTrait(lAge, -1.0)));

      var lEntity = NewEntity(lProject, lMain);
      // The filter is created without setting SearchIn. The test expects it to flag the model
      // value 150 against the same bounds while accepting 50.
      var lFilter = new ZenreLio.General.Filters.FindConflictsFilter();
      lFilter.Initialize();
      TM.OverrideTraitDataValue(lEntity, new ModelReference<TraitOverride>(TM.GetHomeFeatureTrait(lAge)), 50.0);
      Assert.False(lFilter.IsMatch(lEntity));
      TM.OverrideTraitDataValue(lEntity, new ModelReference<TraitOverride>(TM.GetHomeFeatureTrait(lAge)), 150.0);
      Assert.True(lFilter.IsMatch(lEntity));

      // A new number trait with Precision 1 accepts one decimal: 2.5 passes and 2.25 fails.
      var lCount = TM.CreateFeatureTrait(TM.GetHomeFeature(lMain.Features[0]), ModelRepository.Instance.GetModel<TraitOverride>(TraitManager.BasicTraitIds.sNumberBasicTraitId), new System.Windows.Point(0, 6));
      TM.OverrideTraitDataValue(lCount, "Precision", 1, false);
      Assert.Empty(TM.ValidateTrait(lCount, 2.5));
      Assert.Equal(new[] { "TraitNumberPrecisionValidator" }, Messages(TM.ValidateTrait(lCount, 2.25)));
      var lSpecies = Trait(lMain, "Species");
      // With IsMandatory set on Species, validating a null value reports only the mandatory
      // validator.
      TM.OverrideTraitDataValue(lSpecies, "IsMandatory", true, false);
      Assert.Equal(new[] { "TraitMandatoryValueValidator" }, Messages(TM.ValidateTrait(lSpecies, (object)null)));   // a model leaves it unset
    }

    [Fact]
    public void ModelTemplateEditSessionCommitsToModelsOrCancels()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lMain = Template("DefaultMainCharacterTemplate");
      var lEntity = NewEntity(lProject, lMain);
      var lRef = new ModelReference<TraitOverride>(TM.GetHomeFeatureTrait(Trait(lMain, "Age")));

      // While locked, CurrentlyLockedModel is the template itself, while EditedObject is a
      // separate copy that receives the edits.
      var lLock = TM.LockModelTemplate(lMain);
      lLock.BeginEdit();
      Assert.Same(lMain, TM.CurrentlyLockedModel);
      Assert.NotSame(lMain, lLock.EditedObject);
      TM.OverrideTraitDataValue(Trait(lLock.EditedObject, "Age"), "Value", 12.0, false);
      // CancelEdit releases the lock and discards the copy, so the entity still resolves Age to 0.
      lLock.CancelEdit();
      Assert.Null(TM.CurrentObjectLock);
      Assert.Equal(0.0, TM.GetResolvedMetaData<double>(lEntity, lRef));

      lLock = TM.LockModelTemplate(lMain);
      lLock.BeginEdit();
      TM.OverrideTraitDataValue(Trait(lLock.EditedObject, "Age"), "Value", 33.0, false);
      // The test reads the results right after EndEditAsync without awaiting it. By then the lock
      // is gone and the entity resolves 33.
      lLock.EndEditAsync(null);
      Assert.Null(TM.CurrentObjectLock);
      Assert.Equal(33.0, TM.GetResolvedMetaData<double>(lEntity, lRef));
    }

    [Fact]
    public void FeatureEditSessionCommitReachesModels()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lMain = Template("DefaultMainCharacterTemplate");
      var lEntity = NewEntity(lProject, lMain);
      var lHome = TM.GetHomeFeatureTrait(Trait(lMain, "Age"));
      // The id is read before the edit so that the later lookup goes by id rather than through the
      // home trait object.
      ulong lHomeId = lHome.Id;
      // The lock is taken on the feature that owns Age's home trait, and the copy's Age gets the
      // value 7.
      var lLock = TM.LockFeature((FeatureBlueprint)lHome.Parent);
      lLock.BeginEdit();
      TM.OverrideTraitDataValue(lLock.EditedObject.Traits.Single(t => t.TechnicalName == "Age"), "Value", 7.0, false);
      lLock.EndEditAsync(null);
      Assert.Null(TM.CurrentObjectLock);
      Assert.Equal(7.0, TM.GetResolvedMetaData<double>(lEntity, new ModelReference<TraitOverride>(lHomeId)));   // the clone took over the id
    }

    [Fact]
    public void ComposingFeaturesAndSwitchingTemplates()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lMain = Template("DefaultMainCharacterTemplate");
      var lSupporting = Template("DefaultSupportingCharacterTemplate");
      var lExtended = TM.GetHomeFeature(lMain.Features[1]);
      var lEntity = NewEntity(lProject, lSupporting);
      var lAge = new ModelReference<TraitOverride>(TM.GetHomeFeatureTrait(Trait(lMain, "Age")));
      Assert.Equal(lSupporting.Id, lEntity.FeatureStorage.OriginTemplate.Id);

      // Adding the extended feature to the supporting template succeeds once; adding it a second
      // time throws ArgumentException.
      var lAdded = TM.CreateTemplateFeature(lExtended, lSupporting);
      Assert.Throws<ArgumentException>(() => TM.CreateTemplateFeature(lExtended, lSupporting));
      // Moving the added feature to index 0 puts it before the basic feature, and removing it
      // restores the single-feature list.
      TM.MoveTemplateFeature(lAdded, 0);
      Assert.Equal(new[] { "DefaultExtendedCharacterFeature", "DefaultBasicCharacterFeature" }, lSupporting.Features.Select(f => TM.GetHomeFeature(f).TechnicalName));
      TM.RemoveTemplateFeature(lAdded);
      Assert.Equal(new[] { "DefaultBasicCharacterFeature" }, lSupporting.Features.Select(f => TM.GetHomeFeature(f).TechnicalName));

      // The switch sets the origin to the main template. Switching again to the template already
      // in use throws ArgumentException.
      TM.SwitchModelTemplate(lMain, lEntity);
      Assert.Equal(lMain.Id, lEntity.FeatureStorage.OriginTemplate.Id);
      Assert.Throws<ArgumentException>(() => TM.SwitchModelTemplate(lMain, lEntity));

      TM.RemoveFeatureDependencies(lExtended);                                   // a deleted feature leaves every template
      Assert.Single(lMain.Features);
      TM.RemoveModelTemplateDependencies(lMain);                                 // a deleted template leaves its models
      Assert.Equal(0UL, lEntity.FeatureStorage.OriginTemplate.Id);
      Assert.Equal(0.0, TM.GetResolvedMetaData<double>(lEntity, lAge));          // no template: the feature trait's own value
    }

    [Fact]
    public void CustodiansKeepFeatureNamesUniqueAndNumberNewEnumEntries()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lMain = Template("DefaultMainCharacterTemplate");
      var lExtended = TM.GetHomeFeature(lMain.Features[1]);
      // Renaming a feature or a template to a technical name already in use throws
      // TechnicalNameNotUniqueException and keeps the old name.
      Assert.Throws<TechnicalNameNotUniqueException>(() => lExtended.TechnicalName = "DefaultBasicCharacterFeature");
      Assert.Equal("DefaultExtendedCharacterFeature", lExtended.TechnicalName);
      var lSupporting = Template("DefaultSupportingCharacterTemplate");
      Assert.Throws<TechnicalNameNotUniqueException>(() => lSupporting.TechnicalName = "DefaultMainCharacterTemplate");
      Assert.Equal("DefaultSupportingCharacterTemplate", lSupporting.TechnicalName);

      var lSex = TM.GetHomeFeatureTrait(Trait(lMain, "Sex"));
      var lDefinition = TM.GetResolvedMetaData<EnumTraitValueDefinition>(lSex, "Definition", TraitOverrideMetaData.MetaDataTypes.Value);
      // An entry added to Sex's definition gets the highest existing value plus one; if the
      // largest is 2, it gets 3. Its technical name differs from all the others, so the definition
      // reports no violations.
      int lMax = lDefinition.Entries.Max(e => e.Value);
      var lEntry = ModelGenerator.Make<EnumTraitValueEntry>();
      lDefinition.Entries.Add(lEntry);
      Assert.Equal(lMax + 1, lEntry.Value);
      Assert.Equal(lDefinition.Entries.Count, lDefinition.Entries.Select(e => e.TechnicalName).Distinct().Count());
      Assert.Empty(TM.GetEnumDefinitionViolations(lDefinition));
    }

    [Fact]
    public void DecoratorsShowModelValuesAndFollowUndo()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lMain = Template("DefaultMainCharacterTemplate");
      var lEntity = NewEntity(lProject, lMain);
      var lRef = new ModelReference<TraitOverride>(TM.GetHomeFeatureTrait(Trait(lMain, "Age")));
      // The test expects two feature decorators for an entity on the main template, which lists
      // two features.
      Assert.Equal(2, TM.RequestFeatureOverrideDecorators(lEntity).Count);
      // Looks the Age decorator up afresh on every call, inside the first feature decorator, by
      // the id of its feature base trait.
      Func<TraitOverrideDecorator> lAge = () => TM.TryGetFeatureOverrideDecorators(lEntity)[0].Traits.Cast<TraitOverrideDecorator>().Single(d => d.FeatureBaseTrait.Id == lRef.Id);

      // Both value changes run inside a wrapping order transaction, so OrderManager can undo and
      // redo them. The first sets 5 before the handler is attached; the second sets 6 while the
      // handler listens.
      GWrappingOrderTransaction<WrappingOrder>.Do(lEntity, "set", () => TM.OverrideTraitDataValue(lEntity, lRef, 5.0));
      var lChanged = new List<string>();
      lAge().TraitPropertyChanged += (s, e) => lChanged.Add(e.PropertyName);
      GWrappingOrderTransaction<WrappingOrder>.Do(lEntity, "set", () => TM.OverrideTraitDataValue(lEntity, lRef, 6.0));
      Assert.Contains("Value", lChanged);                                        // the storage custodian tells the decorator
      Assert.Equal(6.0, TM.GetResolvedMetaData<double>(lAge(), "Value", TraitOverrideMetaData.MetaDataTypes.Value));
      // Undo brings the decorator back to 5 and Redo returns it to 6.
      Assert.True(OrderManager.Instance.Undo());
      Assert.Equal(5.0, TM.GetResolvedMetaData<double>(lAge(), "Value", TraitOverrideMetaData.MetaDataTypes.Value));
      Assert.True(OrderManager.Instance.Redo());
      Assert.Equal(6.0, TM.GetResolvedMetaData<double>(lAge(), "Value", TraitOverrideMetaData.MetaDataTypes.Value));
    }

    [Fact]
    public void ReferenceTraitsCheckAllowedTypes()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lMain = Template("DefaultMainCharacterTemplate");
      var lBasic = TM.GetHomeFeature(lMain.Features[0]);
      // A reference slot trait on the basic feature, restricted to Entity models that use the main
      // template.
      var lSlot = ModelRepository.Instance.GetModel<TraitOverride>(TraitManager.BasicTraitIds.sReferenceSlotBasicTraitId);
      var lFriend = TM.CreateFeatureTrait(lBasic, lSlot, new System.Windows.Point(0, 5));
      TM.OverrideTraitDataValue(lFriend, "AllowedModelTypes", new List<Elravo.Tools.StaticUtils.TypeInfo> { Entity.StaticTypeInfo }, false);
      TM.OverrideTraitDataValue(lFriend, "AllowedModelTemplates", new List<ModelReference<ModelTemplate>> { new ModelReference<ModelTemplate>(lMain) }, false);
      var lNone = ModelDependencyConstraintViolationInfo.ViolationTypes.None;
      // A main-template entity passes and a supporting-template entity fails only on
      // ModelTemplate. The actors folder is tested with a mask, because bits other than ModelType
      // may also be set.
      Assert.Equal(lNone, TM.GetModelDependencyConstraintViolations(lFriend, NewEntity(lProject, lMain)));
      Assert.Equal(ModelDependencyConstraintViolationInfo.ViolationTypes.ModelTemplate,
        TM.GetModelDependencyConstraintViolations(lFriend, NewEntity(lProject, Template("DefaultSupportingCharacterTemplate"))));
      Assert.NotEqual(lNone, TM.GetModelDependencyConstraintViolations(lFriend, lProject.Children.OfType<ActorsFolder>().Single())
        & ModelDependencyConstraintViolationInfo.ViolationTypes.ModelType);
    }

    [Fact]
    public void NewTemplatesInATypedFolderGetUniqueNamesAndServeAsModelTemplates()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lFolder = Template("DefaultMainCharacterTemplate").Parent;
      // Three templates are created in the folder of the default templates. Display names gain "
      // (2)" and " (3)", and each space or parenthesis becomes an underscore in the technical
      // name, so "ModelTemplate (2)" gives "ModelTemplate__2_".
      var lNew = Enumerable.Range(0, 3).Select(i => CreateBusinessModelTransaction.CreateModel<ModelTemplate>(lFolder, false, null)).ToList();
      Assert.Equal(new[] { "ModelTemplate", "ModelTemplate__2_", "ModelTemplate__3_" }, lNew.Select(t => t.TechnicalName));   // from the display names
      Assert.Equal(new[] { "ModelTemplate", "ModelTemplate (2)", "ModelTemplate (3)" }, lNew.Select(t => t.DisplayName));
      foreach (var lTemplate in lNew)
      {
        // Each new template can serve as an entity's origin template.
        Assert.Equal(lTemplate.Id, NewEntity(lProject, lTemplate).FeatureStorage.OriginTemplate.Id);
      }
    }

    [Fact]
    public void SlotForOneTemplateRefusesAnotherAfterTheTemplatesEditSession()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lMain = Template("DefaultMainCharacterTemplate");
      var lSlot = TM.CreateFeatureTrait(TM.GetHomeFeature(lMain.Features[0]), ModelRepository.Instance.GetModel<TraitOverride>(TraitManager.BasicTraitIds.sReferenceSlotBasicTraitId), new System.Windows.Point(0, 5));
      TM.OverrideTraitDataValue(lSlot, "AllowedModelTypes", new List<Elravo.Tools.StaticUtils.TypeInfo> { Entity.StaticTypeInfo }, false);
      TM.OverrideTraitDataValue(lSlot, "AllowedModelTemplates", new List<ModelReference<ModelTemplate>> { new ModelReference<ModelTemplate>(lMain) }, false);
      var lOther = NewEntity(lProject, Template("DefaultSupportingCharacterTemplate"));
      var lRefused = ModelDependencyConstraintViolationInfo.ViolationTypes.ModelTemplate;
      Assert.Equal(lRefused, TM.GetModelDependencyConstraintViolations(lSlot, lOther));
      // Committing an edit session with no changes must keep the slot's template restriction, so
      // the supporting-template entity is still refused.
      var lLock = TM.LockModelTemplate(lMain);
      lLock.BeginEdit();
      lLock.EndEditAsync(null);
      Assert.Equal(lRefused, TM.GetModelDependencyConstraintViolations(lSlot, lOther));
    }

    [Fact]
    public void TraitTemplateEditSessionCommitsToFeatureTraits()
    {
      ZenreLio.Example.Program.NewProject();
      var lMain = Template("DefaultMainCharacterTemplate");
      var lAge = TM.GetHomeFeatureTrait(Trait(lMain, "Age"));
      string lSuggestion;
      // "Years" is free before the conversion. Afterwards the new trait sits on the TraitTemplate
      // layer, the name counts as taken, and the out parameter suggests a different name.
      Assert.True(TM.IsTraitTemplateNameFeasible(lAge, "Years", out lSuggestion));
      var lTemplate = TM.TurnFeatureTraitIntoTraitTemplate(lAge, "Years", null);
      Assert.Equal(TraitOverride.TraitLayers.TraitTemplate, TM.GetTraitLayer(lTemplate));
      Assert.False(TM.IsTraitTemplateNameFeasible(lAge, "Years", out lSuggestion));
      Assert.NotEqual("Years", lSuggestion);

      var lLock = TM.LockTrait(lTemplate);
      lLock.BeginEdit();
      TM.OverrideTraitDataValue(lLock.EditedObject, "MaxValue", 120.0, false);
      // CancelEdit drops the MaxValue 120 set on the copy. After EndEditAsync, the main template's
      // Age resolves 120, so the commit reaches the feature trait built on the trait template.
      lLock.CancelEdit();
      Assert.NotEqual(120.0, TM.GetResolvedMetaData<double>(lAge, "MaxValue", TraitOverrideMetaData.MetaDataTypes.Value));
      lLock = TM.LockTrait(lTemplate);
      lLock.BeginEdit();
      TM.OverrideTraitDataValue(lLock.EditedObject, "MaxValue", 120.0, false);
      lLock.EndEditAsync(null);
      Assert.Null(TM.CurrentObjectLock);
      Assert.Equal(120.0, TM.GetResolvedMetaData<double>(Trait(lMain, "Age"), "MaxValue", TraitOverrideMetaData.MetaDataTypes.Value));
    }

    [Fact]
    public void TextAndEnumValidatorsReportTheirMessages()
    {
      ZenreLio.Example.Program.NewProject();
      var lMain = Template("DefaultMainCharacterTemplate");
      var lSpecies = Trait(lMain, "Species");
      // With MaxLength 5, "Elf" (3 characters) passes and "Half-Giant" (10 characters) reports the
      // length validator.
      TM.OverrideTraitDataValue(lSpecies, "MaxLength", 5, false);
      TM.SetTextTraitValue(lSpecies, "Value", "Elf");
      Assert.Empty(TM.ValidateTrait(lSpecies, "Value"));
      TM.SetTextTraitValue(lSpecies, "Value", "Half-Giant");
      Assert.Contains("TraitLocalizedTextLengthValidator", Messages(TM.ValidateTrait(lSpecies, "Value")));

      var lSex = TM.GetHomeFeatureTrait(Trait(lMain, "Sex"));
      var lDefinition = TM.GetResolvedMetaData<EnumTraitValueDefinition>(lSex, "Definition", TraitOverrideMetaData.MetaDataTypes.Value);
      Assert.Empty(Messages(TM.ValidateTrait(lSex, "Definition")));
      // Copying entry 0's technical name onto entry 1 fails the unique technical names check, both
      // through ValidateTrait and through GetEnumDefinitionViolations. The entries are not
      // restored afterwards.
      lDefinition.Entries[1].TechnicalName = lDefinition.Entries[0].TechnicalName;
      Assert.Contains("TraitEnumValueDefinitionUniqueTechnicalNamesValidator", Messages(TM.ValidateTrait(lSex, "Definition")));
      Assert.NotEmpty(TM.GetEnumDefinitionViolations(lDefinition));
    }

    [Fact]
    public void LocalizedNameTextCharsMinVersusMaxAndEnumEntryValidatorsReportTheirMessages()
    {
      ZenreLio.Example.Program.NewProject();
      var lMain = Template("DefaultMainCharacterTemplate");
      var lAccent = TM.GetHomeFeatureTrait(Trait(lMain, "Accent"));
      // Species' home trait is given the localized name "Kind", so that giving Accent the same
      // name clashes.
      TM.SetTextTraitValue(TM.GetHomeFeatureTrait(Trait(lMain, "Species")), "LocalizedName", "Kind");
      Func<string, string[]> lName = aName =>
      {
        TM.SetTextTraitValue(lAccent, "LocalizedName", aName);
        return Messages(TM.ValidateTrait(lAccent, "LocalizedName"));
      };
      Assert.Empty(lName("Dialect"));
      Assert.Equal(new[] { "TraitLocalizedStringNonEmptyValidator" }, lName(""));
      Assert.Equal(new[] { "TraitLocalizedStringUniqueValidator" }, lName("Kind"));

      var lSpecies = Trait(lMain, "Species");
      // With '#' disallowed, "Elf" passes and "El#f" reports only the valid characters validator.
      TM.OverrideTraitDataValue(lSpecies, "DisallowedChars", new List<char> { '#' }, false);
      TM.SetTextTraitValue(lSpecies, "Value", "Elf");
      Assert.Empty(TM.ValidateTrait(lSpecies, "Value"));
      TM.SetTextTraitValue(lSpecies, "Value", "El#f");
      Assert.Equal(new[] { "TraitLocalizedStringValidCharsValidator" }, Messages(TM.ValidateTrait(lSpecies, "Value")));

      var lAge = Trait(lMain, "Age");
      // Minimum 10 with maximum 20 is consistent. Lowering the maximum to 5, below the minimum,
      // reports the maximum-versus-minimum validator, checked here by its context message id.
      TM.OverrideTraitDataValue(lAge, "MinValue", 10.0, false);
      TM.OverrideTraitDataValue(lAge, "MaxValue", 20.0, false);
      Assert.Empty(TM.ValidateTrait(lAge, "MaxValue"));
      TM.OverrideTraitDataValue(lAge, "MaxValue", 5.0, false);
      Assert.Equal(new[] { "Elravo.ModelsEx.TraitValidators.Messages.TraitNumberMaximumVersusMinimumValidator.ContextMessage.Caption" },
        TM.ValidateTrait(lAge, "MaxValue").Select(r => r.ContextMessageLId));   // its message is the minimum's, its context its own

      var lSex = TM.GetHomeFeatureTrait(Trait(lMain, "Sex"));
      var lEntries = TM.GetResolvedMetaData<EnumTraitValueDefinition>(lSex, "Definition", TraitOverrideMetaData.MetaDataTypes.Value).Entries;
      // Saves entry 1's display name, technical name and value, applies one break, validates
      // Definition and restores all three fields, so each check starts from the intact definition.
      // The last assertion confirms the restore.
      Func<Action, string[]> lEnum = aBreak =>
      {
        var lDisplayName = lEntries[1].DisplayName;
        var lTechnicalName = lEntries[1].TechnicalName;
        var lValue = lEntries[1].Value;
        aBreak();
        var lResult = Messages(TM.ValidateTrait(lSex, "Definition"));
        lEntries[1].DisplayName = lDisplayName;
        lEntries[1].TechnicalName = lTechnicalName;
        lEntries[1].Value = lValue;
        return lResult;
      };
      // Each break raises exactly one validator: a duplicated or empty display name, an empty or
      // malformed technical name, or a duplicated value.
      Assert.Equal(new[] { "TraitEnumValueDefinitionUniqueDisplayNamesValidator" }, lEnum(() => lEntries[1].DisplayName = lEntries[0].DisplayName));
      Assert.Equal(new[] { "TraitEnumValueDefinitionNonEmptyDisplayNamesValidator" }, lEnum(() => lEntries[1].DisplayName = ""));
      Assert.Equal(new[] { "TraitEnumValueDefinitionNonEmptyTechnicalNamesValidator" }, lEnum(() => lEntries[1].TechnicalName = ""));
      Assert.Equal(new[] { "TraitEnumValueDefinitionTechnicalNamesFormatValidator" }, lEnum(() => lEntries[1].TechnicalName = "9 lives"));
      Assert.Equal(new[] { "TraitEnumValueDefinitionUniqueValuesValidator" }, lEnum(() => lEntries[1].Value = lEntries[0].Value));
      Assert.Empty(Messages(TM.ValidateTrait(lSex, "Definition")));
    }

    [Fact]
    public void ReferenceValidatorsCheckCountTypesTemplatesAndAssetKinds()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lMain = Template("DefaultMainCharacterTemplate");
      var lBasic = TM.GetHomeFeature(lMain.Features[0]);
      // Creates a trait from the given basic trait on the basic feature at the given row. It is
      // restricted to Entity or Asset models, to entities on the main template, and to assets in
      // the Image category.
      Func<ulong, int, TraitOverride> lMake = (aBasicId, aRow) =>
      {
        var lTrait = TM.CreateFeatureTrait(lBasic, ModelRepository.Instance.GetModel<TraitOverride>(aBasicId), new System.Windows.Point(0, aRow));
        TM.OverrideTraitDataValue(lTrait, "AllowedModelTypes", new List<Elravo.Tools.StaticUtils.TypeInfo> { Entity.StaticTypeInfo, Asset.StaticTypeInfo }, false);
        TM.OverrideTraitDataValue(lTrait, "AllowedModelTemplates", new List<ModelReference<ModelTemplate>> { new ModelReference<ModelTemplate>(lMain) }, false);
        TM.OverrideTraitDataValue(lTrait, "AllowedAssetCategories", global::ZalreZo.Data.FileCategory.Names.Image, false);
        return lTrait;
      };
      Func<string, Asset> lAsset = aFilename =>
      {
        var lFolder = lProject.Children.OfType<AssetsFolder>().Single();
        var lNew = ModelGenerator.Make<Asset>(lFolder, a => a.AssetFilename = aFilename);
        lFolder.Children.Add(lNew);
        return lNew;
      };
      var lSlot = lMake(TraitManager.BasicTraitIds.sReferenceSlotBasicTraitId, 5);
      var lAssetKind = ModelDependencyConstraintViolationInfo.ViolationTypes.AssetMimeType;
      // The test expects "map.png" to satisfy the Image category and "notes.txt" to set the
      // AssetMimeType bit, which is checked through a mask.
      Assert.Equal(ModelDependencyConstraintViolationInfo.ViolationTypes.None, TM.GetModelDependencyConstraintViolations(lSlot, lAsset("map.png")));
      Assert.Equal(lAssetKind, TM.GetModelDependencyConstraintViolations(lSlot, lAsset("notes.txt")) & lAssetKind);

      var lStrip = lMake(TraitManager.BasicTraitIds.sReferenceStripBasicTraitId, 6);
      // The strip accepts at most 2 references.
      TM.OverrideTraitDataValue(lStrip, "MaxReferenceCount", 2, false);
      Func<BaseModel[], string[]> lCheck = aTargets =>
      {
        // Each call builds a fresh collection on the strip, adds one ModelDependency per target,
        // and validates the collection as the strip's value.
        var lCollection = ModelGenerator.Make<ReferenceStripTraitValueModelDependencyCollection>(lStrip);
        foreach (var lTarget in aTargets)
        {
          var lDependency = ModelGenerator.Make<ModelDependency>(lCollection);
          lDependency.CurrentModel = new ModelReference<BaseModel>(lTarget);
          lCollection.ModelDependencies.Add(lDependency);
        }
        return Messages(TM.ValidateTrait(lStrip, lCollection));
      };
      // A main-template entity plus a jpg asset passes. Three entities exceed the limit of 2, and
      // a folder, a txt asset and a supporting-template entity each break exactly one constraint.
      Assert.Empty(lCheck(new BaseModel[] { NewEntity(lProject, lMain), lAsset("face.jpg") }));
      Assert.Equal(new[] { "TraitReferenceStripValueMaximumReferenceCountValidator" }, lCheck(new BaseModel[] { NewEntity(lProject, lMain), NewEntity(lProject, lMain), NewEntity(lProject, lMain) }));
      Assert.Equal(new[] { "TraitReferenceStripValueTypeConstraintValidator" }, lCheck(new BaseModel[] { lProject.Children.OfType<ActorsFolder>().Single() }));
      Assert.Equal(new[] { "TraitReferenceStripValueAssetMimeTypeConstraintValidator" }, lCheck(new BaseModel[] { lAsset("notes.txt") }));
      Assert.Equal(new[] { "TraitReferenceStripValueModelTemplateConstraintValidator" }, lCheck(new BaseModel[] { NewEntity(lProject, Template("DefaultSupportingCharacterTemplate")) }));
    }
  }
}
