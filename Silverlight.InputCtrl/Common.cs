using System;
using System.ComponentModel;

namespace Silverlight.InputCtrl
{
    /// <summary>
    /// Helpers shared by the controls.
    /// </summary>
    internal static class Common
    {
        /// <summary>
        /// True while the control is hosted by a design tool rather than a running application.
        /// </summary>
        public static Boolean IsInDesignMode
        {
            get
            {
                return DesignerProperties.IsInDesignTool;
            }
        }
    }
}
