namespace Silverlight.FC {
    using System.Windows;

    /// <summary>
    /// all of that validator must inherit from this
    /// </summary>
    public abstract class ValidatorBase : DependencyObject, IBaseValidator {
        /// <summary>
        /// Identifies the Enabled dependency property
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register("Enabled", typeof(bool), typeof(ValidatorBase), new PropertyMetadata(true));
        ///<summary>Identifies the PropertyName dependency property.</summary>
        public static readonly DependencyProperty PropertyNameProperty = DependencyProperty.Register("PropertyName", typeof(string), typeof(ValidatorBase), new PropertyMetadata(""));

        /// <summary>
        /// store the string that shows if errors occur
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessageProperty", typeof(string), typeof(ValidatorBase), new PropertyMetadata(""));

        /// <summary>
        /// stored Group name
        /// </summary>
        public static readonly DependencyProperty GroupProperty = DependencyProperty.Register("GroupProperty", typeof(string), typeof(ValidatorBase), new PropertyMetadata(""));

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
        /// </summary>
        public abstract bool Validate();

        /// <summary>
        /// this is about enable or disable validator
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
        /// </summary>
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
                if (NameProperty == "" && ValidatorCommon.GetTypeElement(element) == ValidatorElementType.Unknown) {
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
        }

        public string PropertyName {
            get { return (string)GetValue(ValidatorBase.PropertyNameProperty); }
            set { SetValue(ValidatorBase.PropertyNameProperty, value); }
        }

        /// <summary>
        /// this element is for Validating
        /// </summary>
        public FrameworkElement ElementValidator {
            get { return _elemValidate; }
            internal set { _elemValidate = value; }
        }

        public string ErrorMessage {
            get { return (string)GetValue(ValidatorBase.ErrorMessageProperty); }
            set { SetValue(ValidatorBase.ErrorMessageProperty, value); }
        }

        /// <summary>
        /// when we call Validate this method() result will store here, when cell again validator the 
        /// result will change
        /// </summary>
        public bool IsValidResult {
            get { return _isvalid; }
            // Internal setter, so only this assembly can change the stored result.
            internal set { _isvalid = value; }
        }

        /// <summary>
        /// if any problem occurred result message will cached here for example if Compare Validator is 
        /// wrong set to another Call and help the user about what he or she forget
        /// </summary>
        public System.Exception ExceptionValidator {
            get { return _ExceptionValidator; }
            internal set { _ExceptionValidator = value; }
        }

        /// <summary>
        /// Group name for validate part of all window
        /// </summary>
        public string Group {
            get { return (string)GetValue(ValidatorBase.GroupProperty); }
            set { SetValue(ValidatorBase.GroupProperty, value); }
        }
    }
}
