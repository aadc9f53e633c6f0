using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Silverlight.FC
{
    /// <summary>
    /// ButtonValidator derived from the class Button perform a validation of a group of objects who bellow to the Validator.GroupValidator property.
    /// </summary>
    public class ButtonValidator : Button
    {
        /// <summary>
        /// GroupValidatorProperty DependencyProperty o the class ButtonValidator.
        /// </summary>
        public static readonly DependencyProperty GroupValidatorProperty =
           DependencyProperty.Register("GroupValidator", typeof(string), typeof(ButtonValidator), new PropertyMetadata(""));

        /// <summary>
        /// Gets or Sets the Value of GroupValidatorProperty Dependency Property.
        /// </summary>
        public string GroupValidator
        {
            get { return (string)GetValue(GroupValidatorProperty); }
            set { SetValue(GroupValidatorProperty, value); }
        }

        /// <summary>
        /// DependencyProperty with bool value, representing a flag that indicate if the ButtonValidator has to validate all the validators that have the Group property value empty.
        /// </summary>
        public static readonly DependencyProperty ValidateAlwaysEmptyGroupProperty =
           DependencyProperty.Register("ValidateAlwaysEmptyGroup", typeof(bool), typeof(ButtonValidator), new PropertyMetadata(false));

        /// <summary>
        /// Gets or Sets the Value of ValidateAlwaysEmptyGroupProperty Dependency Property.
        /// </summary>
        public bool ValidateAlwaysEmptyGroup
        {
            get { return (bool)GetValue(ValidateAlwaysEmptyGroupProperty); }
            set { SetValue(ValidateAlwaysEmptyGroupProperty, value); }
        }

        /// <summary>
        /// Validate the OnClick event of the button
        /// </summary>
        protected override void OnClick()
        {
            //storing the validation summary
            bool fullResult = true;
            bool alwaysEmptyGroupResult = true;

            // Without the "__ValidatorManager.Context" resource no group is validated, both
            // results stay true and the click is raised without any check.
            if (Application.Current.Resources.Contains("__ValidatorManager.Context"))
            {
                //validate the group in the Group property
                fullResult = ValidatorManager.Validate(GroupValidator);

                // The extra pass over validators with an empty Group runs only when a named group
                // is set and the flag is on.
                if (ValidateAlwaysEmptyGroup && !(string.IsNullOrEmpty(GroupValidator)))
                {
                    //validate the group with no value in group property.
                    alwaysEmptyGroupResult = ValidatorManager.Validate();
                }
            }

            // The click is raised only when both passes return true; otherwise the click is
            // dropped without raising the event.
            if (fullResult) //the validation pass.
            {
                if (alwaysEmptyGroupResult)                
                    base.OnClick();//Active the Click event of the button.                
            }
        }
    }
}
