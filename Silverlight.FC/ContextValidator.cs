/*
 * Holds the root element and the validator and message lists of the single validation context,
 * which ValidatorManager stores in application resources under one key; a non-reset InitContext
 * swaps both lists but keeps the root.
 */
using System.Collections.Generic;
using System.Windows;

namespace Silverlight.FC
{
    internal class ContextValidator
    {
        public ContextValidator(FrameworkElement Context)
        {
            this.ContextElement = Context;
            this.elementMessages = new List<ErroMessageElementInfo>();
            this.elementValidators = new List<IBaseValidator>();
        }
        public FrameworkElement ContextElement { get; set; }
        public List<ErroMessageElementInfo> elementMessages { get; set; }
        public List<IBaseValidator> elementValidators { get; set; }        
    }
}
