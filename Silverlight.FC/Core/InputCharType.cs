namespace Silverlight.FC.Core
{
    /// <summary>
    /// Kind of each display cell of a mask. The values are kept as chars in the cell arrays, next
    /// to mask characters, so they are low control codes that no mask character uses. An empty
    /// input cell is 0, the same as the '\0' of a cell that takes no key.
    /// </summary>
    internal enum InputCharType
    {
        noInputeChar = 0,
        inputedChar = 1,
        placeholderChar = 2,
        signalChar = 3,
        symbolChar = 4,
        escapedChar = 5
    }
}
