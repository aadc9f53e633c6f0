namespace Silverlight.InputCtrl
{
    /// <summary>
    /// The element kinds whose value is read without a PropertyToValidate.
    /// </summary>
    internal enum DefaultTypeToValidator
    {
        None = 0,
        TextBox = 1,
        PasswordBox = 2
    }
}
