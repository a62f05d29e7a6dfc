/*
 * Decides whether a model has a conflict, depending on which SearchIn flags are set: a 2D asset in
 * error state, a technical name shared with other models, trait values that fail validation,
 * broken references, or scripting errors. IsMatch checks each enabled category in turn and returns
 * true at the first hit. TestFeatureValues and TestFeatureReferences walk the traits of the
 * model's origin template. HasBrokenReference finds dependency-typed properties by reflection, and
 * GetPropertiesToCheck caches those getters per runtime type. Any exception during a check makes
 * that check count as no conflict.
 */
#region

using System;
using System.Collections.Generic;
using System.Reflection;
using Elravo.Api;
using Elravo.Editor.Scripting;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Scripting;
using Elravo.ModelFramework.Search;
using Elravo.ModelFramework.Utils;
using ZenreLio.Assets;
using ZenreLio.Assets.Manager;
using ZenreLio.General.ModelCustomization;
using ZenreLio.General.ModelCustomization.Tools;
using ZenreLio.Journeys;
using ZenreLio.Journeys.Tools;
using ZenreLio.Scripting;
using ZenreLio.Story;
using Elravo.Tools.IDs;
using ZalreZo.StaticUtils;
using Elravo.Wpf.Framework.Controls;

#endregion

namespace ZenreLio.General.Filters
{
  public class FindConflictsFilter : FilterBase
  {
    #region Members

    /// <summary>
    /// Caches, per concrete model type, getters for properties typed as ModelDependency or
    /// CustodianObservableModelDependencyList, so reflection runs only once per type for the
    /// filter's lifetime.
    /// </summary>
    private readonly Dictionary<Type, List<ReflectUtils.ValueGetter>> mPropertyGetterMap;
    private Dictionary<UInt32, UInt64> mShortIdMap;
    private readonly TraitManager mTraitManager;
    private readonly ModelRepository mModelRepository;

    #endregion

    #region Properties

    /// <summary>
    /// A flag set. Each category in IsMatch runs only when its bit is set here.
    /// </summary>
    public SearchConflictsIn SearchIn
    { get; set; }

    #endregion

    public FindConflictsFilter()
    {
      mCostClass = EvaluationCostClass.VeryExpensive;
      mTraitManager = TraitManager.Instance;
      mModelRepository = ModelRepository.Instance;
      // By default only trait-value validation runs. Every other category must be added to the
      // flags explicitly.
      SearchIn = SearchConflictsIn.FeatureValues;
      mPropertyGetterMap = new Dictionary<Type, List<ReflectUtils.ValueGetter>>();

    }

    #region Overrides

    public override void Deinitialize()
    {
      mShortIdMap = null;
    }

    public override void Initialize()
    {
      mShortIdMap = new Dictionary<UInt32, UInt64>();
    }

    /// <summary>
    /// Returns true as soon as any ready trait of any ready feature on the origin template fails
    /// validation for this model's value. It returns false when the template model cannot be
    /// resolved.
    /// </summary>
    private Boolean TestFeatureValues(IModelWithFeatureStorage aModel)
    {
      var tm = TraitManager.Instance;
      var templateModel = aModel.FeatureStorage.OriginTemplate.Model;
      if (templateModel == null)
        return false;

      for (var i = templateModel.Features.Count - 1; i >= 0; i--)
      {
        var fo = templateModel.Features[i];
        if (!tm.IsFeatureReady(fo))
          continue;
        try
        {
          for (var j = fo.Traits.Count - 1; j >= 0; j--)
          {
            try
            {
              var to = fo.Traits[j];
              // Only traits whose base trait model is a TraitOverride are validated. Others are
              // skipped.
              var t = to.BaseTrait.Model as TraitOverride;
              if (t == null)
                continue;
              var val = default(Object);
              // The return value is ignored, so validation also runs when no resolved value was
              // found, using whatever val holds after the call.
              tm.TryToGetResolvedUserMetaData(aModel, new ModelReference<TraitOverride>(t.Id), ref val);
              // A non-null, non-empty result list means at least one validation error, which
              // counts as a conflict.
              var result = tm.ValidateTrait(to, val, true);
              if (result != null && result.Count > 0)
                return true;
            }
            catch
            {
            }
          }
        }
        catch
        {
        }
      }
      return false;
    }

    /// <summary>
    /// Fetches each ready trait's resolved value for this model. It reports a conflict if that
    /// value is a broken ModelDependency, or is a reference-strip collection whose own dependency
    /// properties contain a broken reference. Traits without a resolved value are skipped.
    /// </summary>
    private Boolean TestFeatureReferences(IModelWithFeatureStorage aModel)
    {
      var tm = TraitManager.Instance;
      var templateModel = aModel.FeatureStorage.OriginTemplate.Model;
      if (templateModel == null)
        return false;

      for (var i = templateModel.Features.Count - 1; i >= 0; i--)
      {
        var fo = templateModel.Features[i];
        if (!tm.IsFeatureReady(fo))
          continue;
        try
        {
          for (var j = fo.Traits.Count - 1; j >= 0; j--)
          {
            try
            {
              var t = fo.Traits[j].BaseTrait.Model;
              if (!tm.IsTraitReady(t))
                continue;
              var val = default(Object);
              if (!tm.TryToGetResolvedUserMetaData(aModel, new ModelReference<TraitOverride>(t.Id), ref val))
                continue;
              var md = val as ModelDependency;
              if (md != null)
              {
                if (ModelDependencyCustodian.IsBrokenReference(md))
                  return true;
              }
              else
              {
                var sc = val as ReferenceStripTraitValueModelDependencyCollection;
                // The collection is passed to the reflection-based overload, so its
                // dependency-typed properties are what gets checked.
                if (sc != null && HasBrokenReference(sc))
                  return true;
              }
            }

            catch
            {
            }
          }
        }
        catch
        {
        }
      }
      return false;
    }

