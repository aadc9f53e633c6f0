/*
 * Event data carrying one validation outcome, which is fixed at construction and exposed read-only
 * through ValidResult.
 */
using System;

namespace Silverlight.InputCtrl
{
    public class ValidateChangedEventArgs : EventArgs
    {
        private Boolean _ValidResult;

        public ValidateChangedEventArgs(Boolean Status)
        {
            _ValidResult = Status;
        }

        public Boolean ValidResult { get { return _ValidResult; } }
    }
}
