/*
 * Describes an error-message element: which control it reports on, and the brushes and font used
 * to show the message. ValidatorManager matches ElementValidator against a control's Name when it
 * finds, hides or removes the message entries for that control. Values are dependency properties,
 * so markup, styles or bindings can set them.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Silverlight.FC
{
    public class ValidatorErrorMessage : DependencyObject
    {
        #region Associado

        /// <summary>
        /// Defaults to an empty string; it is compared with == against FrameworkElement.Name, so
        /// the match is exact and case-sensitive.
        /// </summary>
        public static readonly DependencyProperty ElementValidatorProperty =
          DependencyProperty.Register("ElementValidator", typeof(String), typeof(ValidatorErrorMessage), new PropertyMetadata(""));

        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty ElementErrorProperty =
          DependencyProperty.Register("ElementError", typeof(String), typeof(ValidatorErrorMessage), new PropertyMetadata(""));

        /// <summary>
        /// Null defaults for the brushes and font family mean "not set" rather than any particular
        /// brush or font.
        /// </summary>
        public static readonly DependencyProperty ErrorBackgroundProperty =
         DependencyProperty.Register("ErrorBackground", typeof(Brush), typeof(ValidatorErrorMessage), new PropertyMetadata(null));

        public static readonly DependencyProperty ErrorForegroundProperty =
         DependencyProperty.Register("ErrorForeground", typeof(Brush), typeof(ValidatorErrorMessage), new PropertyMetadata(null));

        public static readonly DependencyProperty ErrorFontFamilyProperty =
          DependencyProperty.Register("ErrorFontFamily", typeof(FontFamily), typeof(ValidatorErrorMessage), new PropertyMetadata(null));

        /// <summary>
        /// The default must be written as 0.0, not 0, because the metadata default has to match the
        /// registered type Double, or registration fails.
        /// </summary>
        public static readonly DependencyProperty ErrorFontSizeProperty =
         DependencyProperty.Register("ErrorFontSize", typeof(Double), typeof(ValidatorErrorMessage), new PropertyMetadata(0.0));

        /// <summary>
        /// Defaults to FontWeights.Normal, because FontWeight is a struct and cannot default to
        /// null.
        /// </summary>
        public static readonly DependencyProperty ErrorFontWeightProperty =
         DependencyProperty.Register("ErrorFontWeight", typeof(FontWeight), typeof(ValidatorErrorMessage), new PropertyMetadata(FontWeights.Normal));
        #endregion

        #region Public Properties

        public String ElementValidator
        {
            get { return (String)GetValue(ElementValidatorProperty); }
            set { SetValue(ElementValidatorProperty, value); }
        }
        public String ElementError
        {
            get { return (String)GetValue(ElementErrorProperty); }
            set { SetValue(ElementErrorProperty, value);}
        }

        public Brush ErrorBackground
        {
            get { return (Brush)GetValue(ErrorBackgroundProperty); }
            set { SetValue(ErrorBackgroundProperty, value); }
        }
        public Brush ErrorForeground
        {
            get { return (Brush)GetValue(ErrorForegroundProperty); }
            set { SetValue(ErrorForegroundProperty, value); }
        }
        public FontFamily ErrorFontFamily
        {
            get { return (FontFamily)GetValue(ErrorFontFamilyProperty); }
            set { SetValue(ErrorFontFamilyProperty, value); }
        }
        public Double ErrorFontSize
        {
            get { return (Double)GetValue(ErrorFontSizeProperty); }
            set { SetValue(ErrorFontSizeProperty, value); }
        }
        public FontWeight ErrorFontWeight
        {
            get { return (FontWeight)GetValue(ErrorFontWeightProperty); }
            set { SetValue(ErrorFontWeightProperty, value); }
        }
        #endregion
    }
}
