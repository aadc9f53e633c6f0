/*
 * Checks a field's text against a numeric range after ValidatorCommon reads it from the bound
 * element; the result is kept in IsValidResult and also returned.
 */
using System;
using System.Windows;

namespace Silverlight.InputCtrl
{
    /// <summary>
    /// A filled field must hold a number between Min and Max, both inclusive; empty passes.
    /// </summary>
    public class RangeValidator : ValidatorBase
    {
        /// <summary>
        /// The defaults Double.MinValue and Double.MaxValue leave an unset bound out of the check.
        /// </summary>
        public static readonly DependencyProperty MinProperty = DependencyProperty.Register("Min", typeof(Double), typeof(RangeValidator), new PropertyMetadata(Double.MinValue));
        public Double Min { get { return (Double)GetValue(MinProperty); } set { SetValue(MinProperty, value); } }


        public static readonly DependencyProperty MaxProperty = DependencyProperty.Register("Max", typeof(Double), typeof(RangeValidator), new PropertyMetadata(Double.MaxValue));
        public Double Max { get { return (Double)GetValue(MaxProperty); } set { SetValue(MaxProperty, value); } }


        public override Boolean Validate()
        {
            IsValidResult = true;

            if (ElementValidator == null || !Enabled)
            {
                return IsValidResult;
            }

            String svalue = ValidatorCommon.GetValueText(ElementValidator, PropertyToValidate);

            // The text is parsed with the thread's current culture.
            if (!String.IsNullOrEmpty(svalue))
            {
                Double dvalue;
                // Set before parsing, so text that is not a number fails: "abc" stays false.
                IsValidResult = false;
                if (Double.TryParse(svalue.Trim(), out dvalue))
                {
                    // Both ends are inclusive: with Min 0 and Max 120, " 120 " trims to 120 and
                    // passes, while 120.5 fails.
                    IsValidResult = dvalue >= Min && dvalue <= Max;
                }
            }

            return IsValidResult;
        }
    }
}
