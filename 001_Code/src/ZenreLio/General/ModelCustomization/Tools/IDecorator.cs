/*
 * Combines the business model, hierarchy, parent, chaining-event, ICParent and project-partition
 * interfaces into one decorator type, and adds a read-only reference to its owning diagram item.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Events;

namespace ZenreLio.General.ModelCustomization.Tools
{
    public interface IDecorator : IBusinessModel,
                                  ILegacyHierarchicalModel,
                                  IModelWithParent,
                                  IModelUnchainingHandler,
                                  IModelChainedHandler,
                                  ICParent,
                                  IModelWithProjectPartition
    {
        ModelReference<DiagramItem> Owner { get; }
    }
}
