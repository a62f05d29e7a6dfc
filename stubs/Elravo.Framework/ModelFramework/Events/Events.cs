// Replacement of the maker's framework, written from this project's callers.
namespace Elravo.ModelFramework.Events
{
    public interface IModelChainedHandler
    {
    }

    public interface IModelUnchainingHandler
    {
    }

    public interface IModelDeletedHandler
    {
    }

    public interface IModelDeletingHandler
    {
    }
}
