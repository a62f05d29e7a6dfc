/*
 * Keeps pin chaining and pin index notifications in step when pins are added to or removed from a
 * ConnectableModel's input or output pin lists. RemovingElement brackets a removal with Unchaining
 * and RemoveElement with UnchainingFinished, while AddElement finishes chaining for the new pin;
 * any other property name is ignored.
 */
using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Enums;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Story.Tools
{
  [Custodian(typeof (ConnectableModel))]
  public class ConnectableModelUndoRedoCustodian : CustodianBase, ICustodianAddElement, ICustodianRemovingElement, ICustodianRemoveElement
  {
    public ConnectableModelUndoRedoCustodian()
    {
      // Runs for chain-change and undo/redo handling but is skipped during transient loads.
      WorkingModes = new List<CustodianModes>(new[] { CustodianModes.ChainChanges, CustodianModes.UndoRedo });
      SkippedStates = new List<CustodianStates>() { CustodianStates.TransientLoad };
    }
    public void AddElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue,
 int aIndex, CustodianListCollectionFlag aFlags)
    {
      if(aPropertyName == ConnectableModel.InputPinsProperty || aPropertyName == ConnectableModel.OutputPinsProperty)
      {
        // During undo or redo the pin is not reported as chained again; the pin indices are
        // refreshed in either case.
        if(Custodians.Instance.CustodianState != CustodianStates.UndoRedo)
          ModelRepository.Instance.ChainingFinished(aValue as Pin);

        RaisePinIndices((ConnectableModel)aTargetObject, (IList<Pin>)aCollection, aIndex);
      }
    }

    public CustodianResult RemovingElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue,
                                                   int aIndex, CustodianListCollectionFlag aFlags)
    {
      // Always returns Fire, so the removal is never blocked here.
      if(aPropertyName == ConnectableModel.InputPinsProperty || aPropertyName == ConnectableModel.OutputPinsProperty)
        ModelRepository.Instance.Unchaining(aValue as Pin);
      return CustodianResult.Fire;
    }

    public void RemoveElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue,
      int aIndex,
      CustodianListCollectionFlag aFlags)
    {
      if(aPropertyName == ConnectableModel.InputPinsProperty || aPropertyName == ConnectableModel.OutputPinsProperty)
      {
        ModelRepository.Instance.UnchainingFinished(aValue as Pin);
        RaisePinIndices((ConnectableModel)aTargetObject, (IList<Pin>)aCollection, aIndex);
      }
    }

    /// <summary>
    /// Only pins at or after the changed position can have moved; e.g. removing index 2 from a list
    /// that then holds 5 pins notifies pins 2, 3 and 4.
    /// </summary>
    public static void RaisePinIndices(ConnectableModel aModel, IList<Pin> aPinCollection, int aIndex)
    { 
      for(int i = aIndex; i < aPinCollection.Count; i++)
      {
        aPinCollection[i].PublicRaisePropertyChanged(Pin.PinIndexProperty);
      }
    }
  }
}
