namespace Elravo.Editor.Scripting
{   
    /// <summary>
    /// Used to notify listeners regarding possible changes in the variables namespaces.
    /// Changes can affect:
    /// 1) A single variable is added/changed/removed
    /// 2) A namespace is added/removed
    /// 3) A namespace is renamed => This implies all variables in the namespace are altered
    /// 4) a complete rebuild
    /// </summary>
    public enum VariableChangeType
    {
        /// <summary>
        /// Values are implicit, so VariableAdded is the default value; reordering members changes
        /// the numbers of all later ones.
        /// </summary>
        VariableAdded,
        VariableRemoved,
        VariableChanged,
        NamespaceAdded,
        NamespaceRemoved,
        NamespaceChanged,
        FullRebuild
    }
}
