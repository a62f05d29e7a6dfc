// Replacement of the maker's framework, written from this project's callers.
using System.Linq;
using Elravo.Localization;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Utils;

namespace Elravo.ModelFramework.ModelDependencyConstraintValueConverters
{
    /// <summary>Turns the value of a dependency target's property into the value cached in the dependency's constraint.</summary>
    public interface IModelDependencyConstraintValueConverter
    {
        object Convert(BaseModel aModel, object aOriginalValue);
    }

    /// <summary>A multi-language text becomes its text in the current language (the model's display name if there is none).</summary>
    public class MultiLanguageTextConverter : IModelDependencyConstraintValueConverter
    {
        public object Convert(BaseModel aModel, object aOriginalValue)
        {
            ElravoMultiLanguageText text = aOriginalValue as ElravoMultiLanguageText;
            if (text != null)
            {
                return LocalizationHelper.Instance.GetText(text);
            }
            IMultiLanguageText other = aOriginalValue as IMultiLanguageText;
            string value = other?.Strings.Values.FirstOrDefault(s => !string.IsNullOrEmpty(s));
            return value ?? aModel.GetDisplayName();
        }
    }
}
