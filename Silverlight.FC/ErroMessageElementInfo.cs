/*
 * Pairs an error-message element with its ValidatorErrorMessage, whose ElementValidator names the
 * control it reports on.
 */
using System.Windows;

namespace Silverlight.FC
{
    #region ErrorMessage
    internal class ErroMessageElementInfo
    {
        public FrameworkElement ElementMessage { get; set; }
        public ValidatorErrorMessage ErrorMessage { get; set; }
    }
    #endregion
}
