/*
 * Supplies the value shown for a model dependency constraint: a DialogFragment yields its
 * DisplayName, and any other model goes to the framework converter of the same name, shared as one
 * static instance.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.ModelDependencyConstraintValueConverters;

namespace ZenreLio.Story.Tools
{
  public class MultiLanguageTextConverter : IModelDependencyConstraintValueConverter
  {
    private static readonly Elravo.ModelFramework.ModelDependencyConstraintValueConverters.MultiLanguageTextConverter sBaseConverter = new Elravo.ModelFramework.ModelDependencyConstraintValueConverters.MultiLanguageTextConverter();

    public object Convert(BaseModel aModel, object aOriginalValue)
    {
      DialogFragment lDialogFragment = aModel as DialogFragment;

      if(lDialogFragment != null)
      {
        return lDialogFragment.DisplayName;
      }

      return sBaseConverter.Convert(aModel, aOriginalValue);
    }
  }
}
