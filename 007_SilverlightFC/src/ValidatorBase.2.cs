using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Silverlight.FC
{
    /// <summary>
    /// Base for validators placed in XAML. Each validator resolves an element and a string property
    /// of it. On layout it registers with ValidatorManager and validates.
    /// </summary>
    public abstract class ValidatorBase : FrameworkElement, IBaseValidator
    {
        /// <summary>
        /// Outcome of the last Validate; every shown subclass resets it to true at the start of
        /// Validate.
        /// </summary>
        public virtual bool IsValidResult
        {
            get;
            protected set;
        }

        /// <summary>
        /// EnabledProperty DependencyProperty of the class  ValidatorBase.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
              DependencyProperty.Register("Enabled", typeof(bool), typeof(ValidatorBase), new PropertyMetadata(true));

        /// <summary>
        /// Gets or Sets the Value of EnabledProperty Dependency Property
        /// </summary>
        public bool Enabled
        {
            get { return (bool)GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }

        /// <summary>
        /// FrameworkElement of the validate in Visual Tree.
        /// </summary>
        public FrameworkElement ElementValidator
        {
            get;
            set;
        }

        /// <summary>
        /// PropertyNameProperty DependencyProperty
        /// </summary>
        public static readonly DependencyProperty PropertyNameProperty =
             DependencyProperty.Register("PropertyName", typeof(string), typeof(ValidatorBase), new PropertyMetadata(""));


        /// <summary>
        /// Gets or Sets the value of PropertyNameProperty Dependency Property
        /// </summary>
        public string PropertyName
        {
            get { return (string)GetValue(PropertyNameProperty); }
            set { SetValue(PropertyNameProperty, value); }
        }

        /// <summary>
        /// ControlToValidateProperty DependencyProperty
        /// </summary>
        public static readonly DependencyProperty ControlToValidateProperty =
             DependencyProperty.Register("ControlToValidate", typeof(string), typeof(ValidatorBase), new PropertyMetadata(""));


        /// <summary>
        /// Gets or Sets the ControlToValidateProperty value of ControlToValidateProperty Dependency Property
        /// </summary>
        public string ControlToValidate
        {
            get { return (string)GetValue(ControlToValidateProperty); }
            set { SetValue(ControlToValidateProperty, value); }
        }


        /// <summary>
        ///  Exception found while initializing the validator.
        /// </summary>
        public Exception ExceptionValidator
        {
            get;
            protected set;
        }

        /// <summary>
        /// ErrorMessageProperty DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty =
             DependencyProperty.Register("ErrorMessage", typeof(string), typeof(ValidatorBase), new PropertyMetadata(""));


        /// <summary>
        /// Gets or Sets the value of ErrorMessageProperty Dependency Property
        /// </summary>
        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        /// <summary>
        /// GroupProperty DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty GroupProperty =
             DependencyProperty.Register("Group", typeof(string), typeof(ValidatorBase), new PropertyMetadata(""));


        /// <summary>
        /// Gets or Sets the value of GroupProperty Dependency Property.
        /// </summary>
        public string Group
        {
            get { return (string)GetValue(GroupProperty); }
            set { SetValue(GroupProperty, value); }
        }

        /// <summary>
        /// Init de validator. Implement the Interface
        /// </summary>
        /// <param name="element">Element to validate</param>
        /// <param name="PropertyName">Property of the element to validate</param>
        public virtual void InitValidator(FrameworkElement element, string PropertyName)
        {
            // The element argument wins; ControlToValidate is looked up only when it is null.
            this.ElementValidator = element;
            if (this.ElementValidator == null && ValidatorManager.IsValidControl(ControlToValidate))
            {
                this.ElementValidator = ValidatorManager.GetFrameValidate(ControlToValidate);
            }

            this.PropertyName = PropertyName;

            // Init problems are recorded in ExceptionValidator, not thrown. Nothing here clears
            // it, so an earlier error persists across later inits.
            if (ElementValidator == null || PropertyName == "")
                ExceptionValidator = new Exception(Resource.CompareValidator_ControlToCompareEmpty);



            // The named property must exist on the element's runtime type and be of type string,
            // because validators read it as text.
            if (ExceptionValidator == null && this.ElementValidator != null && ValidateTypeShouldBeSet)
            {
                PropertyInfo[] properties = ElementValidator.GetType().UnderlyingSystemType.GetProperties();

                Type propertyType = (from pro in properties
                                     where (pro.Name == this.PropertyName)
                                     select pro.PropertyType).FirstOrDefault();


                if (propertyType == null)
                {
                    ExceptionValidator = new System.Exception(string.Format(Resource.Common_PropertyNotFound,
                                            this.PropertyName));
                }
                else
                {
                    if (propertyType != typeof(string))
                        ExceptionValidator = new System.Exception(string.Format(Resource.Common_PropertyTypeNotString,
                                          this.PropertyName));
                }
            }

        }

        /// <summary>
        /// Validation of the event validate, performance by the validator. Implement the Interface
        /// </summary>
        /// <returns>true if the validation is successful.</returns>
        public abstract bool Validate();


        /// <summary>
        /// Validate the type of property of the control to validate. The type of property need be a sting.
        /// Default value True.
        /// </summary>
        private bool ValidateTypeShouldBeSet = true;

        /// <summary>
        /// Constructor of the validator class.
        /// </summary>
        public ValidatorBase()
        {
            // LayoutUpdated fires on every layout pass. Validation runs on a pass only when the
            // validator is enabled, its context is valid and RegisterManagerValidator returns
            // true.
            this.LayoutUpdated += (sender, e) =>
                {

                    if (!this.Enabled)
                        return;

                    if (!ValidatorManager.IsValidContext(this))
                        return;

                    if (ValidatorManager.RegisterManagerValidator(this))
                        this.Validate();

                };
        }
    }
}
