using System.Collections.Specialized;
using ZenreLio.Scripting;

namespace Elravo.Editor.Scripting
{
    /// <summary>
    /// Event handler method declaration for listening to generic variable modifications.
    /// </summary>
    public delegate void VariablesModifiedEventHandler(object aSender, NotifyCollectionChangedAction aAction, Variable aVar);
}
