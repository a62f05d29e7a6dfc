using System.Collections.Specialized;
using ZenreLio.Scripting;

namespace Elravo.Editor.Scripting
{
   /// <summary>
   /// Listener method delegate for namespace modifications.
   /// </summary>
   public delegate void NamespacesModifiedEventHandler(object aSender, NotifyCollectionChangedAction aAction, Namespace aVar);
}
