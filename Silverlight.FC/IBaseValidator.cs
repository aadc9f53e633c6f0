using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Silverlight.FC
{
    /// <summary>
    /// Interface BaseValidator.
    /// </summary>
    public interface IBaseValidator
    {
        /// <summary>
        /// Implementations set this in Validate; callers read the last outcome.
        /// </summary>
        bool IsValidResult { get;}

        bool Enabled { get;set; }

        FrameworkElement ElementValidator { get; }

        /// <summary>
        /// Holds init failures so callers can inspect them instead of catching an exception.
        /// </summary>
        Exception ExceptionValidator { get; }

        string ErrorMessage { get; set; }

        string Group { get; set; }

        /// <summary>
        /// Initialize the validator, need to load all the properties. _nameElement and _propertyName.
        /// </summary>
        /// <param name="nameElement">Element de visual tree to validate</param>
        /// <param name="propertyName">Name of the property of the element to validate.</param>
        void InitValidator(FrameworkElement nameElement, string propertyName);

        /// <summary>
        /// Method for valiation.
        /// </summary>
        /// <returns>true if the validation passed, otherwise false</returns>
        bool Validate();
    }
}
