/*
 * Pairs two settable ulong identifiers, with no logic or validation.
 */
#region Using Directives


#endregion

namespace Elravo.Editor.Scripting
{
    internal class LastCreatedItem
    {
        public ulong ModelId { get; set; }
        public ulong FlexPanePageId { get; set; }
    }
}
