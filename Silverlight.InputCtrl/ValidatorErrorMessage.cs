/*
 * Holds the wiring and look of one message element as dependency properties, so markup can set or
 * bind them. ValidatorService.ElementErrorMessage attaches an instance to an element, and
 * ValidatorManager records that pair. FindElementsErrorMessage later returns the pairs whose
 * ElementValidator equals a field's name.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Silverlight.InputCtrl
{
    /// <summary>
    /// Settings of one message element: ElementValidator names the field it reports on, and
    /// ElementError the element inside it that receives the messages.
    /// </summary>
    public class ValidatorErrorMessage : DependencyObject
    {
        /// <summary>
        /// A name, not a reference, compared by exact case-sensitive string equality; the default
        /// "" matches only a lookup made with an empty name.
        /// </summary>
        public static readonly DependencyProperty ElementValidatorProperty = DependencyProperty.Register("ElementValidator", typeof(String), typeof(ValidatorErrorMessage), new PropertyMetadata(""));
        public String ElementValidator { get { return (String)GetValue(ElementValidatorProperty); } set { SetValue(ElementValidatorProperty, value); } }


        /// <summary>
        /// Also a name string, defaulting to "" until markup sets it.
        /// </summary>
        public static readonly DependencyProperty ElementErrorProperty = DependencyProperty.Register("ElementError", typeof(String), typeof(ValidatorErrorMessage), new PropertyMetadata(""));
        public String ElementError { get { return (String)GetValue(ElementErrorProperty); } set { SetValue(ElementErrorProperty, value); } }


        /// <summary>
        /// The brush and font family properties default to null, so an instance that sets none of
        /// them carries no styling values.
        /// </summary>
        public static readonly DependencyProperty ErrorBackgroundProperty = DependencyProperty.Register("ErrorBackground", typeof(Brush), typeof(ValidatorErrorMessage), new PropertyMetadata(null));
        public Brush ErrorBackground { get { return (Brush)GetValue(ErrorBackgroundProperty); } set { SetValue(ErrorBackgroundProperty, value); } }


        public static readonly DependencyProperty ErrorForegroundProperty = DependencyProperty.Register("ErrorForeground", typeof(Brush), typeof(ValidatorErrorMessage), new PropertyMetadata(null));
        public Brush ErrorForeground { get { return (Brush)GetValue(ErrorForegroundProperty); } set { SetValue(ErrorForegroundProperty, value); } }


        public static readonly DependencyProperty ErrorFontFamilyProperty = DependencyProperty.Register("ErrorFontFamily", typeof(FontFamily), typeof(ValidatorErrorMessage), new PropertyMetadata(null));
        public FontFamily ErrorFontFamily { get { return (FontFamily)GetValue(ErrorFontFamilyProperty); } set { SetValue(ErrorFontFamilyProperty, value); } }


        /// <summary>
        /// Zero or less keeps the inherited size.
        /// </summary>
        public static readonly DependencyProperty ErrorFontSizeProperty = DependencyProperty.Register("ErrorFontSize", typeof(Double), typeof(ValidatorErrorMessage), new PropertyMetadata(0.0));
        /// <summary>
        /// Defaults to 0.0, which falls under the rule above.
        /// </summary>
        public Double ErrorFontSize { get { return (Double)GetValue(ErrorFontSizeProperty); } set { SetValue(ErrorFontSizeProperty, value); } }


        /// <summary>
        /// Defaults to FontWeights.Normal rather than null, so a weight is always present.
        /// </summary>
        public static readonly DependencyProperty ErrorFontWeightProperty = DependencyProperty.Register("ErrorFontWeight", typeof(FontWeight), typeof(ValidatorErrorMessage), new PropertyMetadata(FontWeights.Normal));
        public FontWeight ErrorFontWeight { get { return (FontWeight)GetValue(ErrorFontWeightProperty); } set { SetValue(ErrorFontWeightProperty, value); } }
    }
}
