using System;
using System.Windows;

namespace Silverlight.InputCtrl
{
    /// <summary>
    /// The field must hold a value other than empty, blanks or initialValue.
    /// </summary>
    public class RequiredValidator : ValidatorBase
    {
        public static readonly DependencyProperty initialValueProperty = DependencyProperty.Register("initialValue", typeof(String), typeof(RequiredValidator), new PropertyMetadata(""));
        public String initialValue { get { return (String)GetValue(initialValueProperty); } set { SetValue(initialValueProperty, value); } }


        public override Boolean Validate()
        {
            IsValidResult = true;

            if (ElementValidator == null || !Enabled)
            {
                return IsValidResult;
            }

            IsValidResult = false;

            String svalue = ValidatorCommon.GetValueText(ElementValidator, PropertyToValidate);

            // The trimmed text must differ from initialValue, so blanks fail like the default "".
            if (!String.IsNullOrEmpty(svalue))
            {
                if (initialValue != svalue.Trim())
                {
                    IsValidResult = true;
                }
            }

            return IsValidResult;
        }
    }
}
