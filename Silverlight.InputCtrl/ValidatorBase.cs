/*
 * Abstract base for a single validator: subclasses supply Validate, while this class keeps the
 * target element, the property to read, the error text, the group and the enabled flag.
 * InitValidator must run before validation so that ElementValidator is set. Configuration problems
 * it finds are stored in ExceptionValidator instead of being thrown. ValidatorCommon.OnValidate
 * skips validators whose Enabled is false and collects ErrorMessage from each one whose Validate
 * returns false.
 */
using System.Windows;
using System;
using System.Windows.Controls;

namespace Silverlight.InputCtrl
{
    public abstract class ValidatorBase : DependencyObject,IBaseValidator
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register(
          "Enabled",
          typeof(Boolean),
          typeof(ValidatorBase),
          new PropertyMetadata(true));

        public Boolean Enabled
        {
            get
            {
                return (Boolean)GetValue(EnabledProperty);
            }
            set
            {
                SetValue(EnabledProperty, value);
            }
        }


        public abstract Boolean Validate();

        /// <summary>
        /// The property name is stored even when element is null. Only a non-null element clears
        /// ExceptionValidator and resets IsValidResult to false.
        /// </summary>
        public virtual void InitValidator(FrameworkElement element, String NameProperty)
        {  
            PropertyToValidate = NameProperty;
            if (element != null)
            {
                // Verificacao se falta as propriedades de comparacao que estao vazias
                ExceptionValidator = null;
                // An empty name means the value comes from the element's default text:
                // TextBox.Text or PasswordBox.Password, as read by ValidatorCommon.GetValueText.
                // Any other element type is therefore recorded as an invalid target here.
                if (NameProperty == "")
                {
                    if (ValidatorCommon.GetTypeElement(element) == DefaultTypeToValidator.None)
                    {
                        ExceptionValidator = new Exception(Resource.ValidatorBase_ElementInvalidType);
                    }
                }
                ElementValidator = element;
                IsValidResult = false;
            }
            else
            {
                ElementValidator = null;
            }

        }

        public static readonly DependencyProperty PropertyToValidateProperty = DependencyProperty.Register(
        "PropertyToValidate",
        typeof(String),
        typeof(ValidatorBase),
        new PropertyMetadata(""));
        
        public String PropertyToValidate
        {
            get
            {
                return (String)GetValue(PropertyToValidateProperty);
            }
            set
            {
                SetValue(PropertyToValidateProperty, value);
            }
        }

        FrameworkElement _elemValidate;
        public FrameworkElement ElementValidator { get { return _elemValidate; } internal set { _elemValidate = value; } }

        public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register(
         "ErrorMessageProperty",
         typeof(String),
         typeof(ValidatorBase),
         new PropertyMetadata(""));
        public String ErrorMessage
        {
            get
            {
                return (String)GetValue(ErrorMessageProperty);
            }
            set
            {
                SetValue(ErrorMessageProperty, value);
            }
        }

        Boolean _isvalid;
        public  Boolean IsValidResult
        {
            get
            {
                return _isvalid;
            }
            internal set 
            {
                _isvalid = value;
            }
        }

        Exception _ExceptionValidator;
        public Exception ExceptionValidator { get { return _ExceptionValidator; } internal set { _ExceptionValidator = value; } }

        /// <summary>
        /// Only the valid flag is cleared; the element, property name and stored exception stay as
        /// they were.
        /// </summary>
        public  void Reset()
        {
            _isvalid = false;
        }
        
        public static readonly DependencyProperty GroupProperty = DependencyProperty.Register(
         "GroupProperty",
         typeof(String),
         typeof(ValidatorBase),
         new PropertyMetadata(""));
        /// <summary>
        /// Empty by default.
        /// </summary>
        public String Group { get { return (String)GetValue(GroupProperty); } set { SetValue(GroupProperty, value); } }
    }

}
