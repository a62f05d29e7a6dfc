/*
 * Empty interfaces mapping each scripting contract to its IC base; a variable snapshot is also a
 * variable.
 */
namespace ZenreLio.Scripting
{
    public interface IVariableModel : ICVariableModel { }
    public interface IVariableSnapshotModel : ICVariableSnapshotModel, IVariableModel { }
    public interface INamespace : ICNamespaceModel { }
    public interface IModelWithVariables : ICVariables { }
}
