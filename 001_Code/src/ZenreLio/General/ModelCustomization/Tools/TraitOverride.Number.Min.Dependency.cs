/*
 * Sets up a dependency validator that links MinValue to Value and MaxValue.
 */
namespace ZenreLio.General.ModelCustomization.Tools;

public class TraitNumberMinimumDependencyValidator : TraitDependencyValidator
{
  public TraitNumberMinimumDependencyValidator()
    : base("MinValue", new string[] { "Value", "MaxValue" })
  {
  }
}
