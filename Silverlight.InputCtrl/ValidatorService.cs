/*
 * Wires elements into validation through attached properties whose change callbacks call
 * ValidatorManager. NewContext creates or empties the context that later registrations go into.
 * Validators binds each rule to its element and registers it there. ElementErrorMessage registers
 * a message element and hides it. Since RegisterValidator and RegisterElementMessage go through
 * the stored context, a context must already exist when Validators is set, or RegisterValidator
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Silverlight.InputCtrl
{
    /// <summary>
    /// Attached properties that make an element a validated field (Validators, behavior), a
    /// message element (ElementErrorMessage) or the root of a validation context (NewContext).
    /// </summary>
    public class ValidatorService : DependencyObject
    {
        /// <summary>
        /// The collection is handled only in the change callback, so rules take effect when the
        /// collection is assigned to an element.
        /// </summary>
        public static readonly DependencyProperty ValidatorsProperty = DependencyProperty.RegisterAttached("Validators", typeof(ValidatorCollection), typeof(ValidatorService), new PropertyMetadata(null, new PropertyChangedCallback(ValidatorsPropertyCallback)));
        public static ValidatorCollection GetValidators(DependencyObject obj) { return (ValidatorCollection)obj.GetValue(ValidatorsProperty); }
        public static void SetValidators(DependencyObject obj, ValidatorCollection value) { obj.SetValue(ValidatorsProperty, value); }

        /// <summary>
        /// Each validator is bound to the element and registered in the context; their setup
        /// errors are handed to the collection, which raises them on Loaded.
        /// </summary>
        private static void ValidatorsPropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Non-FrameworkElement targets are ignored, since validators need a FrameworkElement
            // to read.
            FrameworkElement elem = d as FrameworkElement;
            if (elem != null)
            {
                ValidatorCollection collvalds = e.NewValue as ValidatorCollection;
                List<Exception> lstExceptions = new List<Exception>();

                // An unset PropertyToValidate means the element's Text or Password is read.
                String propName = collvalds.PropertyToValidate == null ? "" : collvalds.PropertyToValidate;
                // InitValidator must run before ExceptionValidator is read, because that is where
                // a setup problem gets stored.
                foreach (IBaseValidator vld in collvalds)
                {
                    vld.InitValidator(elem, propName);
                    if (vld.ExceptionValidator != null)
                    {
                        lstExceptions.Add(vld.ExceptionValidator);
                    }
                    // A rule is registered even when its setup failed, so it stays in the context
                    // lists with the others.
                    ValidatorManager.RegisterValidator(vld);
                }
                // The gathered setup errors go to the collection together with the element, after
                // every rule has been tried.
                collvalds.InitCollection(elem, lstExceptions.ToArray());
            }
        }


        /// <summary>
        /// Registered without a change callback, so setting it only stores the value on the element
        /// for later reading.
        /// </summary>
        public static readonly DependencyProperty behaviorProperty = DependencyProperty.RegisterAttached("behavior", typeof(Behaviortrigger), typeof(ValidatorService), new PropertyMetadata(null));
        public static Behaviortrigger Getbehavior(DependencyObject obj) { return (Behaviortrigger)obj.GetValue(behaviorProperty); }
        public static void Setbehavior(DependencyObject obj, Behaviortrigger value) { obj.SetValue(behaviorProperty, value); }


        public static readonly DependencyProperty ElementErrorMessageProperty = DependencyProperty.RegisterAttached("ElementErrorMessage", typeof(ValidatorErrorMessage), typeof(ValidatorService), new PropertyMetadata(null, new PropertyChangedCallback(ElementErrorMessagePropertyCallback)));
        public static ValidatorErrorMessage GetElementErrorMessage(DependencyObject obj) { return (ValidatorErrorMessage)obj.GetValue(ElementErrorMessageProperty); }
        public static void SetElementErrorMessage(DependencyObject obj, ValidatorErrorMessage value) { obj.SetValue(ElementErrorMessageProperty, value); }

        /// <summary>
        /// A message element starts hidden; OnValidate shows it while its field is invalid.
        /// </summary>
        private static void ElementErrorMessagePropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement elem = d as FrameworkElement;
            if (elem != null)
            {
                // The message element is recorded before it is hidden; the lookup by field name
                // happens later, during validation.
                ValidatorManager.RegisterElementMessage(elem, e.NewValue as ValidatorErrorMessage);
                elem.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Default false, and the callback runs only on a change of value, so writing False on an
        /// element still at the default calls nothing.
        /// </summary>
        public static readonly DependencyProperty NewContextProperty = DependencyProperty.RegisterAttached("NewContext", typeof(Boolean), typeof(ValidatorService), new PropertyMetadata(false, new PropertyChangedCallback(NewContextPropertyCallback)));
        public static Boolean GetNewContext(DependencyObject obj) { return (Boolean)obj.GetValue(NewContextProperty); }
        public static void SetNewContext(DependencyObject obj, Boolean value) { obj.SetValue(NewContextProperty, value); }

        private static void NewContextPropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement elem = d as FrameworkElement;
            if (elem != null)
            {
                // True replaces any stored context with a new one rooted at this element; a change
                // back to false keeps the context but empties its validator and message lists.
                ValidatorManager.InitContext(elem, (Boolean)e.NewValue);
            }
        }
    }
}
