/*
 * Resolves trait property values and metadata by walking a trait's chain of overrides, from the
 * queried trait through each BaseTrait down to the TraitValue at its end, and records which layer
 * supplied the value. A value stored in a model's FeatureStorage for a feature-layer trait takes
 * precedence over the chain. The query, ancestor-path, overrideability and display-name methods
 * build on this resolution and on GetOverridingPath. The change-notification and
 * dependency-removal methods follow the project referencing cache from one trait override to the
 * overrides that reference it.
 */
using Elravo.Editor.Scripting;
using Elravo.Localization;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Enums;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.ReferencingCache;
using Elravo.ModelFramework.Scripting;
using Elravo.ModelFramework.Utils;
using ZalreZo.StaticUtils;
using Elravo.Wpf.Framework.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreLio.General.ModelCustomization.Tools
{
  public sealed partial class TraitManagerImpl : TraitManager
  {
    #region Retrieving Resolved Metadata

    public override MetaDataOrigin<TReturnType> GetResolvedMetaDataOrigin<TReturnType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, TraitOverride.TraitLayers aLayerLimit)
    {
      var traitOverride = aFeatureTrait.Model;
      // The feature-trait lookup only accepts traits on the FeatureBlueprint layer; any other
      // layer is flagged through Verify and yields null.
      if (!DebugUtils.Verify(traitOverride.TraitLayer == TraitOverride.TraitLayers.FeatureBlueprint, "Trait is not on feature layer! Inform JoDo!"))
        return null;

      object valueOverride;
      // A value stored in the model's own FeatureStorage wins over everything on the trait chain,
      // so the result has a single layer that is both origin and layer list.
      if (aModel.FeatureStorage.ValueOverrides.TryGetValue(aFeatureTrait, out valueOverride))
      {
        var layerInfo = new TraitLayerInfo(aModel, aFeatureTrait.Model);
        var metaData = new MetaDataOrigin<TReturnType>
          {
            Value = (TReturnType)valueOverride,
            OriginTrait = layerInfo,
            Layers = new List<TraitLayerInfo> { layerInfo },
          };

        return metaData;
      }
      // Resolution continues from the model's template trait for this feature trait if there is
      // one, otherwise from the feature trait itself. The recursion then walks the ordinary
      // override chain for the Value/Value pair.
      var modelTemplateTrait = GetModelTemplateTrait(aModel, aFeatureTrait.Model) ?? traitOverride;
      return GetResolvedMetaDataOrigin<TReturnType>(modelTemplateTrait, "Value", TraitOverrideMetaData.MetaDataTypes.Value, aLayerLimit);
    }

    /// <summary>
    /// Recursive resolver: each level either finds the value itself, or recurses into its base
    /// trait and appends its own layer info on the way back. For example, a decorator D over
    /// template override T over value V, with the value stored on T, returns OriginTrait T, Layers
    /// [T, D] and CurrentTrait D.
    /// </summary>
    public override MetaDataOrigin<TReturnType> GetResolvedMetaDataOrigin<TReturnType>(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType, TraitOverride.TraitLayers aLayerLimit)
    {
      if (!DebugUtils.Verify(aTraitObject != null, "Trying to work with broken trait. Maybe BaseTrait is null? Inform JoDo."))
        return null;

      MetaDataOrigin<TReturnType> metaData;

      var layerInfo = new TraitLayerInfo(aTraitObject);
      // Checked before anything else, so the recursion stops at the first trait below the limit.
      // That trait counts as holding nothing, and the caller above falls back as if no value was
      // found.
      if (layerInfo.Layer < aLayerLimit)
        return null;

      try
      {
        var decorator = aTraitObject as TraitOverrideDecorator;
        if (decorator != null)
        {
          // A decorator can only supply the plain Value/Value pair, and only from its owner's
          // FeatureStorage keyed by the id of its FeatureBaseTrait. Every other property or
          // metadata type goes straight to the base trait.
          if (aPropertyName == "Value" && aMetaDataType == TraitOverrideMetaData.MetaDataTypes.Value)
          {
            var model = decorator.Owner.Model as IModelWithFeatureStorage;
            // Failing to find a FeatureStorage owner is flagged but not fatal; the lookup then
            // just falls through to the base trait.
            if (DebugUtils.Verify(model != null))
            {
              object lValue;
              if (model.FeatureStorage.ValueOverrides.TryGetValue(new ModelReference<TraitOverride>(decorator.FeatureBaseTrait.Id), out lValue))
              {
                metaData = new MetaDataOrigin<TReturnType>
                {
                  Value = (TReturnType)lValue,
                  CurrentTrait = aTraitObject,
                  OriginTrait = layerInfo,
                  Layers = new List<TraitLayerInfo> { layerInfo },
                };
              }
              else
                metaData = null;
            }
            else
            {
              metaData = null;
            }
          }
          else
            metaData = null;

          // Each level overwrites CurrentTrait on the way back, so after the whole recursion it
          // names the trait originally queried. Layers grows from the origin outward to the
          // queried trait.
          if (metaData == null)
          {
            metaData = GetResolvedMetaDataOrigin<TReturnType>(decorator.BaseTrait.Model, aPropertyName, aMetaDataType, aLayerLimit);
            if (metaData == null)
              return null;
            metaData.CurrentTrait = aTraitObject;
            metaData.Layers.Add(layerInfo);
          }
        }
        else
        {
          // A TraitValue ends the chain: GetValue reads the property directly. That level produces
          // a result unless GetValue throws.
          var traitValue = aTraitObject as TraitValue;
          if (traitValue != null)
          {
            metaData = new MetaDataOrigin<TReturnType>
            {
              Value = GetValue<TReturnType>(traitValue, aPropertyName, aMetaDataType),
              CurrentTrait = aTraitObject,
              OriginTrait = layerInfo,
              Layers = new List<TraitLayerInfo> { layerInfo },
            };
          }
          else
          {
            // Everything that is neither decorator nor TraitValue is treated as a TraitOverride. A
            // value counts as overridden here only if both the property entry and the requested
            // metadata type are present.
            var trait = (TraitOverride)aTraitObject;
            TraitOverrideMetaData lMeta;
            object lValue;
            if (trait.MetaDatas.TryGetValue(aPropertyName, out lMeta) && lMeta.MetaData.TryGetValue(aMetaDataType, out lValue))
            {
              metaData = new MetaDataOrigin<TReturnType>
              {
                Value = (TReturnType)lValue,
                CurrentTrait = aTraitObject,
                OriginTrait = layerInfo,
                Layers = new List<TraitLayerInfo> { layerInfo },
              };
            }
            else
              metaData = null;

            if (metaData == null)
            {
              metaData = GetResolvedMetaDataOrigin<TReturnType>(trait.BaseTrait.Model, aPropertyName, aMetaDataType, aLayerLimit);
              if (metaData == null)
              {
                // When no layer down to the limit defines IsMandatory, the deepest override that
                // missed supplies false. Outer levels then append their layers to this synthetic
                // result like any other.
                if (aPropertyName == "IsMandatory")
                {
                  return new MetaDataOrigin<TReturnType>
                  {
                    Value = (TReturnType)(object)false,
                    CurrentTrait = aTraitObject,
                    OriginTrait = layerInfo,
                    Layers = new List<TraitLayerInfo> { layerInfo },
                  };
                }
                return null;
              }
              metaData.CurrentTrait = aTraitObject;
              metaData.Layers.Add(layerInfo);
            }
          }
        }

        return metaData;
      }
      catch (TraitPropertyMissingException exc)
      {
        throw new TraitPropertyMissingException(aTraitObject, aPropertyName, exc);
      }
    }


    #endregion

    #region Querying Metadata and Values

    /// <summary>
    /// True when the property is a trait template's own value, or when any layer at or above the
    /// limit resolves a value for it.
    /// </summary>
    public override bool IsOverriden(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType, TraitOverride.TraitLayers aLayerLimit)
    {
      if (IsTraitTemplatesPropertyValue(aTraitObject, aPropertyName, aMetaDataType))
      {
        return true;
      }

      var metaData = GetResolvedMetaDataOrigin<object>(aTraitObject, aPropertyName, aMetaDataType, aLayerLimit);
      return metaData != null;
    }

    public override bool IsOverridenByUser(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
    {
      // BasicTrait as the limit means only layers from BasicTrait upward count as an override.
      return IsOverriden(aTraitObject, aPropertyName, aMetaDataType, TraitOverride.TraitLayers.BasicTrait);
    }

    public override bool ContainsOverride(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
    {
      // Feature storage only ever holds the Value/Value pair, so any other property or metadata
      // type reports false without a lookup.
      return aPropertyName == "Value" && aMetaDataType == TraitOverrideMetaData.MetaDataTypes.Value &&
        aModel.FeatureStorage.ValueOverrides.ContainsKey(aFeatureTrait);
    }

    /// <summary>
    /// Checks only the given trait itself, not its base chain. The source depends on the kind of
    /// trait: template value, the decorator owner's FeatureStorage, or the trait's own MetaDatas.
    /// </summary>
    public override bool ContainsOverride(TraitOverride aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
    {
      if (IsTraitTemplatesPropertyValue(aTraitObject, aPropertyName, aMetaDataType))
      {
        return true;
      }
      if (IsTraitOverrideDecoratorsPropertyValue(aTraitObject, aPropertyName, aMetaDataType))
      {
        var decorator = (TraitOverrideDecorator)aTraitObject;
        return ((IModelWithFeatureStorage)decorator.Owner.Model).FeatureStorage.ValueOverrides.ContainsKey(decorator.FeatureBaseTrait);
      }

      TraitOverrideMetaData metaData;
      return aTraitObject.MetaDatas.TryGetValue(aPropertyName, out metaData) && ContainsOverride(aTraitObject, metaData, aMetaDataType);
    }

    public override bool ContainsOverrides(TraitOverride aTraitObject, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
    {
      // True if the trait holds an override of the given metadata type for any of its properties.
      if (IsTraitTemplatesValue(aTraitObject, aMetaDataType))
      {
        return true;
      }

      foreach (var metaData in aTraitObject.MetaDatas.Values)
      {
        if (ContainsOverride(aTraitObject, metaData, aMetaDataType))
        {
          return true;
        }
      }
      return false;
    }
    
    public override bool IsTextTraitValueOverriden(ElravoMultiLanguageText aValue)
    {
      // Overridden means GetText, called without a language id, returns a non-empty string.
      var text = LocalizationHelper.Instance.GetText(aValue);
      return !string.IsNullOrEmpty(text);
    }

    public override bool IsReferenceSlotTraitValueOverriden(ModelDependency aValue)
    {
      // An id of 0 means the slot has no model assigned.
      return aValue.CurrentModel.Id != 0;
    }

    public override bool IsReferenceStripTraitValueOverriden(ReferenceStripTraitValueModelDependencyCollection aValue)
    {
      var modelDependencies = aValue.ModelDependencies;
      // An empty strip counts as not overridden. A non-empty strip counts only if every dependency
      // has a model set; otherwise Verify flags it and returns false.
      if (modelDependencies.Count > 0)
      {
        return DebugUtils.Verify(modelDependencies.All(dep => dep.CurrentModel.Id != 0), "Reference strip contains model dependencies without set current model! Inform JoDo!");
      }
      return false;
    }

    public override TraitLayerInfo GetAncestor(TraitBase aTraitObject, TraitOverride.TraitLayers aLayer)
    {
      // Yields null if no trait on the chain sits on the requested layer.
      var overridingTraits = GetOverridingPath(aTraitObject);
      return overridingTraits.Find(info => info.Layer == aLayer);
    }

    public override List<TraitLayerInfo> GetOverridingPath(TraitBase aTraitObject)
    {
      // Invalid as the limit lets the walk continue to the end of the chain unless some layer
      // compares below Invalid. No predicate is given, so every trait on the way is listed.
      return GetOverridingPath(aTraitObject, TraitOverride.TraitLayers.Invalid, null);
    }

    /// <summary>
    /// Walks from the given trait through each BaseTrait. The returned list is ordered from the
    /// given trait inward, so its last entry is the deepest trait reached. Traits rejected by the
    /// predicate are skipped but the walk continues past them.
    /// </summary>
    public override List<TraitLayerInfo> GetOverridingPath(TraitBase aTraitObject, TraitOverride.TraitLayers aLayerLimit, Predicate<TraitBase> aPredicate)
    {
      var overridingPath = new List<TraitLayerInfo>();

      TraitBase currentTrait = aTraitObject;
      do
      {
        var layer = GetTraitLayer(currentTrait);
        // The walk stops at the first trait below the limit, so no deeper trait is listed even if
        // it would pass.
        if (layer < aLayerLimit)
        {
          break;
        }
        if (aPredicate == null || aPredicate(currentTrait))
        {
          overridingPath.Add(new TraitLayerInfo(currentTrait));
        }
        // Only TraitOverride has a base trait; a TraitValue or other trait object ends the walk
        // after being considered.
        if (currentTrait is TraitOverride)
        {
          currentTrait = ((TraitOverride)currentTrait).BaseTrait.Model;
        }
        else
        {
          currentTrait = null;
        }
      }
      while (currentTrait != null);
      return overridingPath;
    }

    public override TraitLayerInfo GetRelevantAncestor(TraitBase aTraitObject)
    {
      // The relevant ancestor is the deepest trait from BasicTrait upward that holds a Value
      // override. If no layer holds one, the BasicTrait ancestor is returned, which may itself be
      // null.
      return GetCondensedOverridingPath(aTraitObject).LastOrDefault() ?? GetAncestor(aTraitObject, TraitOverride.TraitLayers.BasicTrait);
    }

    public override List<TraitLayerInfo> GetCondensedOverridingPath(TraitBase aTraitObject)
    {
      // Keeps only TraitOverrides holding at least one Value override, and stops below the
      // BasicTrait layer.
      return GetOverridingPath(aTraitObject, TraitOverride.TraitLayers.BasicTrait, traitObject =>
      {
        var traitOverride = traitObject as TraitOverride;
        return traitOverride != null && ContainsOverrides(traitOverride, TraitOverrideMetaData.MetaDataTypes.Value);
      });
    }

    public override TraitValue GetOriginTraitValue(TraitBase aTraitObject)
    {
      var overridingTraits = GetOverridingPath(aTraitObject);
      // Relies on the unlimited path reaching the end of the chain, where the last entry is cast
      // to TraitValue.
      return (TraitValue) overridingTraits[overridingTraits.Count - 1].Trait;
    }

    public override TraitBase GetTraitPerLayer(TraitOverride aTraitOverride, TraitOverride.TraitLayers aLayer)
    {
      var overridingPath = GetOverridingPath(aTraitOverride);
      // First throws InvalidOperationException when no trait on the chain sits on the requested
      // layer.
      return overridingPath.Where(info => info.Layer == aLayer).First().Trait;
    }

    public override bool IsOverridingAllowed(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, string aPropertyName)
    {
      var traitOverride = aFeatureTrait.Model;
      var originTraitValue = GetOriginTraitValue(traitOverride);
      if (originTraitValue is ReferenceStripTraitValue)
      {
        // Reference strip values can always be added or removed!
        return true;
      }

      // Overrideability is resolved from the model's template trait if one exists, else from the
      // feature trait, with no layer limit. A missing result is flagged and counts as not allowed.
      var origin = GetResolvedMetaDataOrigin<bool>(GetModelTemplateTrait(aModel, traitOverride) ?? traitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Overrideability, TraitOverride.TraitLayers.Invalid);
      return DebugUtils.Verify(origin != null) && origin.Value;
    }

    public override bool IsOverridingAllowed(TraitOverride aTraitOverride, string aPropertyName)
    {
      // Unlike the feature-storage variant, the reference-strip shortcut here applies only to
      // traits on the Model layer.
      if (aTraitOverride.TraitLayer == TraitOverride.TraitLayers.Model)
      {
        var originTraitValue = GetOriginTraitValue(aTraitOverride);
        if (originTraitValue is ReferenceStripTraitValue)
        {
          // Reference strip values can always be added or removed!
          return true;
        }
      }

      var origin = GetResolvedMetaDataOrigin<bool>(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Overrideability, TraitOverride.TraitLayers.Invalid);
      // Overriding is also allowed when the result reports the queried trait itself as the origin
      // of the overrideability setting, even if that setting is false.
      return DebugUtils.Verify(origin != null) && (origin.Value || origin.IsCurrentTraitOrigin);
    }

    public override bool IsClearingOverrideAllowed(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, string aPropertyName)
    {
      var traitOverride = aFeatureTrait.Model;
      // A trait override without a parent is treated as already disposed, and clearing is refused.
      if (!DebugUtils.Verify(traitOverride.Parent != null, "Accessing trait override which seems to be disposed already! Inform JoDo!"))
        return false; // Do not clear overrides which are disposed.

      // Clearing is possible exactly when the model's FeatureStorage holds a value for this
      // feature trait.
      return ContainsOverride(aModel, aFeatureTrait, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Value);
    }

    public override bool IsClearingOverrideAllowed(TraitOverride aTraitOverride, string aPropertyName)
    {
      if (!DebugUtils.Verify(aTraitOverride.Parent != null, "Accessing trait override which seems to be disposed already! Inform JoDo!"))
        return false; // Do not clear overrides which are disposed.

      return ContainsOverride(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Value);
    }

    #endregion

    #region Manipulating Metadata and Values

    /// <summary>
    /// Notifies the trait and, breadth-first, every trait override that references it in the
    /// project referencing cache, and those that reference them in turn. Every one raises the same
    /// property change, so values resolved through the chain refresh.
    /// </summary>
    public override void RaiseChainedTraitPropertyChanged(TraitOverride aTrait, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
    {
      // A change of the name id or the localized name affects DisplayName, so that extra
      // notification is raised on each visited trait.
      var traitNameChanged = (aPropertyName == "NameLId" || aPropertyName == "LocalizedName")
        && aMetaDataType == TraitOverrideMetaData.MetaDataTypes.Value;

      var traitOverrideGuidsToInform = new Queue<ulong>();
      traitOverrideGuidsToInform.Enqueue(aTrait.Id);
      while (traitOverrideGuidsToInform.Count > 0)
      {
        var currentTraitOverrideGuidToInform = traitOverrideGuidsToInform.Dequeue();

        var currentTrait = ModelRepository.Instance.GetModel<TraitOverride>(currentTraitOverrideGuidToInform);

        // An id that no longer resolves to a model is flagged and skipped; its own referrers are
        // then not visited.
        if (!DebugUtils.Verify(currentTrait != null))
          continue;

        currentTrait.RaiseTraitPropertyChanged(aPropertyName, aMetaDataType);
        if (traitNameChanged)
        {
          currentTrait.PublicRaisePropertyChanged("DisplayName");
        }

        // Get all referencing trait overrides and add guid to input queue!
        foreach (var referenceGuid in currentTrait.GetReferencingModelGuids(CacheAccessScope.Project))
        {
          traitOverrideGuidsToInform.Enqueue(referenceGuid);
        }
      }
    }

    /// <summary>
    /// Depth-first removal: every trait override referencing this one is itself cleared of
    /// referrers before being removed from its parent's Traits. The deepest referrers therefore
    /// disappear first.
    /// </summary>
    public override void RemoveTraitOverrideDependencies(TraitOverride aTraitOverride)
    {
      // The referencing ids are copied to a list first, so removals made inside the loop don't
      // alter the sequence being walked.
      var referencingTraitOverrides = aTraitOverride.GetReferencingModelGuids(CacheAccessScope.Project).ToList();
      foreach (var referencingTraitOverrideId in referencingTraitOverrides)
      {
        Action<FeatureBlueprint> removeAction = null;
        Action<FeatureOverride> removeAction2 = null;
        TraitOverride referencingTraitOverride = ModelRepository.Instance.GetModel<TraitOverride>(referencingTraitOverrideId);
        // If a reference trait is removed, the trait needs to be removed from all traits referencing it.
        RemoveTraitOverrideDependencies(referencingTraitOverride);
        // Only referrers on the FeatureBlueprint or ModelTemplate layer are removed, each inside
        // its parent's custodian mode. Referrers on other layers are left in place, though their
        // own referrers were already handled.
        switch (GetTraitLayer(referencingTraitOverride))
        {
          case TraitOverride.TraitLayers.FeatureBlueprint:
            var fbParent = (FeatureBlueprint)referencingTraitOverride.Parent;
            if (removeAction == null)
            {
              removeAction = mdl => mdl.Traits.RemoveAndDispose(referencingTraitOverride);
            }

            fbParent.DoInCustodianMode(removeAction);
            break;
          case TraitOverride.TraitLayers.ModelTemplate:
            var foParent = (FeatureOverride)referencingTraitOverride.Parent;
            if (removeAction2 == null)
            {
              removeAction2 = mdl => mdl.Traits.RemoveAndDispose(referencingTraitOverride);
            }
            
            foParent.DoInCustodianMode(removeAction2);
            break;
        }
      }
      // Attached after the loop, so it runs once all removals at this level are done; each
      // recursive call attaches it as well.
      OrderManager.Instance.AttachOrderPayload(sUpdateDecoratorsOrderPayload);
    }

    public override TraitOverride.TraitLayers GetTraitLayer(TraitBase aTraitObject)
    {
      var trait = aTraitObject as TraitOverride;
      if (trait == null)
      {
        // The only trait objects which do not have an associated trait layer,
        // are trait values! Use the lowest value when querying this kind
        // of trait objects.
        return TraitOverride.TraitLayers.ValueType;
      }
      // Decorators report the Model layer whatever their stored TraitLayer says; this order of
      // checks matters because a decorator is also a TraitOverride.
      if (aTraitObject is TraitOverrideDecorator)
      {
        return TraitOverride.TraitLayers.Model;
      }
      else
        return trait.TraitLayer;
    }

    /// <summary>
    /// Finds which trait a business-model value belongs to. First it looks for an enclosing
    /// metadata entry, where aModel stays null; then it looks for an enclosing FeatureStorage,
    /// matching by Id against the stored values. If neither holds the value, it returns null with
    /// aModel null.
    /// </summary>
    public override ModelReference<TraitOverride> GetTraitOverrideForModelValue(BusinessModel aModelValue, out IModelWithFeatureStorage aModel)
    {
      aModel = null;
      var traitOverrideMetaData = aModelValue.FindAncestor<TraitOverrideMetaData>();
      if (traitOverrideMetaData != null)
      {
        return new ModelReference<TraitOverride>((TraitOverride)traitOverrideMetaData.Parent);
      }

      FeatureStorage storage = aModelValue.FindAncestor<FeatureStorage>();
      if (storage != null)
      {
        foreach (var pair in storage.ValueOverrides)
        {
          if (pair.Value is BusinessModel && ((BusinessModel)pair.Value).Id == aModelValue.Id)
          {
            var result = pair.Key;
            aModel = (storage.Parent as IModelWithFeatureStorage);
            return result;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Chooses the formatting by the type of TraitValue at the end of the chain. Unresolved values
    /// and trait types not listed yield an empty string.
    /// </summary>
    public override string GetUserTraitValueAsString(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait)
    {
      var originTraitValue = GetOriginTraitValue(aFeatureTrait.Model);
      if (originTraitValue is TextTraitValue)
      {
        return GetTextTraitValue(aModel, aFeatureTrait);
      }
      else if (originTraitValue is NumberTraitValue)
      {
        double value = 0;
        if (TryToGetResolvedUserMetaData(aModel, aFeatureTrait, ref value))
        {
          // double.ToString and bool.ToString use the current culture's default formatting.
          return value.ToString();
        }
      }
      else if (originTraitValue is BooleanTraitValue)
      {
        bool value = false;
        if (TryToGetResolvedUserMetaData(aModel, aFeatureTrait, ref value))
        {
          return value.ToString();
        }
      }
      else if (originTraitValue is EnumTraitValue)
      {
        var entry = GetEnumValueEntry(aModel, aFeatureTrait);
        if (entry != null)
        {
          return entry.DisplayName;
        }
      }
      else if (originTraitValue is ScriptTraitValue)
      {
        ScriptTraitExpression value = null;
        if (TryToGetResolvedUserMetaData(aModel, aFeatureTrait, ref value))
        {
          // Script values are shown in the scripting manager's design form rather than as raw
          // expression text.
          return ScriptingManager.Instance.ConvertScriptToDesignForm(value);
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// Same dispatch as the feature-storage variant, but the value is resolved through the trait
    /// chain under the Value property.
    /// </summary>
    public override string GetUserTraitValueAsString(TraitBase aTraitObject)
    {
      var originTraitValue = GetOriginTraitValue(aTraitObject);
      if (originTraitValue is TextTraitValue)
      {
        return GetTextTraitValue(aTraitObject, "Value");
      }
      else if (originTraitValue is NumberTraitValue)
      {
        double value = 0;
        if (TryToGetResolvedUserMetaData(aTraitObject, "Value", TraitOverrideMetaData.MetaDataTypes.Value, ref value))
        {
          return value.ToString();
        }
      }
      else if (originTraitValue is BooleanTraitValue)
      {
        bool value = false;
        if (TryToGetResolvedUserMetaData(aTraitObject, "Value", TraitOverrideMetaData.MetaDataTypes.Value, ref value))
        {
          return value.ToString();
        }
      }
      else if (originTraitValue is EnumTraitValue)
      {
        var entry = GetEnumValueEntry(aTraitObject);
        if (entry != null)
        {
          return entry.DisplayName;
        }
      }
      else if (originTraitValue is ScriptTraitValue)
      {
        ScriptTraitExpression value = null;
        if (TryToGetResolvedUserMetaData(aTraitObject, "Value", TraitOverrideMetaData.MetaDataTypes.Value, ref value))
        {
          return ScriptingManager.Instance.ConvertScriptToDesignForm(value);
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// Traits that are not ready yield an empty name with invariant one-language mode. Otherwise
    /// the resolved NameLocalizationMode picks the source: Application returns the NameLId string
    /// itself, Project returns the localized LocalizedName text. Any other mode throws.
    /// </summary>
    public override string GetDisplayName(TraitBase aTraitObject, out LocalizationMode aLocaMode)
    {
      if (aTraitObject is TraitTemplate)
      {
        throw new ArgumentException("TraitManager.GetDisplayName does not support trait templates! Inform JoDo!");
      }

      if (!TraitManager.Instance.IsTraitReady(aTraitObject))
      {
        aLocaMode = LocalizationMode.InvariantOneLanguageOnly;
        return string.Empty;
      }

      var locaMode = GetResolvedMetaData<TraitValue.LocalizationModes>(aTraitObject, "NameLocalizationMode", TraitOverrideMetaData.MetaDataTypes.Value);
      switch (locaMode)
      {
        case TraitValue.LocalizationModes.Application:
          aLocaMode = LocalizationMode.OneLanguagePerModel;
          return GetResolvedMetaData<string>(aTraitObject, "NameLId", TraitOverrideMetaData.MetaDataTypes.Value);
        case TraitValue.LocalizationModes.Project:
          aLocaMode = LocalizationMode.MultilanguageAware;
          return GetTextTraitValue(aTraitObject, "LocalizedName", true);
        default:
          throw new InvalidOperationException();
      }
    }

    public override string GetDisplayName(EnumTraitValueEntry aEnumTraitValueEntry)
    {
      // An entry without a multi-language DisplayName yields an empty string.
      var multiLanguageText = LocalizationHelper.Instance.GetMultiLanguageText(aEnumTraitValueEntry, "DisplayName") as ElravoMultiLanguageText;
      if (multiLanguageText == null)
      {
        return string.Empty;
      }

      // Unlocalized names are stored under the fixed unlocalized language id, so reading must use
      // the same slot that the setter wrote.
      var localized = LocalizationHelper.Instance.GetIsLocalized(multiLanguageText);
      if (localized)
      {
        return LocalizationHelper.Instance.GetText(multiLanguageText);
      }
      return LocalizationHelper.Instance.GetText(multiLanguageText, CommonConsts.sUnlocalizedStringLanguageId);
    }

    /// <summary>
    /// Only the Project localization mode can be written. Application mode throws because the name
    /// there is an id, and a mode not handled by the switch leaves the name unchanged.
    /// </summary>
    public override void SetDisplayName(TraitBase aTraitObject, string aValue)
    {
      var trait = aTraitObject as TraitOverride;
      if (trait == null)
      {
        throw new ArgumentException("Setting the display name of trait values is not allowed!");
      }

      if (aTraitObject is TraitTemplate)
      {
        throw new ArgumentException("TraitManager.GetDisplayName does not support trait templates! Inform JoDo!");
      }

      var locaMode = GetResolvedMetaData<TraitValue.LocalizationModes>(trait, "NameLocalizationMode", TraitOverrideMetaData.MetaDataTypes.Value);
      switch (locaMode)
      {
        case TraitValue.LocalizationModes.Application:
          throw new InvalidOperationException();
        case TraitValue.LocalizationModes.Project:
          // The name is trimmed before it is stored, and the chained notification then refreshes
          // every override that references this trait.
          aValue = aValue.Trim();
          SetTextTraitValue(trait, "LocalizedName", aValue, true, "Elravo.WpfFramework.Orders.ChangeTextboxText.Caption");
          RaiseChainedTraitPropertyChanged(trait, "LocalizedName", TraitOverrideMetaData.MetaDataTypes.Value);
          break;
      }
    }

    public override void SetDisplayName(EnumTraitValueEntry aEnumTraitValueEntry, string aValue)
    {
      // An entry without a parent is expected only while a model is being created; the value is
      // then dropped silently.
      var ownerInstance = aEnumTraitValueEntry.Parent;
      if (ownerInstance == null)
      {
        DebugUtils.Verify(Custodians.Instance.CustodianState == CustodianStates.CreatingModel);
        return;
      }

      aValue = aValue.Trim();

      // The owning trait is three parents up from the entry. Its resolved IsLocalized decides
      // whether the text goes into the current language or the fixed unlocalized slot.
      var trait = (TraitOverride) aEnumTraitValueEntry.Parent.Parent.Parent;
      var localized = GetResolvedMetaData<bool>(trait, "IsLocalized", TraitOverrideMetaData.MetaDataTypes.Value);
      var multiLanguageText = LocalizationHelper.Instance.GetOrAddMultiLanguageText(aEnumTraitValueEntry, "DisplayName");
      if (localized)
      {
        LocalizationHelper.Instance.SetText(multiLanguageText, aValue);
      }
      else
      {
        LocalizationHelper.Instance.SetText(multiLanguageText, aValue, CommonConsts.sUnlocalizedStringLanguageId);
      }
    }

    /// <summary>
    /// Missing text resolves to an empty string rather than null.
    /// </summary>
    public override string GetTextTraitValue(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, int aLangId)
    {
      var multiLocalizationText = GetResolvedMetaData<ElravoMultiLanguageText>(aModel, aFeatureTrait);
      if (multiLocalizationText == null)
      {
        return string.Empty;
      }

      return LocalizationHelper.Instance.GetText(multiLocalizationText, aLangId);
    }

    public override string GetTextTraitValue(TraitBase aTraitObject, string aPropertyName, int aLangId)
    {
      // Resolves the text through the trait chain under the given property name; a chain with no
      // text yields an empty string.
      var multiLocalizationText = GetResolvedMetaData<ElravoMultiLanguageText>(aTraitObject, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Value);
      if (multiLocalizationText == null)
      {
        return string.Empty;
      }

      return LocalizationHelper.Instance.GetText(multiLocalizationText, aLangId);
    }

    #endregion
  }
}
