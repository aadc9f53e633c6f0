using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Silverlight.FC
{
    /// <summary>
    /// Validate that the lenght of the text in the control is between the Min and Max length.
    /// </summary>
    public class LengthValidator : ValidatorBase
    {
        /// <summary>
        /// MinLengthProperty DependencyProperty of the LengthValidator class.
        /// </summary>
        public static readonly DependencyProperty MinLengthProperty =
                DependencyProperty.Register("MinLength", typeof(int), typeof(LengthValidator), new PropertyMetadata(int.MinValue));


        /// <summary>
        /// Min lenght of the string of the value of the property in the control.
        /// </summary>
        public int MinLength
        {
            get { return (int)GetValue(MinLengthProperty); }
            set { SetValue(MinLengthProperty, value); }
        }

        /// <summary>
        /// MaxLengthProperty DependencyProperty of the LengthValidator class.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
                DependencyProperty.Register("MaxLength", typeof(int), typeof(LengthValidator), new PropertyMetadata(int.MaxValue));


        /// <summary>
        /// Max lenght of the string of the value of the property in the control.
        /// </summary>
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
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

            // Unlike Range and RegExpresison, an empty value fails here, so this validator also
            // demands input.
            IsValidResult = false;

            var resString = "";

            resString = ValidatorCommon.GetValueText(nameElement, PropertyName);

            if (!string.IsNullOrEmpty(resString))
            {
                // Length is measured after trimming: "  ab " counts 2, so MinLength 3 fails.
                resString = resString.Trim();
                // Both bounds are inclusive. The defaults int.MinValue and int.MaxValue leave a
                // side unbounded.
                IsValidResult = resString.Length >= this.MinLength && resString.Length <= this.MaxLength;
            }

            return IsValidResult;
        }

    }
}
