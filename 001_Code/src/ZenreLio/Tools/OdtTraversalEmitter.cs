/*
 * Traversal emitter that hands child lookup to a ModelEmitter built once from the given options,
 * so those flags decide which nodes get visited.
 */
using Elravo.ModelFramework.Search;
using Elravo.ModelFramework.Search.OdtEnumerator;

namespace ZenreLio.Tools
{
    public class OdtTraversalEmitter : SimpleOdtTraversalEmitter
    {
        private readonly IChildrenGettter mChildrenGetter;

        public OdtTraversalEmitter(EmitterOptions aOptions)
        {
            mChildrenGetter = new ModelEmitter(aOptions);
        }

        public override IChildrenGettter ChildrenGetter
        {
            get { return mChildrenGetter; }
        }
    }
}
