namespace Silverlight.FC {
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    /// <summary>
    /// all of that validator must inherit from this
    /// </summary>
    /// <remarks>
    /// Base for validators placed in XAML. Each validator resolves an element and a string property
    /// of it. On layout it registers with ValidatorManager and validates.
    /// </remarks>
    public abstract class ValidatorBase : FrameworkElement, IBaseValidator {
        /// <summary>
        /// Identifies the Enabled dependency property
        /// EnabledProperty DependencyProperty of the class  ValidatorBase.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register("Enabled", typeof(bool), typeof(ValidatorBase), new PropertyMetadata(true));
        ///<summary>Identifies the PropertyName dependency property.</summary>
        /// PropertyNameProperty DependencyProperty
        public static readonly DependencyProperty PropertyNameProperty = DependencyProperty.Register("PropertyName", typeof(string), typeof(ValidatorBase), new PropertyMetadata(""));

        /// <summary>
        /// store the string that shows if errors occur
        /// ErrorMessageProperty DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessageProperty", typeof(string), typeof(ValidatorBase), new PropertyMetadata(""));

        /// <summary>
        /// stored Group name
        /// GroupProperty DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty GroupProperty = DependencyProperty.Register("GroupProperty", typeof(string), typeof(ValidatorBase), new PropertyMetadata(""));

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
        /// this element for validate
        /// </summary>
        private FrameworkElement _elemValidate;
        /// <summary>
        /// some exception occurre on validator
        /// </summary>
        private System.Exception _ExceptionValidator;
        /// <summary>
        /// IsValidresult for chek element is valid or not
        /// </summary>
        private bool _isvalid;

        /// <summary>
        /// override in every validator for call type of validator 
        /// Validation of the event validate, performance by the validator. Implement the Interface
        /// </summary>
        /// <returns>true if the validation is successful.</returns>
        public abstract bool Validate();

        /// <summary>
        /// this is about enable or disable validator
        /// Gets or Sets the Value of EnabledProperty Dependency Property
        /// </summary>
        public bool Enabled {
            // Defaults to true through the property metadata, so a validator is active unless
            // switched off.
            get { return (bool)GetValue(ValidatorBase.EnabledProperty); }
            set { SetValue(ValidatorBase.EnabledProperty, value); }
        }

        /// <summary>
        /// it gonna set the element that you want validate, on requited validators we need 
        /// the related element with this event
        /// Init de validator. Implement the Interface
        /// </summary>
        /// <param name="element">Element to validate</param>
        /// <param name="NameProperty">Property of the element to validate</param>
        public virtual void InitValidator(FrameworkElement element, string NameProperty) {
            // Set before the null check, so the name is updated even when no element is given.
            PropertyName = NameProperty;

            if (element != null) {
                // Clears any error from an earlier call, so re-initialising with a supported
                // element drops a stale error.
                ExceptionValidator = null;

                // The element-type check runs only when no property name is given, so a named
                // property lets any element through. A null name is not equal to "" and also skips
                // the check.
                if (NameProperty == "" && ValidatorCommon.GetTypeElement(element) == DefaultTypeToValidator.None) {
                    // The problem is recorded rather than thrown, and the element below is still
                    // stored.
                    ExceptionValidator = new System.Exception(Resource.ValidatorBase_ElementInvalidType);
                }

                ElementValidator = element;
                // A newly bound element counts as invalid until Validate runs and sets this.
                IsValidResult = false;
            }
            else {
                // With no element, the earlier error and result are left as they were.
                ElementValidator = null;
            }

            // The element argument wins; ControlToValidate is looked up only when it is null.
            if (this.ElementValidator == null && ValidatorManager.IsValidControl(ControlToValidate))
            {
                this.ElementValidator = ValidatorManager.GetFrameValidate(ControlToValidate);
            }

            // Init problems are recorded in ExceptionValidator, not thrown. Nothing here clears
            // it, so an earlier error persists across later inits.
            if (element == null && ExceptionValidator == null)
            {
                if (ElementValidator == null || PropertyName == "")
                    ExceptionValidator = new Exception(Resource.CompareValidator_ControlToCompareEmpty);
            }



            // The named property must exist on the element's runtime type and be of type string,
            // because validators read it as text.
            if (PropertyName != "")
            {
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

        }

        /// <summary>
        /// Gets or Sets the value of PropertyNameProperty Dependency Property
        /// </summary>
        public string PropertyName {
            get { return (string)GetValue(ValidatorBase.PropertyNameProperty); }
            set { SetValue(ValidatorBase.PropertyNameProperty, value); }
        }

        /// <summary>
        /// this element is for Validating
        /// FrameworkElement of the validate in Visual Tree.
        /// </summary>
        public FrameworkElement ElementValidator {
            get { return _elemValidate; }
            internal set { _elemValidate = value; }
        }

        /// <summary>
        /// Gets or Sets the value of ErrorMessageProperty Dependency Property
        /// </summary>
        public string ErrorMessage {
            get { return (string)GetValue(ValidatorBase.ErrorMessageProperty); }
            set { SetValue(ValidatorBase.ErrorMessageProperty, value); }
        }

        /// <summary>
        /// when we call Validate this method() result will store here, when cell again validator the 
        /// result will change
        /// </summary>
        /// <remarks>
        /// Outcome of the last Validate; every shown subclass resets it to true at the start of
        /// Validate.
        /// </remarks>
        public bool IsValidResult {
            get { return _isvalid; }
            // Internal setter, so only this assembly can change the stored result.
            internal set { _isvalid = value; }
        }

        /// <summary>
        /// if any problem occurred result message will cached here for example if Compare Validator is 
        /// wrong set to another Call and help the user about what he or she forget
        /// </summary>
        /// <remarks>
        ///  Exception found while initializing the validator.
        /// </remarks>
        public System.Exception ExceptionValidator {
            get { return _ExceptionValidator; }
            internal set { _ExceptionValidator = value; }
        }

        /// <summary>
        /// Group name for validate part of all window
        /// Gets or Sets the value of GroupProperty Dependency Property.
        /// </summary>
        public string Group {
            get { return (string)GetValue(ValidatorBase.GroupProperty); }
            set { SetValue(ValidatorBase.GroupProperty, value); }
        }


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
