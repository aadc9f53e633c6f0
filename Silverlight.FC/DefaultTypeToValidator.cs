/*
 * Internal enum naming TextBox and PasswordBox control kinds, with None at zero.
 */
using System.Windows;
using System.Windows.Controls;

namespace Silverlight.FC
{
    internal enum DefaultTypeToValidator
    {
        None = 0,
        TextBox = 1,
        PasswordBox = 2
    }
}
