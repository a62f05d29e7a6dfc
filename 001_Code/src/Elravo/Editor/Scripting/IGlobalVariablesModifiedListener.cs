using System;

namespace Elravo.Editor.Scripting
{
    /// <summary>
    /// Interface to notify as listener of global variable changes.
    /// </summary>
    public interface IGlobalVariablesModifiedListener
    {
        /// <summary>
        /// Matches the EventHandler signature, so implementations can be subscribed as EventHandler
        /// directly.
        /// </summary>
        void OnGlobalVariablesModified(Object aSender, EventArgs aArgs);
    }
}
