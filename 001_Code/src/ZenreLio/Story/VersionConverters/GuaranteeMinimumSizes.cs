/*
 * After loading, resets the size of Jump, Hub and Comment diagram items from save files within the
 * version cap of 38 to the default size for their type. ExactFosterlingTypeMatch is false.
 */
using System.Collections.Generic;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Wpf.Framework.Graph;

namespace ZenreLio.Story.VersionConverters
{
  [VersionConverter(typeof(Jump))]
  [VersionConverter(typeof(Hub))]
  [VersionConverter(typeof(ZenreLio.General.Comment))]
  public class GuaranteeMinimumSizes : PostLoadStandardVersionConverter
  {

    public override bool ExactFosterlingTypeMatch => false;

    public override bool IsPersistencyRelevant => true;

    public override int MaxFromSaveFileVersion => 38;

    public override List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
    {
      Size lMinimumSize = DiagramItemHelper.GetDefaultSize(aModel.GetType());
      DiagramItem modelAsDiagramItem = (DiagramItem) aModel;
      Size lSize = ((ICDiagramItem) modelAsDiagramItem).Size;
      // A Comment keeps the larger value per dimension, e.g. a default of 200x100 and a stored
      // 150x300 give 200x300; other types take the default exactly.
      Size lTarget = aModel is ZenreLio.General.Comment //Comments are bigger in 1.2 
        ? new Size(System.Math.Max(lMinimumSize.Width, lSize.Width), System.Math.Max(lMinimumSize.Height, lSize.Height))
        : lMinimumSize;

      // Only a real change is written and logged; otherwise the base result is returned.
      if(!lTarget.Equals(lSize))
      {
        ((ICDiagramItem) modelAsDiagramItem).Size = lTarget;
        return new List<IConverterLogEntryAction>() { new ConverterLogEntryAction($"Changed size to {lTarget}.") };
      }
      return base.CustodianConvert(aModel);
    }
  }
}
