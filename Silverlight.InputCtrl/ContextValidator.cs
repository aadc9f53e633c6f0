/*
 * Pairs a context element with the error-message elements and validators gathered for it. The
 * constructor starts both lists empty, so callers can add to them straight away.
 */
using System.Collections.Generic;
using System.Windows;

namespace Silverlight.InputCtrl
{
    internal class ContextValidator
    {
        public ContextValidator(FrameworkElement Context)
        {
            ContextElement = Context;
            elementMessages = new List<ErroMessageElementInfo>();
            elementValidators = new List<IBaseValidator>();
        }
        public FrameworkElement ContextElement { get; set; }
        public List<ErroMessageElementInfo> elementMessages { get; set; }
        public List<IBaseValidator> elementValidators { get; set; }
    }
}
