namespace Silverlight.FC.Core
{
    /// <summary>
    /// Cell kinds read back from the same cell arrays as InputCharType; each value equals the
    /// InputCharType member of the same kind.
    /// </summary>
    internal enum InternalTypeEnum
    {
        inputedChar = 1,
        placeholder = 2,
        signal = 3
    }
}
