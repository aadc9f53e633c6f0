/*
 * Links a message element shown on failure to its ValidatorErrorMessage display settings.
 */
using System.Windows;

namespace Silverlight.InputCtrl
{
    internal class ErroMessageElementInfo
    {
        public FrameworkElement ElementMessage { get; set; }
        
        public ValidatorErrorMessage ErrorMessage { get; set; }
    }
}
