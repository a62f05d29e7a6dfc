/*
 * Checks a trait's script expression Value through the scripting manager and reports the first
 * scripting error found. Validate returns null when the value is not an expression, has no errors,
 * or gives no first error. Otherwise the result carries the localized error text as its context
 * message.
 */
namespace ZenreLio.General.ModelCustomization.Tools;

using Elravo.Editor.Scripting;
using Expression = ScriptTraitExpression;

public class TraitScriptValueValidator : TraitValidatorBase<Expression> 
{
  public TraitScriptValueValidator()
    : base("Value", string.Empty, false)
  {
  }
  public override TraitValidationResult Validate(TraitOverride aTraitOverride)
  {
    return this.Validate(aTraitOverride, this.GetValueToValidate(aTraitOverride));
  }
  public override TraitValidationResult Validate(TraitOverride aTraitOverride, object aValueToValidate)
  {
    Expression expression = aValueToValidate as Expression;
    if (expression == null)
      return null;

    if (!ScriptingManager.Instance.HasScriptingErrors(expression))
      return null;

    Elravo.Editor.Scripting.ScriptingErrorInfo scriptingErrorInfo = ScriptingManager.Instance.GetFirstScriptingErrorOn(expression);
    if (scriptingErrorInfo == null)
      return null;
    return new TraitValidationResult(this.PropertyToValidate, string.Empty, this.MessageLId, this.IsFatal, scriptingErrorInfo.Localize(), this.ContextMessageElements(aTraitOverride), this);
  }
}
