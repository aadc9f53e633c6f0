using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Silverlight.FC
{
    /// <summary>
    /// Check Rage of value string is double and it is between Min and Max
    /// </summary>
    public class RangeValidator : ValidatorBase
    {
        /// <summary>
        /// MinProperty DependencyProperty of the class RangeValidator.
        /// </summary>
        public static readonly DependencyProperty MinProperty =
                DependencyProperty.Register("Min", typeof(double), typeof(RangeValidator), new PropertyMetadata(double.MinValue));


        /// <summary>
        /// Min value of the range.
        /// </summary>
        public double Min
        {
            get { return (double)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }


        /// <summary>
        /// MaxProperty DependencyProperty of the class RangeValidator.
        /// </summary>
        public static readonly DependencyProperty MaxProperty =
                DependencyProperty.Register("Max", typeof(double), typeof(RangeValidator), new PropertyMetadata(double.MaxValue));


        /// <summary>
        /// Max value of the range.
        /// </summary>
        public double Max
        {
            get { return (double)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        /// <summary>
        /// Do the validation of the control.
        /// In this case only implementes the type string.
        /// </summary>
        /// <returns>true is the validation passed, false otherwise</returns>
        public override bool Validate()
        {

            IsValidResult = true;

            var nameElement = this.ElementValidator;

            if (nameElement == null || !Enabled)
                return IsValidResult;

            var resString = "";

            resString = ValidatorCommon.GetValueText(nameElement, PropertyName);

            // An empty value passes; non-empty text must parse as a double.
            if (!string.IsNullOrEmpty(resString))
            {
                resString = resString.Trim();
                IsValidResult = false;
                double res;

                // Parsing uses the thread's current culture, and both bounds are inclusive. With
                // Min 1 and Max 10, "10" passes and "10.5" fails; the default bounds leave a side
                // open.
                if (double.TryParse(resString, out res))
                    IsValidResult = res >= this.Min && res <= this.Max;

            }

            return IsValidResult;
        }

    }
}
