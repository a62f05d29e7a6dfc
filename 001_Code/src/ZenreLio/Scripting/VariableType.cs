namespace ZenreLio.Scripting
{
    /// <summary>
    /// Data type of a global variable (names match the LIds ZenreLio.Scripting.Variable.Type.*; the order is read by index).
    /// </summary>
    public enum VariableType
    {
        /// <summary>
        /// Keep values contiguous from zero and add new types only at the end.
        /// </summary>
        Integer = 0,
        Boolean = 1
    }
}
