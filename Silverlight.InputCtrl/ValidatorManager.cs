using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Silverlight.InputCtrl
{
    /// <summary>
    /// Runs, switches and resets the validators of the current context, which is kept in the
    /// application resources under "__ValidatorManager.Context"; one context per application.
    /// </summary>
    public static class ValidatorManager
    {
        private const String ContextKey = "__ValidatorManager.Context";

        private static ContextValidator GetContext()
        {
            if (!Application.Current.Resources.Contains(ContextKey))
            {
                throw new Exception(Resource.ValidatorManager_ContextNotFound);
            }
            return Application.Current.Resources[ContextKey] as ContextValidator;
        }

        /// <summary>
        /// Every enabled validator runs, even after one fails, so all fields show their state.
        /// </summary>
        public static Boolean ValidateAll()
        {
            return ValidateList(GetContext().elementValidators.Where(v => v.Enabled));
        }

        /// <summary>
        /// Runs the enabled validators whose Group equals GroupValidate; "" is a group of its own.
        /// </summary>
        public static Boolean Validate(String GroupValidate)
        {
            return ValidateList(GetContext().elementValidators.Where(v => v.Group == GroupValidate && v.Enabled));
        }

        private static Boolean ValidateList(IEnumerable<IBaseValidator> validators)
        {
            Boolean bOutput = true;
            foreach (IBaseValidator vld in validators.ToList())
            {
                ValidatorCommon.OnValidate(vld.ElementValidator);
                if (!vld.IsValidResult)
                {
                    bOutput = false;
                }
            }
            return bOutput;
        }

        /// <summary>
        /// Switches the group's validators back on; they run again on the next trigger.
        /// </summary>
        public static void EnabledGroup(String GroupValidate)
        {
            foreach (IBaseValidator vld in GetContext().elementValidators.Where(v => v.Group == GroupValidate))
            {
                vld.Enabled = true;
            }
        }

        /// <summary>
        /// Switches the group's validators off and puts their fields back to the valid look.
        /// </summary>
        public static void DisabledGroup(String GroupValidate)
        {
            foreach (IBaseValidator vld in GetContext().elementValidators.Where(v => v.Group == GroupValidate && v.Enabled).ToList())
            {
                vld.Enabled = false;
                if (vld.ElementValidator != null)
                {
                    ValidatorCommon.OnReset(vld.ElementValidator);
                }
            }
        }

        /// <summary>
        /// Clears every stored result and restores each field's valid look without validating.
        /// </summary>
        public static void ResetAllValidators()
        {
            foreach (IBaseValidator vld in GetContext().elementValidators)
            {
                vld.Reset();
                if (vld.ElementValidator != null)
                {
                    ValidatorCommon.OnReset(vld.ElementValidator);
                }
            }
        }

        internal static void RegisterValidator(IBaseValidator item)
        {
            GetContext().elementValidators.Add(item);
        }

        internal static void RegisterElementMessage(FrameworkElement item, ValidatorErrorMessage VldErrorMessage)
        {
            GetContext().elementMessages.Add(new ErroMessageElementInfo { ElementMessage = item, ErrorMessage = VldErrorMessage });
        }

        /// <summary>
        /// Reset true starts a new context on the element; false empties the current one.
        /// </summary>
        internal static void InitContext(FrameworkElement Context, Boolean Reset)
        {
            if (Reset)
            {
                if (Application.Current.Resources.Contains(ContextKey))
                {
                    Application.Current.Resources.Remove(ContextKey);
                }
                Application.Current.Resources.Add(ContextKey, new ContextValidator(Context));
            }
            else
            {
                ContextValidator context = GetContext();
                context.elementMessages = new List<ErroMessageElementInfo>();
                context.elementValidators = new List<IBaseValidator>();
            }
        }

        /// <summary>
        /// The message elements tied to the field named ElementName; empty when there is no
        /// context.
        /// </summary>
        internal static ErroMessageElementInfo[] FindElementsErrorMessage(String ElementName)
        {
            if (!Application.Current.Resources.Contains(ContextKey))
            {
                return new ErroMessageElementInfo[0];
            }
            ContextValidator context = Application.Current.Resources[ContextKey] as ContextValidator;
            return context.elementMessages.Where(m => m.ErrorMessage.ElementValidator == ElementName).ToArray();
        }
    }
}
