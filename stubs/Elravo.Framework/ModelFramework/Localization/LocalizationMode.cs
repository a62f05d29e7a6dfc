// Replacement of the maker's framework, written from this project's callers.
namespace Elravo.ModelFramework.Enums
{
    /// <summary>How a text property is localized.</summary>
    public enum LocalizationMode
    {
        InvariantOneLanguageOnly,
        OneLanguagePerModel,
        MultilanguageAware
    }
}
