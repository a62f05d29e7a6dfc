using ZenreLio.Scripting;

namespace Elravo.Editor.Scripting
{
   /// <summary>
   /// Listener delegate for variable movement.
   /// </summary>
   public delegate void VariableMovedEventHandler(object aSender, Namespace aOld, Variable aMovedVariable, ulong aFlexPanePageId);
}
