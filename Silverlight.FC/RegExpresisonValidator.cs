using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;

namespace Silverlight.FC
{
    /// <summary>
    /// Validate the string whit a regular expression.
    /// </summary>
    public class RegExpresisonValidator : ValidatorBase
    {
        /// <summary>
        /// RegexpressionProperty DependencyProperty of the class RegExpresisonValidator.
        /// </summary>
        private static readonly DependencyProperty RegexpressionProperty =
                DependencyProperty.Register("Regexpression", typeof(Regex), typeof(RegExpresisonValidator), new PropertyMetadata((PropertyChangedCallback)null));


        /// <summary>
        /// Regular expresion property.
        /// </summary>
        private Regex Regexpression
        {
            get { return (Regex)GetValue(RegexpressionProperty); }
            set { SetValue(RegexpressionProperty, value); }
        }

        /// <summary>
        /// ExpressionProperty DependencyProperty of the class RegExpresisonValidator
        /// </summary>
        public static readonly DependencyProperty ExpressionProperty =
                DependencyProperty.Register("Expression", typeof(string), typeof(RegExpresisonValidator), new PropertyMetadata(ExpressionPropertyChangedCallback));

        /// <summary>
        /// Expression string property, to build the Regexpression.
        /// </summary>
        public string Expression
        {
            get { return (string)GetValue(ExpressionProperty); }
            set { SetValue(ExpressionProperty, value); }
        }


        /// <summary>
        /// Event raised when the value of the property ExpresionProperty is changed.
        /// </summary>
        /// <param name="d">Represents a DependencyObject from where the property is changed.</param>
        /// <param name="e">Argument of the event.</param>
        static void ExpressionPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // The Regex is built once per Expression change, not on every Validate. An invalid
                // or null pattern makes the constructor throw and leaves Regexpression null.
                d.SetValue(RegexpressionProperty, new Regex((string)e.NewValue));
            }
            catch
            {
                d.SetValue(RegexpressionProperty, null);
            }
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

            // Empty input passes; only non-empty text is matched, after trimming.
            if (!string.IsNullOrEmpty(resString))
            {
                resString = resString.Trim();

                IsValidResult = false;

                // With no compiled pattern, every non-empty value fails.
                if (this.Regexpression != null)
                {
                    // IsMatch is unanchored: pattern "\d" accepts "a1b"; ^ and $ are needed to
                    // match the whole text.
                    IsValidResult = this.Regexpression.IsMatch(resString);
                }

            }

            return IsValidResult;
        }
    }
}
