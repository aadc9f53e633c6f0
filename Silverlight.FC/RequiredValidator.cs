using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Silverlight.FC
{
    /// <summary>
    /// Represent a field require. That value cannot be empty.
    /// </summary>
    public class RequiredValidator : ValidatorBase
    {
        /// <summary>
        /// initialValueProperty DependencyProperty of the RequiredValidator class.
        /// </summary>
        public static readonly DependencyProperty initialValueProperty =
                DependencyProperty.Register("initialValue", typeof(string), typeof(RequiredValidator), new PropertyMetadata(""));

        /// <summary>
        /// Init value of the handle control.
        /// </summary>
        public string initialValue
        {
            get { return (string)GetValue(initialValueProperty); }
            set { SetValue(initialValueProperty, value); }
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

            // Null, empty and whitespace-only input all fail. Whitespace trims to "", which equals
            // the default initialValue.
            IsValidResult = false;

            var resString = ValidatorCommon.GetValueText(nameElement, PropertyName);

            if (!string.IsNullOrEmpty(resString))
            {
                resString = resString.Trim();

                // Text equal to initialValue after trimming counts as not filled in. With
                // initialValue "Select", " Select " fails; initialValue itself is not trimmed.
                if (initialValue != resString)
                {
                    IsValidResult = true;
                }
            }

            return IsValidResult;
        }

    }
}
