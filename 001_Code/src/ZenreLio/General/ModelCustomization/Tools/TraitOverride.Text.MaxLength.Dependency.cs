/*
 * Sets up a dependency validator that ties MaxLength to Value.
 */
namespace ZenreLio.General.ModelCustomization.Tools;

public class TraitTextMaximumLengthDependencyValidator : TraitDependencyValidator
{
  public TraitTextMaximumLengthDependencyValidator()
    : base("MaxLength", new string[] { "Value" })
  {
  }
}
