using System;
using System.Windows;

namespace Silverlight.InputCtrl
{
    /// <summary>
    /// What ValidatorCommon and ValidatorManager need of a single rule.
    /// </summary>
    public interface IBaseValidator
    {
        /// <summary>
        /// The outcome of the last Validate.
        /// </summary>
        Boolean IsValidResult { get; }

        Boolean Enabled { get; set; }

        FrameworkElement ElementValidator { get; }

        /// <summary>
        /// A setup problem found by InitValidator, kept rather than thrown.
        /// </summary>
        Exception ExceptionValidator { get; }

        String ErrorMessage { get; set; }

        String Group { get; set; }

        /// <summary>
        /// Binds the rule to the element; an empty NameProperty means the element's own text.
        /// </summary>
        void InitValidator(FrameworkElement element, String NameProperty);

        Boolean Validate();

        /// <summary>
        /// Clears the stored result.
        /// </summary>
        void Reset();
    }
}
