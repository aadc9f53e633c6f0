/*
 * A hyperlink button that runs validation before acting on a click. The click goes through only
 * when the group named by GroupValidator passes and, if ValidateAlwaysEmptyGroup is set and a
 * group is named, when a second ValidatorManager.Validate() call also passes. Without the
 * "__ValidatorManager.Context" application resource, no validation runs and the click always goes
 * through.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Silverlight.FC
{
    public class HyperlinkButtonValidator : HyperlinkButton
    {
        /// <summary>
        /// Defaults to the empty string, which is the group passed to Validate when none is set.
        /// </summary>
        public static readonly DependencyProperty GroupValidatorProperty = DependencyProperty.Register("GroupValidator", typeof(string), typeof(Silverlight.FC.ButtonValidator), new PropertyMetadata(""));
        /// <summary>
        /// Obtiene o establece el grupo de validación que se valida al hacer clic
        /// </summary>
        public string GroupValidator { get { return (string)GetValue(GroupValidatorProperty); } set { SetValue(GroupValidatorProperty, value); } }
        public static readonly DependencyProperty ValidateAlwaysEmptyGroupProperty = DependencyProperty.Register("ValidateAlwaysEmptyGroup", typeof(bool), typeof(Silverlight.FC.ButtonValidator), new PropertyMetadata(false));

        /// <summary>
        /// Obtiene o establece si también se valida el grupo vacío cuando se indica un grupo de validación
        /// </summary>
        public bool ValidateAlwaysEmptyGroup { get { return (bool)GetValue(ValidateAlwaysEmptyGroupProperty); } set { SetValue(ValidateAlwaysEmptyGroupProperty, value); } }

        protected override void OnClick()
        {
            bool fullResult = true;
            bool alwaysEmptyGroupResult = true;
            // The resource marks that a validation context exists; without it the button behaves
            // like a plain HyperlinkButton.
            if (Application.Current.Resources.Contains("__ValidatorManager.Context"))
            {
                fullResult = ValidatorManager.Validate(GroupValidator);
                // Skipped when GroupValidator is empty, since the first call already used the
                // empty name.
                if (ValidateAlwaysEmptyGroup && !string.IsNullOrEmpty(GroupValidator))
                {
                    alwaysEmptyGroupResult = ValidatorManager.Validate();
                }
            }
            if (fullResult && alwaysEmptyGroupResult)
            {
                // Withheld when either result is false, so the base click behaviour does not run.
                base.OnClick();
            }
        }
    }
}
