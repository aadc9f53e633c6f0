/*
 * Gives static access to one ContextValidator, kept in Application.Current.Resources under
 * "__ValidatorManager.Context". InitContext with Reset true must run first; registration,
 * validation and group methods throw when the key is missing. The unregister and lookup methods
 * instead do nothing or return empty or null. Validators are added by the Register methods and run
 * by the Validate methods, which call ValidatorCommon.OnValidate on each enabled validator's
 * element and then read IsValidResult. DisabledGroup also hides a control's message elements and
 * restores the border and tooltip that ValidatorCollection saved on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;


#pragma warning disable 1591

namespace Silverlight.FC
{
    public static class ValidatorManager
    {
        /// <summary>
        /// Runs every enabled validator, whatever its group; it does not stop at the first failure,
        /// so every invalid control is validated.
        /// </summary>
        public static Boolean ValidateAll()
        {
            if (!Application.Current.Resources.Contains("__ValidatorManager.Context"))
                throw new Exception(Resource.ValidatorManager_ContextNotFound);

            ContextValidator context = Application.Current.Resources["__ValidatorManager.Context"] as ContextValidator;

            // Where is lazy, so Enabled is checked as the foreach reaches each validator.
            var validators = context.elementValidators.Where(v=>v.Enabled == true);

            bool Result = true;
            foreach(IBaseValidator bValidator in validators){
                ValidatorCommon.OnValidate(bValidator.ElementValidator);
                // The result is read from the validator after OnValidate has run on its element.
                if (bValidator.IsValidResult == false)
                    Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Matches only validators whose Group is exactly the empty string.
        /// </summary>
        public static Boolean Validate()
        {
            return Validate("", true);
        }

        public static Boolean Validate(String GroupValidate) {
            return Validate(GroupValidate, true);
        }

        public static Boolean Validate(String GroupValidate, Boolean casesentitive)
        {
            if (!Application.Current.Resources.Contains("__ValidatorManager.Context"))
                throw new Exception(Resource.ValidatorManager_ContextNotFound);

            ContextValidator context = Application.Current.Resources["__ValidatorManager.Context"] as ContextValidator;

            IEnumerable<IBaseValidator> validators;
            // When casesentitive is false, both sides are lower-cased, so "Save" matches "save";
            // this branch calls ToLower on each validator's Group and on GroupValidate.
            if (casesentitive == false)
                validators = context.elementValidators.Where(v => v.Group.ToLower() == GroupValidate.ToLower() && v.Enabled == true);
            else
                validators = context.elementValidators.Where(v => v.Group == GroupValidate && v.Enabled == true);

            // Starts true, so a group with no enabled validators validates as true.
            Boolean Result = true;
            foreach (IBaseValidator bValidator in validators)
            {
                ValidatorCommon.OnValidate(bValidator.ElementValidator);
                if (bValidator.IsValidResult == false)
                    Result = false;
            }

            return Result;
        }

        /// <summary>
        /// The single-argument overloads compare group names case-sensitively.
        /// </summary>
        public static void EnabledGroup(String GroupValidate) {
            EnabledGroup(GroupValidate, true);
        }

        public static void EnabledGroup(String GroupValidate, Boolean casesentitive)
        {
            if (!Application.Current.Resources.Contains("__ValidatorManager.Context"))
                throw new Exception(Resource.ValidatorManager_ContextNotFound);

            ContextValidator context = Application.Current.Resources["__ValidatorManager.Context"] as ContextValidator;

            IEnumerable<IBaseValidator> validators;
            // The filter keeps only validators that are disabled, so this loop switches the
            // group's disabled validators back on.
            if (casesentitive == false)
                validators = context.elementValidators.Where(v => v.Group.ToLower() == GroupValidate.ToLower() && v.Enabled == false);
            else
                validators = context.elementValidators.Where(v => v.Group == GroupValidate && v.Enabled == false);

            // Setting Enabled does not change the list itself, so enumerating the lazy filter
            // while changing Enabled does not invalidate the enumeration.
            foreach (IBaseValidator bValidator in validators)
            {
                bValidator.Enabled = true;
            }
        }

        public static void DisabledGroup(String GroupValidate)
        {
            DisabledGroup(GroupValidate, true);
        }

        public static void DisabledGroup(String GroupValidate, Boolean casesentitive)
        {
            if (!Application.Current.Resources.Contains("__ValidatorManager.Context"))
                throw new Exception(Resource.ValidatorManager_ContextNotFound);

            ContextValidator context = Application.Current.Resources["__ValidatorManager.Context"] as ContextValidator;

            IEnumerable<IBaseValidator> validators;
            if (casesentitive == false)
                validators = context.elementValidators.Where(v => v.Group.ToLower() == GroupValidate.ToLower() && v.Enabled == true);
            else
                validators = context.elementValidators.Where(v => v.Group == GroupValidate && v.Enabled == true);

            // Each matching validator is disabled, then its control's message elements are
            // collapsed and the control's saved look is put back.
            foreach (IBaseValidator bValidator in validators)
            {
                bValidator.Enabled = false;
                FrameworkElement elem = bValidator.ElementValidator;
                if (elem != null)
                {
                    // Message elements are found by the control's Name, so an unnamed control
                    // matches entries whose ElementValidator is also empty.
                    ErroMessageElementInfo[] elemErroMessage = FindElementsErrorMessage(elem.Name);
                    foreach (ErroMessageElementInfo Erro in elemErroMessage)
                        Erro.ElementMessage.Visibility = Visibility.Collapsed;

                    Behaviortrigger elemBehavior = elem.GetValue(ValidatorService.behaviorProperty) as Behaviortrigger;
                    ValidatorCollection elemCollection = elem.GetValue(ValidatorService.ValidatorsProperty) as ValidatorCollection;

                    // Restores the border and thickness saved by ValidatorCollection's Loaded
                    // handler when BorderIndicador was true at that time.
                    if (elemBehavior.BorderIndicador == true)
                    {
                        (elem as Control).BorderBrush = elemCollection.ElementBorder;
                        (elem as Control).BorderThickness = elemCollection.ElementBorderThickness;
                    }
                    // Puts back the tooltip saved on load; if none was saved, this sets null and
                    // clears the tooltip.
                    if (elemBehavior.MessageTooltip == true)
                        ToolTipService.SetToolTip(elem, elemCollection.ElementTooltip);
                }
            }
        }

        #region Internal

        /// <summary>
        /// Adds with no duplicate check, unlike RegisterManagerValidator, so the same validator
        /// added twice runs twice per validation.
        /// </summary>
        public static void RegisterValidator(IBaseValidator item) {

            if (!Application.Current.Resources.Contains("__ValidatorManager.Context"))
                throw new Exception(Resource.ValidatorManager_ContextNotFound);

            ContextValidator context = Application.Current.Resources["__ValidatorManager.Context"] as ContextValidator;
            context.elementValidators.Add(item);
        }

        /// <summary>
        /// Registers a validator placed in the context once; true only the first time, so the
        /// validator then finds its control and validates.
        /// </summary>
        public static Boolean RegisterManagerValidator(ValidatorBase item)
        {
            if (!Application.Current.Resources.Contains("__ValidatorManager.Context"))
                throw new Exception(Resource.ValidatorManager_ContextNotFound);

            ContextValidator context = Application.Current.Resources["__ValidatorManager.Context"] as ContextValidator;
            // The Contains check makes repeated calls return false, so initialisation and
            // registration happen once per validator while it stays in the list.
            if (context.elementValidators.Contains(item))
                return false;

            // InitValidator runs with a null element before the validator is added, so it is in
            // the list only after initialisation succeeds.
            item.InitValidator(null, item.PropertyName);
            context.elementValidators.Add(item);
            return true;
        }

        public static void RegisterElementMessage(FrameworkElement item, ValidatorErrorMessage VldErrorMessage)
        {
            if (!Application.Current.Resources.Contains("__ValidatorManager.Context"))
                throw new Exception(Resource.ValidatorManager_ContextNotFound);

            if (!Application.Current.Resources.Contains("__ValidatorManager.ErroMessage"))
                Application.Current.Resources.Add("__ValidatorManager.ErroMessage", new ObservableCollection<ErroMessageElementInfo>());

            ContextValidator context = Application.Current.Resources["__ValidatorManager.Context"] as ContextValidator;
            // Entries go to the context's list, where FindElementsErrorMessage and
            // UnRegisterElementMessage look them up by ElementValidator.
            context.elementMessages.Add(new ErroMessageElementInfo { 
                ElementMessage = item
                ,ErrorMessage = VldErrorMessage
            });
        }

        /// <summary>
        /// With Reset true, any existing context is replaced by a new one rooted at Context. With
        /// Reset false, the existing root is kept, the Context argument is not used, both lists are
        /// emptied, and the method throws if no context exists.
        /// </summary>
        public static void InitContext(FrameworkElement Context, Boolean Reset)
        {
            if (Reset == true)
            {
                if (Application.Current.Resources.Contains("__ValidatorManager.Context"))
                    Application.Current.Resources.Remove("__ValidatorManager.Context");

                Application.Current.Resources.Add("__ValidatorManager.Context", new ContextValidator(Context));
            }else{

                if (!Application.Current.Resources.Contains("__ValidatorManager.Context"))
                    throw new Exception(Resource.ValidatorManager_ContextNotFound);

                ContextValidator context = Application.Current.Resources["__ValidatorManager.Context"] as ContextValidator;
                // New lists are assigned rather than cleared, so any caller still holding an old
                // list keeps its contents.
                context.elementMessages = new List<ErroMessageElementInfo>();
                context.elementValidators = new List<IBaseValidator>();

                Application.Current.Resources["__ValidatorManager.Context"] = context;
            }
        }

        public static void UnRegisterValidator(IBaseValidator item) {
            if (Application.Current.Resources.Contains("__ValidatorManager.Context"))
            {
                ContextValidator context = Application.Current.Resources["__ValidatorManager.Context"] as ContextValidator;
                // The name is read before removal, and item.ElementValidator must be non-null. All
                // message entries for that control name are removed, even if other validators on
                // the same control remain registered.
                String ElementValidate = item.ElementValidator.Name;
                context.elementValidators.Remove(item);

                UnRegisterElementMessage(ElementValidate);
            }
        }

        public static void UnRegisterElementMessage(String ElementValidate)
        {
            if (Application.Current.Resources.Contains("__ValidatorManager.Context"))
            {
                ContextValidator context = Application.Current.Resources["__ValidatorManager.Context"] as ContextValidator;
                // ToList copies the matches first, because removing from elementMessages while a
                // lazy Where over it is enumerating would throw InvalidOperationException.
                var ElementMessages = context.elementMessages.Where(i => i.ErrorMessage.ElementValidator == ElementValidate).ToList();
                foreach (ErroMessageElementInfo ErroElement in ElementMessages)
                    context.elementMessages.Remove(ErroElement);
            }
        }

        /// <summary>
        /// Returns an empty array, never null, when no context exists or no entry matches.
        /// </summary>
        internal static ErroMessageElementInfo[] FindElementsErrorMessage(String ElementName)
        {
            List<ErroMessageElementInfo> ReturnMessageInfos = new List<ErroMessageElementInfo>();

            if (Application.Current.Resources.Contains("__ValidatorManager.Context"))
            {
                ContextValidator context = Application.Current.Resources["__ValidatorManager.Context"] as ContextValidator;
                var ElementMessages = context.elementMessages.Where(m => m.ErrorMessage.ElementValidator == ElementName);
                foreach (ErroMessageElementInfo ErroMessage in ElementMessages)
                    ReturnMessageInfos.Add(ErroMessage);
            }

            return ReturnMessageInfos.ToArray();
        }
        #endregion

        /// <summary>
        /// True when a context exists and the validator is placed under its root element; a
        /// validator held in a ValidatorCollection has no parent.
        /// </summary>
        public static Boolean IsValidContext(ValidatorBase validator)
        {
            FrameworkElement contextElement = GetConextValidator();
            FrameworkElement elem = validator;
            // Walks up the Parent chain from the validator. For example, validator → Grid →
            // context root stops at the root and gives true. A chain that runs out first leaves
            // elem null and gives false.
            while (contextElement != null && elem != null && elem != contextElement)
                elem = elem.Parent as FrameworkElement;
            return contextElement != null && elem == contextElement;
        }

        /// <summary>
        /// True when the name is a control of the context.
        /// </summary>
        public static Boolean IsValidControl(String ControlName)
        {
            return GetFrameValidate(ControlName) != null;
        }

        /// <summary>
        /// The control of that name in the context; null when there is no context, no name or no
        /// such control.
        /// </summary>
        public static FrameworkElement GetFrameValidate(String ControlName)
        {
            FrameworkElement contextElement = GetConextValidator();
            if (contextElement == null || String.IsNullOrEmpty(ControlName))
                return null;
            // FindName looks up the name in the root element's name scope; an element that is not
            // a FrameworkElement becomes null through the as cast.
            return contextElement.FindName(ControlName) as FrameworkElement;
        }

        /// <summary>
        /// Returns the root element of the stored context, or null when no context has been
        /// created.
        /// </summary>
        public static FrameworkElement GetConextValidator() {
            if(Application.Current.Resources.Contains("__ValidatorManager.Context")){
                ContextValidator context = Application.Current.Resources["__ValidatorManager.Context"] as ContextValidator;
                return context.ContextElement;
            }
            return null;
        }

    }
}
