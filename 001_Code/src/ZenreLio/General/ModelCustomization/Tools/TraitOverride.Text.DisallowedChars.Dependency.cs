/*
 * Sets up a dependency validator that ties DisallowedChars to the Value property.
 */
namespace ZenreLio.General.ModelCustomization.Tools;

public class TraitTextDisallowedCharsDependencyValidator : TraitDependencyValidator
{
  public TraitTextDisallowedCharsDependencyValidator()
    : base("DisallowedChars", new string[] { "Value" })
  {
  }
}
