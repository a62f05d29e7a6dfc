/*
 * Matches a model when the configured string relation holds for any of the text sources selected
 * in WhereToSearch: localized display name, plain diagram or namespace text, trait values, pin
 * scripts, technical names, dialog fragment texts, or expression scripts. Initialize must run
 * after Relation is set, because it computes the result returned when no source matches.
 */
#region

using System;
using Elravo.Api;
using Elravo.Editor.Scripting;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Scripting;
using Elravo.ModelFramework.Search;
using Elravo.ModelFramework.Utils;
using ZenreLio.General.ModelCustomization;
using ZenreLio.General.ModelCustomization.Tools;
using ZenreLio.Scripting;
using ZenreLio.Story;
using Elravo.Wpf.Framework.Controls;

#endregion

namespace ZenreLio.General.Filters
{
  public class TextFilter : StringBasedFilter
  {
    #region Members

    private readonly TraitManager mTraitManager;
    /// <summary>
    /// The value IsMatch returns when no source produced a match, and also when an exception
    /// occurs.
    /// </summary>
    private Boolean mTerminalResult;

    #endregion

    #region Properties

    public SearchTextIn WhereToSearch
    { get; set; }

    #endregion

    public TextFilter()
    {
      // Defaults give a case-insensitive substring search.
      IsCaseSensitive = false;
      Relation = StringFilterRelation.Contains;
      mCostClass = EvaluationCostClass.VeryExpensive;
      mTraitManager = TraitManager.Instance;
    }

    #region Methods

    /// <summary>
    /// Converts each ready trait's value on this model to a string and tests it. It has no
    /// exception handling, so a failure here goes to IsMatch's catch and yields mTerminalResult.
    /// </summary>
    Boolean TestFeatureValues(IModelWithFeatureStorage aModel)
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
        for (var j = fo.Traits.Count - 1; j >= 0; j--)
        {
          var t = fo.Traits[j].BaseTrait.Model;
          if (!tm.IsTraitReady(t))
            continue;
          var val = tm.GetUserTraitValueAsString(aModel, new ModelReference<TraitOverride>(t.Id));
          if (TestString(val, null))
            return true;
        }
      }
      return false;
    }


    #endregion

    #region Overrides

    public override void Initialize()
    {
      base.Initialize();
      // True only for NotContains, LengthShorter, NotEquals, DoesNotStartsWith and
      // DoesNotEndsWith. For Contains it is false, so a candidate with no matching source is
      // rejected.
      mTerminalResult = (Relation == StringFilterRelation.NotContains ||
                         Relation == StringFilterRelation.LengthShorter ||
                         Relation == StringFilterRelation.NotEquals ||
                         Relation == StringFilterRelation.DoesNotStartsWith ||
                         Relation == StringFilterRelation.DoesNotEndsWith);
    }

    /// <summary>
    /// Each enabled source is tested in order and the first success returns true. Otherwise the
    /// precomputed terminal result is returned.
    /// </summary>
    public override Boolean IsMatch(BaseModel aCandidate)
    {
      try
      {
        Boolean b;
        var dlName = aCandidate as ICDisplayName;
        // The display name is only tested for models implementing ICDisplayName, using the
        // localized form.
        if ((WhereToSearch & SearchTextIn.DisplayName) != 0 && dlName != null)
        {
          var n = ModelHelper.GetLocalizedDisplayname(aCandidate);
          b = TestString(n, null);
          if (b)
            return true;
        }

        if ((WhereToSearch & SearchTextIn.DisplayText) != 0)
        {
          var t = aCandidate as IDiagramItem;
          if (t != null)
          {
            // Markup is flattened to plain text with no length cap before matching.
            var n = RTBMarkupUtils.GetPlain(t.Text, Int32.MaxValue);
            b = TestString(n, null);
            if (b)
              return true;
          }
          var ns = aCandidate as INamespace;
          if (ns != null)
          {
            var n = RTBMarkupUtils.GetPlain(ns.Text, Int32.MaxValue);
            b = TestString(n, null);
            if (b)
              return true;
          }
        }

        if ((WhereToSearch & SearchTextIn.FeatureValues) != 0)
        {
          var ms = aCandidate as IModelWithFeatureStorage;
          if (ms != null && TestFeatureValues(ms))
            return true;
        }

        if ((WhereToSearch & SearchTextIn.ScriptingCode) != 0)
        {
          var p = aCandidate as Pin;
          // Under ScriptingCode only pins are searched, in their design-form script text.
          if (p != null && TestString(ScriptingManager.Instance.ConvertScriptToDesignForm(p)))
            return true;
        }

        if ((WhereToSearch & SearchTextIn.TechnicalNamesAndReferences) != 0)
        {
          // This flag also covers stage directions, preview text and expression scripts, not just
          // technical names.
          if (TestString(aCandidate.GetResolvedTechnicalName()))
            return true;

          var dlg = aCandidate as DialogFragment;
          if (dlg != null)
          {
            if (TestString(dlg.StageDirections))
              return true;
            if (TestString(dlg.PreviewText))
              return true;
          }

          var m = aCandidate as IModelWithExpression;
          if (m != null && TestString(ScriptingManager.Instance.ConvertScriptToDesignForm(m)))
            return true;
        }
      }
      catch
      {
        // possible short cut caused by user interaction
      }
      return mTerminalResult;
    }

    #endregion
  }
}
