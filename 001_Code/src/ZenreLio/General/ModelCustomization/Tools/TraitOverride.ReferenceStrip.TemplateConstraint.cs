/*
 * Two validators for reference-strip trait values. The template-constraint validator only
 * configures its base class with a message id and a selector that picks the collection's
 * ModelDependencies. The maximum-count validator measures the number of dependencies against the
 * MaxReferenceCount limit. When its comparison returns 1, it builds a result whose context message
 * shows the resolved limit.
 */
namespace ZenreLio.General.ModelCustomization.Tools
{
  using System.Linq;
  using Elravo.ModelFramework;
  using System;
  using Elravo.Tools.Messages;
  using Elravo.ModelFramework.Messaging;

  public class TraitReferenceStripValueModelTemplateConstraintValidator : TraitReferenceValueConstraintValidator<TraitModelDependencyModelTemplateConstraintAttribute, ReferenceStripTraitValueModelDependencyCollection>
  {
    public TraitReferenceStripValueModelTemplateConstraintValidator()
      : base("Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceStripValueModelTemplateConstraintValidator.Caption", aValue => aValue.ModelDependencies, false)
    {
    }
  }

  public class TraitReferenceStripValueMaximumReferenceCountValidator : TraitLimitValidator<ReferenceStripTraitValueModelDependencyCollection, int, int>
  {
    /// <summary>
    /// A limit of zero or below maps to int.MaxValue, so a non-positive MaxReferenceCount never
    /// limits the count; a limit of 3 stays 3.
    /// </summary>
    public TraitReferenceStripValueMaximumReferenceCountValidator()
      : base("Value", "MaxReferenceCount", collection => collection.ModelDependencies.Count, limit => limit <= 0 ? int.MaxValue : limit, "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceStripValueMaximumReferenceCountValidator.Caption", false)
    {
      this.ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceStripValueMaximumReferenceCountValidator.ContextMessage.Caption";
    }

    public override string[] ContextMessageElements(TraitOverride aTraitOverride)
    {
      // Resolves the limit's Value meta data as an int and formats it as the only element of the
      // array. A stored limit of 0 is shown as "0", not as the mapped int.MaxValue.
      return new string[]
        {
          string.Format("{0}", TraitManager.Instance.GetResolvedUserMetaData<int>(aTraitOverride, this.LimitProperty, TraitOverrideMetaData.MetaDataTypes.Value))
        };
    }

    public override TraitValidationResult Validate(TraitOverride aTraitOverride, object aValueToValidate)
    {
      ReferenceStripTraitValueModelDependencyCollection collection = aValueToValidate as ReferenceStripTraitValueModelDependencyCollection;
      // A null value, or a value of any other type, returns null instead of a result.
      if (collection == null)
        return null;

      if (this.CompareTo(aTraitOverride, collection) == 1)
        return new TraitValidationResult(this.PropertyToValidate, this.LimitProperty, this.MessageLId, this.IsFatal, this.ContextMessageLId, this.ContextMessageElements(aTraitOverride), this);

      return null;
    }

    public override TraitValidationResult Validate(TraitOverride aTraitOverride)
    {
      return this.Validate(aTraitOverride, this.GetValueToValidate(aTraitOverride));
    }
  }
}