    /// <summary>
    /// Builds the getter list on the first call for a type and returns the cached list afterwards.
    /// A type with no matching properties caches an empty list.
    /// </summary>
    private List<ReflectUtils.ValueGetter> GetPropertiesToCheck(BaseModel aCandidate)
    {
      List<ReflectUtils.ValueGetter> dps;
      var t = aCandidate.GetType();
      if (!mPropertyGetterMap.TryGetValue(t, out dps))
      {
        dps = new List<ReflectUtils.ValueGetter>();
        var ti = aCandidate.TypeInfo;
        foreach (var pi in ti.PropertyInfos)
        {
          if (typeof (ModelDependency).IsAssignableFrom(pi.PropertyType))
            dps.Add(ReflectUtils.GetGetterDelegate(pi));
          if (typeof (CustodianObservableModelDependencyList).IsAssignableFrom(pi.PropertyType))
            dps.Add(ReflectUtils.GetGetterDelegate(pi));
        }
        mPropertyGetterMap[t] = dps;
      }
      return dps;
    }

    /// <summary>
    /// Reads each cached property and tests single dependencies directly and dependency lists
    /// element by element. It returns at the first broken one.
    /// </summary>
    private Boolean HasBrokenReference(BaseModel aCandidate)
    {
      var pgms = GetPropertiesToCheck(aCandidate);
      foreach (var getter in pgms)
      {
        var val = getter(aCandidate);

        var md = val as ModelDependency;
        if (md != null)
        {
          if (ModelDependencyCustodian.IsBrokenReference(md))
            return true;
        }
        else
        {
          var lmd = val as CustodianObservableModelDependencyList;
          if (lmd != null)
          {
            for (var i = lmd.Count - 1; i >= 0; i--)
            {
              // An exception on one list element only skips that element, so the rest of the list
              // is still checked.
              try
              {
                var d = lmd[i];
                if (ModelDependencyCustodian.IsBrokenReference(d))
                  return true;
              }
              catch
              {
              }
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Categories are tested in a fixed order: assets, technical names, feature values, broken
    /// references, scripts. The first hit returns true. An exception anywhere returns false.
    /// </summary>
    public override Boolean IsMatch(BaseModel aCandidate)
    {
      try
      {
        var b = false;
        var asset = aCandidate as Asset;
        if (asset != null)
        {
          if ((SearchIn & SearchConflictsIn.Missing2dAssets) != 0)
            b = AssetManager.GetAssetState(asset) == AssetStateEx.Error;
          if (b)
            return true;
        }

        if ((SearchIn & SearchConflictsIn.DuplicatedTechnicalName) != 0)
        {
          if (b)
            return true;
          var ts = aCandidate as ICOptTechnicalName;
          if (ts != null)
          {
            var tn = ts.OptTechnicalName;
            // An empty or null optional technical name falls back to the resolved one, so the
            // lookup always uses a name.
            if (String.IsNullOrEmpty(tn))
              tn = aCandidate.GetResolvedTechnicalName();
            // For example, ids [own id] is not a duplicate. Ids [other id] or [own id, other id]
            // is a duplicate.
            var mds = mModelRepository.GetModelIdsByOptTechnicalName(tn);
            if (mds != null)
            {
              // & references to this model are not really duplicated
              // but models with multiple ids pointing to this model (this shouldn't happen anyways, of course)
              if ((mds.Count > 1) || (mds.Count == 1 && mds[0] != aCandidate.Id))
              {
                return true;
              }
            }
          }
        }

        var mws = aCandidate as IModelWithFeatureStorage;
        if ((SearchIn & SearchConflictsIn.FeatureValues) != 0 && mws != null)
        {
          if (TestFeatureValues(mws))
            return true;
        }

        if ((SearchIn & SearchConflictsIn.BrokenReferences) != 0)
        {
          if (HasBrokenReference(aCandidate))
            return true;

          var j = aCandidate as Jump;
          // A jump whose target model is alive but whose target pin reference is not counts as
          // broken.
          if (j != null && j.Target.CurrentModel.IsAlive && !j.TargetPinReference.IsAlive)
            return true;

          var di = aCandidate as IDiagramItem;
          if (di != null)
          {
            // Text of diagram items is scanned for invalid markup references. Any result counts as
            // a conflict.
            if (DebugUtils.DoGracefully(() =>
                                          {
                                            return RTBMarkupUtils.GetInvalidReferences(di.Text, true).Count > 0;
                                          }))
              return true;
          }

          var journey = aCandidate as Journey;
          if (journey != null && JourneyHelper.HasBrokenReferences(journey))
            return true;

          // A storage whose template id is nonzero but no longer alive means the feature
          // declaration is gone. An id of 0 means no template, which is not a conflict.
          if (mws != null)
          {
            // there's a feature storage at all but feature declaration missing
            if (mws.FeatureStorage.OriginTemplate.Id != 0 && !mws.FeatureStorage.OriginTemplate.IsAlive)
              return true;
            if (TestFeatureReferences(mws))
              return true;
          }
        }

        if ((SearchIn & SearchConflictsIn.BrokenScript) != 0)
        {
          var m = aCandidate as IModelWithExpression;
          // Only models carrying an expression are checked for scripting errors.
          if (m != null && ScriptingManager.Instance.HasScriptingErrors(m, null))
            return true;
        }
      }
      catch
      {
        // possible shortcut caused by user interaction
      }
      // Reached when no enabled category found a conflict, or after an exception.
      return false;
    }

    #endregion
  }
}
